/*
 * Editor-only visibility marker with no parameters, usable on properties, fields or methods.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class HideAttribute : Attribute, IVisibilityAttribute
	{ }
}
