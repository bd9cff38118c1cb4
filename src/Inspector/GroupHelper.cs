/*
 * Splits a slash-separated group path at its last slash and returns true only when it split; for
 * example, "A/B/C" gives parent "A/B" and child "C".
 */
using System;

namespace Scaffold.Inspector
{
	internal static class GroupHelper
	{
		public static bool SplitID(string? groupID, out string? parentID, out string? childID)
		{
			// Null, blank or trailing-slash IDs come back whole as the child, with no parent.
			if (String.IsNullOrWhiteSpace(groupID) || groupID.EndsWith('/'))
			{
				parentID = null;
				childID = groupID;
				return false;
			}
			
			var index = groupID.LastIndexOf('/');
			if (index < 0)
			{
				parentID = null;
				childID = groupID;
				return false;
			}

			parentID = groupID[..index];
			childID = groupID[(index + 1)..];
			return true;
		}
	}
}
