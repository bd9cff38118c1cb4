/*
 * Empty PropertyAttribute that only tags a field and holds no data.
 */
using UnityEngine;

namespace Scaffold
{
    public class EnumFlagsConstrainedAttribute : PropertyAttribute {}
}
