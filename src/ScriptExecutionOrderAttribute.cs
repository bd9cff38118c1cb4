/*
 * Attribute that stores one integer execution order, as BuildOnly uses with -1000.
 */
using System;

namespace Scaffold
{
    public class ScriptExecutionOrderAttribute : Attribute
    {
        public ScriptExecutionOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
