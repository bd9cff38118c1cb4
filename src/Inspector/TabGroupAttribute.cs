/*
 * Editor-only tab group attribute, repeatable on one member, holding a group path, its parent
 * path, a tab label, two colours and a sort order. Both constructors split the path with
 * GroupHelper.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true),
		ConditionalAttribute("UNITY_EDITOR")]
	public class TabGroupAttribute : Attribute, IGroupAttribute
	{
		/// <summary>
		/// The single string serves as both ID and label source: "Main/Stats" gives ParentID "Main"
		/// and Label "Stats".
		/// </summary>
		public TabGroupAttribute(string label,
			Colours groupColour = Colours.None, Colours tabColour = Colours.None, int sortOrder = 0)
		{
			GroupHelper.SplitID(label, out var parentID, out var cleanedLabel);
			GroupID = label;
			ParentID = parentID;
			Label = cleanedLabel;
			GroupColour = groupColour;
			TabColour = tabColour;
			SortOrder = sortOrder;
		}

		public TabGroupAttribute(string groupID, string label,
			Colours groupColour = Colours.None, Colours tabColour = Colours.None, int sortOrder = 0)
		{
			GroupHelper.SplitID(groupID, out var parentID, out _);
			GroupID = groupID;
			ParentID = parentID;
			// A null label falls back to the whole groupID, not its last segment.
			Label = label ?? groupID;
			GroupColour = groupColour;
			TabColour = tabColour;
			SortOrder = sortOrder;
		}
		
		public string GroupID { get; }
		public string ParentID { get; }
		public string Label { get; }
		public Colours GroupColour { get; }
		public Colours TabColour { get; }
		public int SortOrder { get; }
	}
}
