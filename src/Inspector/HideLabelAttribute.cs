/*
 * LabelAttribute whose label is always fixed to null by the parameterless constructor.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class HideLabelAttribute : LabelAttribute
	{
		public HideLabelAttribute() : base(null)
		{ }
	}
}
