using System;
using System.Collections.Generic;

namespace Scaffold.SaveSlots {
	/// <summary>
	/// Slots are identified by int id. Changes stay pending, with HasChanges true, until Commit is
	/// called.
	/// </summary>
	public interface ISaveSlotsManager {
		public delegate void ChangedHandler();
		public delegate void SlotIDChangedHandler(int slotId);
		public delegate void SlotCreatedHandler(int slotId);
		public delegate void SlotChangedHandler(int slotId);
		public delegate void SlotDeletedHandler(int slotId);


		/// <summary>
		/// A Save Slot has been changed. Applies to any slot.
		/// </summary>
		event ChangedHandler Changed;

		/// <summary>
        /// The current Save Slot ID has been changed by <see cref="SetSlotID"/> or <see cref="ClearSlotID"/>.
        /// </summary>
		event SlotIDChangedHandler SlotIdChanged;

		/// <summary>
        /// A new Save Slot has been created by <see cref="NewSlot"/> or <see cref="SetMetadata"/>.
        /// </summary>
		event SlotCreatedHandler SlotCreated;

		/// <summary>
        /// A Save Slot has been changed. Only applies to the current Save Slot.
        /// </summary>
		event SlotChangedHandler SlotChanged;

		/// <summary>
        /// A Save Slot has been deleted by <see cref="DeleteSlot"/>.
        /// </summary>
		event SlotDeletedHandler SlotDeleted;


        /// <summary>
        /// The folder where slot files are stored.
        /// </summary>
        string BaseDirectory { get; }
		int NumSlots { get; }

		bool HasChanges { get; }
        /// <summary>
        /// Checks pending changes for one slot, while HasChanges covers every slot.
        /// </summary>
        bool SlotHasChanges(int slotId);
        void Commit();

		// Create a new save slot.
		bool NewSlot(int slotId);

		/// <summary>
		/// Delete a save slot, only if it exists.
		/// If the slot to delete is the current slot, it will automatically be cleared.
		/// Otherwise, the current save slot will remain.
		/// </summary>
		/// <param name="slotId">The ID of the slot to delete.</param>
		/// <returns>true if the slot was deleted, false if not.</returns>
		bool DeleteSlot(int slotId);

		/// <summary>
		/// Delete all save slots, if any exist.
		/// </summary>
		/// <returns>true if any slots were deleted, false if not.</returns>
		bool DeleteAllSlots();

		/// <summary>
		/// Changes the current slot and raises SlotIdChanged; SlotId reads it back.
		/// </summary>
		bool SetSlotID(int slotId);
		void ClearSlotID();
		int SlotId { get; }

		bool IsEmpty(int slotId);
		/// <summary>
		/// Null when the slot has no timestamp.
		/// </summary>
		DateTime? GetTimestamp(int slotId);

		// Metadata for each slot (metadata is the same as for PlayerPrefs - a string), using JSON for serialisation.
		bool SetMetadata(int slotId, string data);
		/// <summary>
		/// Returns the string that SetMetadata stored for the slot.
		/// </summary>
		string GetMetadata(int slotId);

		// Metadata for the whole game (not just the current slot) (metadata is the same as for PlayerPrefs - a string), using JSON for serialisation.
		bool SetGlobalMetadata(string data);
		/// <summary>
		/// Game-wide counterpart of GetMetadata, not tied to any slot.
		/// </summary>
		string GetGlobalMetadata();


		// Used to keep track of files that have been deleted/renamed/created.
		IEnumerable<string> Filenames { get; }
		/// <summary>
		/// These work by filename within the save storage.
		/// </summary>
		bool FileExists(string filename);
		bool DeleteFile(string filename);
		bool DeleteFiles(IEnumerable<string> filenames);
		bool DeleteAllFiles();

		// Access to file content.
		bool WriteBinaryFile(string filename, byte[] data);
		/// <summary>
		/// The Read methods return success as a bool and pass the content through the out
		/// parameter.
		/// </summary>
		bool ReadBinaryFile(string filename, out byte[] data);

		bool WriteTextFile(string filename, string text);
		bool ReadTextFile(string filename, out string text);
	}
}
