/*
 * ReadOnlyAttribute subclass with no members of its own, kept only in editor builds.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class DisableAttribute : ReadOnlyAttribute
	{ }
}
