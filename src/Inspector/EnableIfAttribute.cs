/*
 * Editor-only enablement attribute that stores a condition string unchanged; resolving the string
 * is left to whatever reads it.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class EnableIfAttribute : Attribute, IEnablementAttribute
	{
		public EnableIfAttribute(string condition)
		{
			Condition = condition;
		}

		public string Condition { get; }
	}
}
