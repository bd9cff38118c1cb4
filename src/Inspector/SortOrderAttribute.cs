using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	/// <summary>Allows an attribute to set the SortOrder of a member</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method),
		ConditionalAttribute("UNITY_EDITOR")]
	public class SortOrderAttribute : Attribute
	{
		/// <summary>
		/// Members are drawn in ascending Order. This overrides where they would otherwise be
		/// placed by default.
		/// </summary>
		public SortOrderAttribute(int order)
		{
			Order = order;
		}

		public int Order { get; }
	}
}
