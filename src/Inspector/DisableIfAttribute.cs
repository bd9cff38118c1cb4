/*
 * Editor-only enablement attribute that stores a condition string as given; nothing here evaluates
 * it or checks it for null.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class DisableIfAttribute : Attribute, IEnablementAttribute
	{
		public DisableIfAttribute(string condition)
		{
			Condition = condition;
		}
		
		public string Condition { get; }
	}
}
