/*
 * Builds the text of a debug panel for the save slots manager: whether a slot is open, uncommitted
 * changes, the slot's last write timestamp, its file count and its metadata.
 */
using System;
using System.Text;
using System.Linq;
using Scaffold.DebugMonitors;
using UnityEngine;

namespace Scaffold.SaveSlots
{
	[AddComponentMenu("Scaffold/Debug Monitors/Save Slots Debug Monitor")]
	internal sealed class SaveSlotsDebugMonitor : BaseDebugMonitor
	{
		public override string Id => "saveslots";
		public override string Title => "Save Slots";

		/// <summary>
		/// Reused across calls; GetLabel clears it first, so each label holds only the current
		/// state.
		/// </summary>
		private readonly StringBuilder m_Output = new StringBuilder();

		protected override string GetLabel(Config config)
		{
			m_Output.Clear();
			var saveSlots = Services.Get<ISaveSlotsManager>(false);
			if (saveSlots == null)
			{
				return config.Error("No save slots manager");
			}

			var slotId = saveSlots.SlotId;
			// A negative SlotId means no slot is open.
			if (slotId >= 0)
			{
				m_Output.AppendLine(config.Success($"Slot #{slotId} open"));
				m_Output.AppendLine(saveSlots.HasChanges
					? config.Red("Uncommitted changes")
					: config.Grey("No uncommitted changes"));
				var lastWriteTime = saveSlots.GetTimestamp(slotId);
				if (lastWriteTime == null)
				{
					m_Output.AppendLine(config.Grey("No timestamp"));
				}
				else
				{
					var delta = DateTime.Now - lastWriteTime.Value;
					// Timestamps within two seconds of now show green, so a write 1.5 s ago is
					// green; a future timestamp gives a negative delta and is also green.
					if (delta <= TimeSpan.FromSeconds(2.0))
					{
						m_Output.AppendLine(config.Green($"{lastWriteTime}"));
					}
					else
					{
						m_Output.AppendLine($"{lastWriteTime}");
					}
				}
				var fileCount = saveSlots.Filenames.Count();
				m_Output.AppendLine(fileCount == 0 ? config.Error("No files") : $"{fileCount} file(s)");
				m_Output.AppendLine(config.Bold("Metadata:"));
				m_Output.Append(saveSlots.GetMetadata(slotId));
			}
			else
			{
				m_Output.AppendLine(config.Error("No slot open"));
			}

			return m_Output.ToString();
		}
	}
}
