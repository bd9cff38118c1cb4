/*
 * Editor-only visibility marker that carries no data and takes effect on a member by its presence
 * alone.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class HideInPlayModeAttribute : Attribute, IVisibilityAttribute
	{ }
}
