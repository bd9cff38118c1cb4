/*
 * Parameterless editor-only visibility marker for properties, fields and methods.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class HideInEditModeAttribute : Attribute, IVisibilityAttribute
	{ }
}
