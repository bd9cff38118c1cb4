/*
 * Editor-only visibility attribute that holds a condition string and an Invert flag defaulting to
 * false; both are stored unchanged.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class ShowIfAttribute : Attribute, IVisibilityAttribute
	{
		public ShowIfAttribute(string condition, bool invert = false)
		{
			Condition = condition;
			Invert = invert;
		}

		public string Condition { get; }
		public bool Invert { get; }
	}
}
