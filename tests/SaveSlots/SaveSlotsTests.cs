/*
 * Runs SaveSlotsManager against real files under the test's data path, checking that slot files
 * and metadata survive a new manager or a player restart. Writes stay in memory until Commit,
 * closing a slot or quitting. Several tests put a directory where a slot file belongs to make that
 * write fail, then check that HasChanges stays set and a later Commit succeeds. Further tests
 * cover the events raised by writes and deletions, the unbuffered slot, FileSystem's non-throwing
 * helpers, the console command and the debug monitor page.
 */
using System.IO;
using System.Linq;
using Scaffold.Console;
using Scaffold.Platform;
using Scaffold.SaveSlots;
using TMPro;
using UnityEngine;
using Xunit;

namespace Scaffold.Tests.SaveSlots
{
    /// <summary>
    /// Save slots through the real SaveSlotsManager on disk under the test's persistentDataPath.
    /// </summary>
    public class SaveSlotsTests : PlayerTest
    {
        /// <summary>
        /// A short binary payload that has to come back byte for byte after a commit and reload.
        /// </summary>
        private static readonly byte[] ms_Bytes = { 0, 1, 2, 128, 255 };

        /// <summary>
        /// The component is added by its type name; one frame lets it register so Services can
        /// return it.
        /// </summary>
        private static ISaveSlotsManager CreateManager()
        {
            Add(Create("SaveSlotsManager"), "Scaffold.SaveSlots.SaveSlotsManager");
            Frames();
            return Services.Get<ISaveSlotsManager>();
        }

        /// <summary>
        /// Slot 1 is stored as Saves/1 with the given extension; the tests check ".slot" and ".dat"
        /// at this path, or block them with a directory.
        /// </summary>
        private string SlotPath(string extension) => Path.Combine(m_DataPath, "Saves", "1" + extension);

        [Fact]
        public void FilesCommittedInSlot1ComeBackInANewManager()
        {
            var saveSlots = CreateManager();
            Assert.True(saveSlots.SetSlotID(1));
            Assert.True(saveSlots.WriteTextFile("notes.txt", "hello"));
            Assert.True(saveSlots.WriteBinaryFile("data.bin", ms_Bytes));
            // Commit writes the buffered files, after which HasChanges is false.
            saveSlots.Commit();
            Assert.False(saveSlots.HasChanges);
            // Destroying the object makes the next manager read slot 1 back from disk instead of
            // reusing memory.
            Object.DestroyImmediate(((Component)saveSlots).gameObject);

            saveSlots = CreateManager();
            Assert.False(saveSlots.IsEmpty(1));
            Assert.NotNull(saveSlots.GetTimestamp(1));
            Assert.True(saveSlots.SetSlotID(1));
            // Sorted because the order of Filenames is not part of the check.
            Assert.Equal(new[] { "data.bin", "notes.txt" }, saveSlots.Filenames.OrderBy(f => f));
            Assert.True(saveSlots.ReadTextFile("notes.txt", out var text));
            Assert.Equal("hello", text);
            Assert.True(saveSlots.ReadBinaryFile("data.bin", out var bytes));
            Assert.Equal(ms_Bytes, bytes);
        }

        [Fact]
        public void QuitCommitsTheOpenSlotAndGlobalMetadataSurvives()
        {
            var saveSlots = CreateManager();
            saveSlots.SetSlotID(1);
            saveSlots.WriteTextFile("notes.txt", "kept");
            Assert.True(saveSlots.SetMetadata(1, "level 3"));
            Assert.True(saveSlots.SetGlobalMetadata("{\"best\":7}"));
            // No Commit is called here: quitting alone has to write the open slot's files and both
            // kinds of metadata.
            Player.Quit();

            // Restarting on the same data path lets the new manager find what was written before
            // the quit.
            Player.Start(m_DataPath);
            saveSlots = CreateManager();
            Assert.Equal("level 3", saveSlots.GetMetadata(1));
            Assert.Equal("{\"best\":7}", saveSlots.GetGlobalMetadata());
            saveSlots.SetSlotID(1);
            Assert.True(saveSlots.ReadTextFile("notes.txt", out var text));
            Assert.Equal("kept", text);
        }

        [Fact]
        public void OpenSaveSlotKeepsItsSlotOpenWhileEnabled()
        {
            var saveSlots = CreateManager();
            var scene = Create("Scene");
            scene.SetActive(false);
            // The component is added while the object is inactive, so slot 2 is set before
            // OnEnable; enabling opens the slot and disabling closes it, leaving SlotId at -1.
            Player.SetField(Add(scene, "Scaffold.SaveSlots.OpenSaveSlot"), "m_SlotID", 2);
            scene.SetActive(true);
            Assert.Equal(2, saveSlots.SlotId);
            scene.SetActive(false);
            Assert.Equal(-1, saveSlots.SlotId);
        }

        [Fact]
        public void NewSlotOnTheOpenSlotLeavesItUsable()
        {
            var saveSlots = CreateManager();
            saveSlots.SetSlotID(1);
            saveSlots.WriteTextFile("old.txt", "old");
            int changed = 0, created = 0, deleted = 0;
            saveSlots.Changed += () => changed++;
            saveSlots.SlotCreated += id => created++;
            saveSlots.SlotDeleted += id => deleted++;

            // NewSlot on the slot already open raises Changed and SlotCreated once each and no
            // SlotDeleted. The slot then counts as non-empty but holds no files.
            Assert.True(saveSlots.NewSlot(1));
            Assert.Equal((1, 1, 0), (changed, created, deleted));
            Assert.False(saveSlots.IsEmpty(1));
            Assert.Empty(saveSlots.Filenames);
            Assert.True(saveSlots.WriteTextFile("new.txt", "new"));
            Assert.True(saveSlots.ReadTextFile("new.txt", out var text));
            Assert.Equal("new", text);
            // Closing and reopening shows that only the file written after NewSlot was kept.
            saveSlots.ClearSlotID();
            saveSlots.SetSlotID(1);
            Assert.Equal(new[] { "new.txt" }, saveSlots.Filenames);
        }

        [Fact]
        public void WriteAndDeleteSlotRaiseEachEventOnce()
        {
            var saveSlots = CreateManager();
            // Slot 2 gets committed metadata so it exists on disk and DeleteSlot(2) has something
            // to remove.
            saveSlots.SetMetadata(2, "data");
            saveSlots.Commit();
            saveSlots.SetSlotID(1);
            int changed = 0, slotChanged = 0, deleted = 0;
            saveSlots.Changed += () => changed++;
            saveSlots.SlotChanged += id => slotChanged++;
            saveSlots.SlotDeleted += id => deleted++;

            saveSlots.WriteTextFile("notes.txt", "hello");
            // One write raises Changed and SlotChanged once each.
            Assert.Equal((1, 1, 0), (changed, slotChanged, deleted));
            Assert.True(saveSlots.DeleteSlot(2));
            // Deleting slot 2 raises Changed a second time and SlotDeleted once, and leaves
            // SlotChanged at 1.
            Assert.Equal((2, 1, 1), (changed, slotChanged, deleted));
            Assert.True(saveSlots.IsEmpty(2));
            Assert.Null(saveSlots.GetTimestamp(2));
            // Slot 3 was never written, so deleting it returns false.
            Assert.False(saveSlots.DeleteSlot(3));
        }

        [Fact]
        public void WriteFailingOnDiskKeepsHasChanges()
        {
            var saveSlots = CreateManager();
            saveSlots.SetSlotID(1);
            saveSlots.WriteTextFile("notes.txt", "hello");
            // A directory at the ".slot" path makes writing that file fail.
            Directory.CreateDirectory(SlotPath(".slot"));

            saveSlots.Commit();
            Assert.True(saveSlots.SlotHasChanges(1));
            // After the failed ".slot" write no ".dat" file is written, and the slot keeps its
            // changes.
            Assert.False(File.Exists(SlotPath(".dat")));

            Directory.Delete(SlotPath(".slot"));
            saveSlots.Commit();
            Assert.False(saveSlots.HasChanges);
            // With the directory removed, the retried Commit writes the file and clears
            // HasChanges.
            Assert.True(File.Exists(SlotPath(".slot")));
        }

        [Fact]
        public void CloseWhileTheWriteFailsKeepsTheFilesForALaterCommit()
        {
            var saveSlots = CreateManager();
            saveSlots.SetSlotID(1);
            saveSlots.WriteTextFile("notes.txt", "hello");
            Directory.CreateDirectory(SlotPath(".slot"));
            // The slot is closed while its write is blocked; the files have to be kept so the
            // Commit below can still write them.
            saveSlots.ClearSlotID();

            Directory.Delete(SlotPath(".slot"));
            saveSlots.Commit();
            Object.DestroyImmediate(((Component)saveSlots).gameObject);
            saveSlots = CreateManager();
            saveSlots.SetSlotID(1);
            Assert.True(saveSlots.ReadTextFile("notes.txt", out var text));
            Assert.Equal("hello", text);
        }

        [Fact]
        public void UnbufferedSlotListsAndDeletesOnlyItsOwnFiles()
        {
            var path = Path.Combine(m_DataPath, "Plain");
            // UnbufferedSaveSlot is built by reflection from its path; Call invokes a public
            // method of it by name.
            var slot = System.Activator.CreateInstance(typeof(ISaveSlotsManager).Assembly.GetType("Scaffold.SaveSlots.UnbufferedSaveSlot"), path);
            object Call(string name, params object[] args) => slot.GetType().GetMethod(name).Invoke(slot, args);
            Call("SetData", "level 3");
            Call("Load");
            Call("WriteTextFile", "notes.txt", "hello");

            Assert.Equal(new[] { "notes.txt" }, slot.GetType().GetProperty("Filenames").GetValue(slot));
            Call("DeleteAllFiles");
            // DeleteAllFiles removes the slot's files but leaves its Metadata.dat.
            Assert.True(File.Exists(Path.Combine(path, "Metadata.dat")));
        }

        [Fact]
        public void MetadataWriteFailingOnDiskKeepsHasChanges()
        {
            var saveSlots = CreateManager();
            saveSlots.SetMetadata(1, "data");
            // Blocking the ".dat" path makes the metadata write fail.
            Directory.CreateDirectory(SlotPath(".dat"));

            saveSlots.Commit();
            Assert.True(saveSlots.SlotHasChanges(1));

            Directory.Delete(SlotPath(".dat"));
            saveSlots.Commit();
            Assert.False(saveSlots.HasChanges);
        }

        [Fact]
        public void FileSystemReturnsFalseInsteadOfThrowing()
        {
            // The parent directory does not exist, so every helper has to fail by returning false,
            // null or an empty list.
            var missing = Path.Combine(m_DataPath, "no", "such.txt");
            Assert.False(FileSystem.WriteTextFile(missing, "x"));
            Assert.False(FileSystem.ReadBinaryFile(missing, out var data));
            Assert.Null(data);
            Assert.False(FileSystem.DeleteFile(missing));
            Assert.Empty(FileSystem.GetFiles(Path.GetDirectoryName(missing)));
        }

        [Fact]
        public void MessageBoxShowReturnsThroughTheStandIn()
        {
            // With two or three buttons and a non-ASCII character in the text, both calls are
            // expected to return 0.
            Assert.Equal(0, MessageBox.Show(MessageBox.Icons.Warning, "Title", "Text ✓", "Yes", "No"));
            Assert.Equal(0, MessageBox.Show(MessageBox.Icons.Error, "Title", "Text", "A", "B", "C"));
        }

        [Fact]
        public void SaveSlotsCommandRunsThroughTheConsole()
        {
            Create("ConsoleManager", typeof(ConsoleManager));
            CreateManager();
            var console = Services.Get<IConsoleManager>();

            // A frame after each command lets the console run it; "open 9" is the invalid slot id.
            foreach (var line in new[] { "saveslots open 1", "saveslots status", "saveslots files", "saveslots commit", "saveslots close", "saveslots status", "saveslots open 9" })
            {
                console.Execute(line);
                Frames();
            }

            var output = console.Output;
            Assert.Contains("Opened save slot 1", output);
            Assert.Contains("No files in slot 1", output);
            Assert.Contains("Committed", output);
            Assert.Contains("Closed save slot", output);
            Assert.Contains("No save slot open", output);
            Assert.Contains("Invalid slotId: '9'", output);
            // The commit from the console has to leave slot 1's ".dat" file on disk.
            Assert.True(File.Exists(SlotPath(".dat")));
        }

        [Fact]
        public void SaveSlotsMonitorShowsTheOpenSlot()
        {
            var canvas = Create("Canvas", typeof(Canvas));
            // Four labels are handed to the monitors manager, which is set up while inactive; only
            // label 0 is checked.
            var labels = Enumerable.Range(0, 4).Select(i => Create("Label", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>()).ToArray();
            var monitors = Create("Monitors");
            monitors.SetActive(false);
            var manager = Add(monitors, "Scaffold.DebugMonitors.DebugMonitorsManager");
            Player.SetField(manager, "m_Canvas", canvas.GetComponent<Canvas>());
            Player.SetField(manager, "m_Labels", labels);
            Add(monitors, "Scaffold.SaveSlots.SaveSlotsDebugMonitor");
            monitors.SetActive(true);
            var saveSlots = CreateManager();
            saveSlots.SetSlotID(1);
            saveSlots.SetMetadata(1, "level 3");

            // F1 brings up the monitors; carriage returns are removed before matching so the
            // newline in the metadata line matches on any platform.
            Tap(UnityEngine.InputSystem.Key.F1);
            Assert.Contains("Slot #1 open", labels[0].text);
            Assert.Contains("Metadata:</b>\nlevel 3", labels[0].text.Replace("\r", ""));
        }
    }
}
