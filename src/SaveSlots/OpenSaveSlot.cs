/*
 * A component that opens save slot m_SlotID on the registered save slots manager while it is
 * enabled, and clears the slot again when it is disabled.
 */
using UnityEngine;

namespace Scaffold.SaveSlots
{
	[AddComponentMenu("Scaffold/Save Slots/Open Save Slot")]
	internal sealed class OpenSaveSlot : MonoBehaviour
	{
		[Min(0)]
		[SerializeField] private int m_SlotID = default;

		private ServiceRef<ISaveSlotsManager> m_SaveSlotsManager = default;

		private void OnEnable()
		{
			if (m_SaveSlotsManager.Ref != null)
			{
				m_SaveSlotsManager.Ref.SetSlotID(m_SlotID);
			}
			else
			{
				Log.Error("No save slot manager found.", this);
			}
		}

		private void OnDisable()
		{
			if (m_SaveSlotsManager.HasRef)
			{
				m_SaveSlotsManager.Ref.ClearSlotID();
			}
		}
	}
}
