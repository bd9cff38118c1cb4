/*
 * Editor-only attribute that stores a display label for a member; null is accepted and kept as is.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class LabelAttribute : Attribute
	{
		public LabelAttribute(string label)
		{
			Label = label;
		}
		
		public string Label { get; }
	}
}
