/*
 * Editor-only enablement marker with no members; DisableAttribute derives from it.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class ReadOnlyAttribute : Attribute, IEnablementAttribute
	{ }
}
