/*
 * Editor-only visibility marker with no parameters, for properties, fields and methods.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class ShowAttribute : Attribute, IVisibilityAttribute
	{ }
}
