/*
 * Editor-only enablement marker without parameters, applied to properties, fields or methods.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class DisableInPlayModeAttribute : Attribute, IEnablementAttribute
	{ }
}
