/*
 * Editor-only attribute describing a boxed inspector group: its path ID, parent path, title text,
 * colours, sort order and expand state, all fixed at construction. Because of
 * ConditionalAttribute, uses of it are kept only when UNITY_EDITOR is defined.
 */
using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{
	/// <summary>Draws a box around all the associated properties</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true),
		ConditionalAttribute("UNITY_EDITOR")]
	public class BoxGroupAttribute : Attribute, IGroupAttribute
	{
		public BoxGroupAttribute(string groupID,
			string label = null, string subtitle = null,
			Colours titleBgColour = Colours.None, Colours groupBgColour = Colours.None, Colours titleFgColour = Colours.None,
			bool boldColours = false,
			int sortOrder = 0, bool isExpandable = false, bool isExpanded = true)
		{
			// The split's return value is ignored. For example, "Settings/Audio" gives ParentID
			// "Settings" and a default Label "Audio", while "Audio" alone gives no parent.
			GroupHelper.SplitID(groupID, out var parentID, out var childID);
			GroupID = groupID;
			ParentID = parentID;
			Label = label ?? childID;
			Subtitle = subtitle;
			TitleBgColour = titleBgColour;
			GroupBgColour = groupBgColour;
			TitleFgColour = titleFgColour;
			BoldColours = boldColours;
			SortOrder = sortOrder;
			IsExpandable = isExpandable;
			IsExpanded = isExpanded;
		}
		
		public string GroupID { get; }
		public string ParentID { get; }
		public string Label { get; }
		public string Subtitle { get; }
		public Colours TitleBgColour { get; }
		public Colours GroupBgColour { get; }
		public Colours TitleFgColour { get; }
		public bool BoldColours { get; }
		public int SortOrder { get; }
		public bool IsExpandable { get; }
		public bool IsExpanded { get; }
	}
}
