/*
 * Editor-only visibility attribute that holds a condition string exactly as passed, with no
 * validation here.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class HideIfAttribute : Attribute, IVisibilityAttribute
	{
		public HideIfAttribute(string condition)
		{
			Condition = condition;
		}

		public string Condition { get; }
	}
}
