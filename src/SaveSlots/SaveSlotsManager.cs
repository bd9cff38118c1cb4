/*
 * Keeps a fixed set of save slots (one per entry in m_Filenames) under a base directory, tracks
 * which one is active, and routes every file and metadata call to that slot. Awake registers the
 * service and builds all slots up front, so most members that go through m_Slots assume Awake has
 * run. SetSlotID and ClearSlotID are the only paths that change m_SlotID; they unload the old slot
 * and load the new one. Per-file operations fail and log when no slot is active. Slot Changed
 * events are forwarded through Changed and SlotChanged, and a nested console command exposes
 * status, open, close, commit, files and cat.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Scaffold.Platform;
using Scaffold.Console;

namespace Scaffold.SaveSlots
{
    [AddComponentMenu( "Scaffold/Save Slots/Save Slots Manager" )]
    sealed class SaveSlotsManager : MonoBehaviour, ISaveSlotsManager
    {
        /// <summary>
        /// Folder name under Application.persistentDataPath; an empty value puts slots and
        /// Global.dat straight into persistentDataPath (see BaseDirectory).
        /// </summary>
        [SerializeField] string   m_Directory      = "Saves";
        /// <summary>
        /// One entry per slot: the array length is NumSlots, and entry i is the path name of slot i
        /// under BaseDirectory, so the defaults give slot 1 the path BaseDirectory/1.
        /// </summary>
        [SerializeField] string[] m_Filenames      = { "0", "1", "2" };
        [Tooltip( "Forces the first slot to be active when running in the editor." )]
        [SerializeField] bool     m_Slot0Active    = false;
        /// <summary>
        /// Index of the active slot, or -1 when none is active; GetSlot_Internal turns -1 into
        /// null, which is how every per-file method detects "no slot".
        /// </summary>
        int               m_SlotID       = -1;
        BaseSaveSlot[]    m_Slots;

        /// <summary>
        /// Registration happens in Start rather than Awake; if no IConsoleManager is registered at
        /// that point the null-conditional call skips it and no command is added.
        /// </summary>
        void RegisterConsoleCommands()
        {
            Services.Get<IConsoleManager>()?.RegisterCommand( this , SaveSlotsCommand.CommandId , SaveSlotsCommand.Execute , SaveSlotsCommand.HelpDescription , SaveSlotsCommand.HelpUsage );
        }

        void UnregisterConsoleCommands()
        {
            // Removes every command owned by this component, which covers the single saveslots
            // command added in Start.
            Services.Get<IConsoleManager>()?.UnregisterAllCommands( this );
        }

        void Awake()
        {
            // Registered before the slots are built; slot-indexed members called in between would
            // see m_Slots still null.
            Services.Register<ISaveSlotsManager>( this );

            var baseDirectory = BaseDirectory;
            // The directory is created only for a non-blank path; with the default "Saves" this is
            // persistentDataPath/Saves.
            if ( !string.IsNullOrWhiteSpace( baseDirectory ) )
            {
                FileSystem.CreateDirectory( baseDirectory );
            }

            // Slot objects are created eagerly for every index, so a slot exists for its index
            // even if it has never been written; emptiness is reported by the slot itself.
            m_Slots = new BaseSaveSlot[ NumSlots ];
            for ( int i = 0 ; i < m_Slots.Length ; i++ )
            {
                m_Slots[ i ] = CreateSlot( i );
            }
        }

        void Start()
        {
            RegisterConsoleCommands();
        }

        void OnDestroy()
        {
            Services.Unregister<ISaveSlotsManager>( this );
            UnregisterConsoleCommands();
        }

        void OnApplicationQuit()
        {
            // Commits every slot on quit, since slot metadata is otherwise held only in memory
            // until Commit is called.
            Commit();
        }

        /// <summary>
        /// Example: m_Directory "Saves" gives Path.Combine(persistentDataPath, "Saves"); null or ""
        /// gives persistentDataPath unchanged.
        /// </summary>
        public string BaseDirectory => !string.IsNullOrEmpty( m_Directory ) ? Path.Combine( Application.persistentDataPath , m_Directory ) : Application.persistentDataPath;

        public int NumSlots => m_Filenames.Length;

        public bool HasChanges
        {
            get
            {
                // True as soon as any slot reports changes, not only the active one; the loop
                // stops at the first hit.
                for ( int i = 0 ; i < m_Slots.Length ; i++ )
                {
                    if ( GetSlot_Internal( i )?.HasChanges ?? false )
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool SlotHasChanges( int slotId )
        {
            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                // An unknown ID is logged and reported as "no changes" rather than throwing.
                Log.Error( $"{nameof( SlotHasChanges )}: Slot does not exist: slotId={slotId}" , this );
                return false;
            }

            return slot.HasChanges;
        }

        public void Commit()
        {
            // Commits all slots, including inactive ones; the per-slot results are not returned to
            // the caller.
            for ( int i = 0 ; i < m_Slots.Length ; i++ )
            {
                GetSlot_Internal( i )?.Commit();
            }
        }

        public bool NewSlot( int slotId )
        {
            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                Log.Error( $"{nameof( NewSlot )}: Slot does not exist: slotId={slotId}" , this );
                return false;
            }

            // SetData raises Changed and SlotChanged through the slot; SlotCreated follows.
            slot.Erase();
            slot.SetData( null );

            SlotCreated?.Invoke( slotId );
            return true;
        }

        public bool DeleteSlot( int slotId )
        {
            // The active slot is cleared first, so it is unloaded and SlotIdChanged reports -1
            // before its contents are erased.
            if ( m_SlotID == slotId )
            {
                ClearSlotID();
            }

            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                Log.Error( $"{nameof( DeleteSlot )}: Slot does not exist: slotId={slotId}" , this );
                return false;
            }

            // Unlike NewSlot, no SetData call follows here, so SlotDeleted and Changed are raised
            // directly by the manager.
            slot.Erase();

            SlotDeleted?.Invoke( slotId );
            Changed?.Invoke();
            return true;
        }

        public bool DeleteAllSlots()
        {
            bool success = true;
            for ( int i = 0 ; i < NumSlots ; i++ )
            {
                // Non-short-circuit &= keeps deleting after a failure: with three slots where slot
                // 1 fails, slots 0 and 2 are still erased and the result is false.
                success &= DeleteSlot( i );
            }

            return success;
        }

        public bool SetSlotID( int slotId )
        {
            // Rejects out-of-range IDs, including -1; use ClearSlotID to deactivate.
            if ( slotId < 0 || slotId >= NumSlots || GetSlot_Internal( slotId ) == null )
            {
                Log.Error( $"Unable to set slot ID: slotId={slotId}" , this );
                return false;
            }

            // Selecting the slot that is already active returns false and neither reloads it nor
            // raises events.
            if ( m_SlotID == slotId )
            {
                return false;
            }

            // The old slot is unloaded before m_SlotID moves; on the first selection m_SlotID is
            // -1, so GetSlot_Internal returns null and nothing is unloaded.
            GetSlot_Internal( m_SlotID )?.Unload();

            m_SlotID = slotId;

            // The load result is not checked; the ID change and events happen even if loading
            // fails.
            GetSlot_Internal( m_SlotID )?.Load();

            SlotIdChanged?.Invoke( m_SlotID );
            Changed?.Invoke();
            return true;
        }

        public void ClearSlotID()
        {
            // Already cleared is a no-op, so repeated calls raise no events.
            if ( m_SlotID != -1 )
            {
                GetSlot_Internal( m_SlotID )?.Unload();

                m_SlotID = -1;

                SlotIdChanged?.Invoke( m_SlotID );
                Changed?.Invoke();
            }
        }

        public int SlotId => m_SlotID;

        public bool IsEmpty( int slotId )
        {
            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                Log.Error( $"{nameof( IsEmpty )}: Slot does not exist: slotId={slotId}" , this );
                // A nonexistent slot is logged and reported as not empty.
                return false;
            }

            return slot.IsEmpty;
        }

        public DateTime? GetTimestamp( int slotId )
        {
            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                Log.Error( $"{nameof( GetTimestamp )}: Slot does not exist: slotId={slotId}" , this );
                return null;
            }

            // Nullable: both an unknown slot and the slot's own lack of a timestamp come back as
            // null.
            return slot.Timestamp;
        }

        public bool SetMetadata( int slotId , string data )
        {
            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                Log.Error( $"{nameof( SetMetadata )}: Slot does not exist: slotId={slotId}" , this );
                return false;
            }

            // The slot may refuse the data; failures are logged with the data text included.
            if ( !slot.SetData( data ) )
            {
                Log.Error( $"{nameof( SetMetadata )}: Error setting metadata: slotId={slotId} | data='{data}'" , this );
                return false;
            }

            return true;
        }

        public string GetMetadata( int slotId )
        {
            var slot = GetSlot_Internal( slotId );
            if ( slot == null )
            {
                Log.Error( $"{nameof( GetMetadata )}: Slot does not exist: slotId={slotId}" , this );
                return null;
            }

            return slot.Data;
        }

        /// <summary>
        /// Global metadata bypasses the slots entirely: it is compressed and written straight to
        /// Global.dat in BaseDirectory, independent of which slot is active.
        /// </summary>
        public bool SetGlobalMetadata( string data )
        {
            string filename = GetGlobalMetadataFilename();
            data = CompressionHelper.CompressString( data );
            return FileSystem.WriteTextFile( filename , data );
        }

        public string GetGlobalMetadata()
        {
            string filename = GetGlobalMetadataFilename();
            // A missing Global.dat is the "never set" case and returns null without touching the
            // decompressor.
            if ( !FileSystem.FileExists( filename ) )
            {
                return null;
            }

            // The read result is not checked; whatever text is produced is handed to
            // DecompressString.
            FileSystem.ReadTextFile( filename , out string data );
            data = CompressionHelper.DecompressString( data );
            return data;
        }

        /// <summary>
        /// With no active slot this yields an empty sequence rather than null, so callers can
        /// enumerate it directly.
        /// </summary>
        public IEnumerable<string> Filenames => GetSlot_Internal( m_SlotID )?.Filenames ?? Enumerable.Empty<string>();

        public bool FileExists( string filename )
        {
            // Every file operation below uses the active slot only; with m_SlotID at -1 they log
            // and fail.
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( FileExists )}: No slot is loaded." , this );
                return false;
            }

            return slot.FileExists( filename );
        }

        public bool DeleteFile( string filename )
        {
            // Wrapped in an array so single deletes share the active-slot check and logging of
            // DeleteFiles.
            return DeleteFiles( new[] { filename } );
        }

        public bool DeleteFiles( IEnumerable<string> filenames )
        {
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( DeleteFiles )}: No slot is loaded." , this );
                return false;
            }

            return slot.DeleteFiles( filenames );
        }

        public bool DeleteAllFiles()
        {
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( DeleteAllFiles )}: No slot is loaded." , this );
                return false;
            }

            return slot.DeleteAllFiles();
        }

        public bool WriteBinaryFile( string filename , byte[] data )
        {
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( WriteBinaryFile )}: No slot is loaded." , this );
                return false;
            }

            return slot.WriteBinaryFile( filename , data );
        }

        public bool ReadBinaryFile( string filename , out byte[] data )
        {
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( ReadBinaryFile )}: No slot is loaded." , this );
                data = null;
                return false;
            }

            // A true result can still carry null data, as documented on
            // BaseSaveSlot.ReadBinaryFile.
            return slot.ReadBinaryFile( filename , out data );
        }

        public bool WriteTextFile( string filename , string text )
        {
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( WriteTextFile )}: No slot is loaded." , this );
                return false;
            }

            return slot.WriteTextFile( filename , text );
        }

        public bool ReadTextFile( string filename , out string text )
        {
            var slot = GetSlot_Internal( m_SlotID );
            if ( slot == null )
            {
                Log.Error( $"{nameof( ReadTextFile )}: No slot is loaded." , this );
                text = null;
                return false;
            }

            return slot.ReadTextFile( filename , out text );
        }

        public event ISaveSlotsManager.ChangedHandler        Changed;
        public event ISaveSlotsManager.SlotIDChangedHandler  SlotIdChanged;
        public event ISaveSlotsManager.SlotChangedHandler    SlotChanged;
        public event ISaveSlotsManager.SlotCreatedHandler    SlotCreated;
        public event ISaveSlotsManager.SlotDeletedHandler    SlotDeleted;

        BaseSaveSlot GetSlot_Internal( int slotId )
        {
            // Returns null for a negative or too-large ID, for an unfilled entry, and before Awake
            // has built m_Slots.
            if ( m_Slots != null && slotId >= 0 && slotId < m_Slots.Length && m_Slots[ slotId ] != null )
            {
                return m_Slots[ slotId ];
            }

            return null;
        }

        /// <summary>
        /// The handler captures the slot ID, so slot events reach manager events with the right ID
        /// without the slot knowing its own index. A slot raises Changed after each file event too.
        /// </summary>
        BaseSaveSlot CreateSlot( int slotId )
        {
            // Each slot gets its own path from GetBaseFilename; only the slot's Changed event is
            // subscribed here.
            var slot = new BufferedSaveSlot( GetBaseFilename( slotId ) );
            slot.Changed      += () => Slot_Changed( slotId );
            return slot;
        }

        void Slot_Changed( int slotId )
        {
            // Order matters to listeners: the general Changed fires before the slot-specific
            // SlotChanged.
            Changed?.Invoke();
            SlotChanged?.Invoke( slotId );
        }

        string GetBaseFilename( int slotId )
        {
            // Out-of-range IDs give null; CreateSlot only ever passes 0 to NumSlots-1.
            if ( slotId >= 0 && slotId < NumSlots )
            {
                string baseFilename = m_Filenames[ slotId ];
                return Path.Combine( BaseDirectory , baseFilename );
            }
            else
            {
                return null;
            }
        }

        string GetGlobalMetadataFilename()
        {
            // Global.dat sits beside the slot paths in BaseDirectory.
            return Path.Combine( BaseDirectory , "Global.dat" );
        }

        static class SaveSlotsCommand
        {
            public static string CommandId => "saveslots";
            public static string HelpDescription => "Show the status of the Save Slots Manager.";
            public static string HelpUsage => UsageFormatter.Usage( UsageFormatter.Line( CommandId , "status" , "Show the status of the Save Slots Manager." ) ,
                                                                    UsageFormatter.Line( CommandId , "open <slotId>" , "Open the specified save slot." ) ,
                                                                    UsageFormatter.Line( CommandId , "close" , "Close the currently opened save slot." ) ,
                                                                    UsageFormatter.Line( CommandId , "commit" , "Commit unsaved changes." ) ,
                                                                    UsageFormatter.Line( CommandId , "files" , "List the files in the currently opened save slot." ) ,
                                                                    UsageFormatter.Line( CommandId , "cat <filename>" , "Display the contents of the specified file in the currently opened save slot." ) );

            public static bool Execute( IConsoleManager console , Command command )
            {
                // The cast needs the concrete manager; any other ISaveSlotsManager implementation,
                // or none, is reported as "No save slots manager".
                var saveSlotsManager = Services.Get<ISaveSlotsManager>() as SaveSlotsManager;
                if ( saveSlotsManager == null )
                {
                    console.Error( "No save slots manager" );
                    return false;
                }

                bool success;
                // Parameter 0 is the subcommand; anything unrecognised prints usage and counts as
                // success because ShowUsage is called with isError false.
                switch( command.GetParameter( 0 ) )
                {
                    case "status": success = ExecuteStatus( console , command , saveSlotsManager ); break;
                    case "open":   success = ExecuteOpen( console , command , saveSlotsManager ); break;
                    case "close":  success = ExecuteClose( console , command , saveSlotsManager ); break;
                    case "commit": success = ExecuteCommit( console , command , saveSlotsManager ); break;
                    case "files":  success = ExecuteFiles( console , command , saveSlotsManager ); break;
                    case "cat":    success = ExecuteCat( console , command , saveSlotsManager ); break;
                    default:       success = ShowUsage( console , false ); break;
                }

                return success;
            }

            static bool ShowUsage( IConsoleManager console , bool isError )
            {
                console.Print( HelpUsage );
                // Returns false only when usage is shown because of an error, so callers can
                // return it directly.
                return !isError;
            }

            static bool ExecuteStatus( IConsoleManager console , Command command , SaveSlotsManager saveSlotsManager )
            {
                var formatter = console.Formatter;
                var sb = new StringBuilder();

                // Only the bare "status" form is accepted; extra parameters print usage and fail.
                if ( command.NumParameters != 1 )
                {
                    console.Error( "Invalid parameters" );
                    return ShowUsage( console , true );
                }

                int slotId = saveSlotsManager.SlotId;
                sb.AppendLine( "Directory: " + formatter.White( saveSlotsManager.BaseDirectory ) );
                if ( slotId >= 0 )
                {
                    sb.AppendLine( "Slot: " + formatter.Green( slotId.ToString() ) );
                    // HasChanges here covers every slot, not just the open one.
                    sb.AppendLine( "Has Changes: " + formatter.White( saveSlotsManager.HasChanges.ToString() ) );
                }
                else
                {
                    sb.AppendLine( "Slot: " + formatter.Red( "No save slot open" ) );
                }

                console.Print( sb.ToString() );
                return true;
            }

            static bool ExecuteOpen( IConsoleManager console , Command command , SaveSlotsManager saveSlotsManager )
            {
                var formatter = console.Formatter;

                if ( command.NumParameters != 2 )
                {
                    console.Error( "Invalid parameters" );
                    return ShowUsage( console , true );
                }

                // NumParameters 2 means "open <slotId>"; a non-integer ID shows usage, while an
                // out-of-range integer fails without usage.
                if ( !command.TryGetIntParameter( 1 , out int slotId ) )
                {
                    console.Error( "Invalid slotId" );
                    return ShowUsage( console , true );
                }

                if ( slotId < 0 || slotId >= saveSlotsManager.NumSlots )
                {
                    console.Error( $"Invalid slotId: '{slotId}'" );
                    return false;
                }

                // SetSlotID returns false for the slot that is already open, so that case prints
                // the red message; the command itself still returns true.
                bool success = saveSlotsManager.SetSlotID( slotId );
                console.Print( success ? formatter.Green( $"Opened save slot {slotId}" ) : formatter.Red( $"Failed to open save slot {slotId}" ) );
                return true;
            }

            static bool ExecuteClose( IConsoleManager console , Command command , SaveSlotsManager saveSlotsManager )
            {
                if ( command.NumParameters != 1 )
                {
                    console.Error( "Invalid parameters" );
                    return ShowUsage( console , true );
                }

                saveSlotsManager.ClearSlotID();

                console.Print( "Closed save slot" );
                return true;
            }

            static bool ExecuteCommit( IConsoleManager console , Command command , SaveSlotsManager saveSlotsManager )
            {
                var formatter = console.Formatter;

                if ( command.NumParameters != 1 )
                {
                    console.Error( "Invalid parameters" );
                    return ShowUsage( console , true );
                }

                saveSlotsManager.Commit();
                console.Print( formatter.Green( "Committed" ) );
                return true;
            }

            static bool ExecuteFiles( IConsoleManager console , Command command , SaveSlotsManager saveSlotsManager )
            {
                var sb = new StringBuilder();
                var formatter = console.Formatter;

                if ( command.NumParameters != 1 )
                {
                    console.Error( "Invalid parameters" );
                    return ShowUsage( console , true );
                }

                // Checked here so the command reports "No save slot open" rather than relying on
                // the manager's log.
                if ( saveSlotsManager.SlotId < 0 )
                {
                    console.Error( "No save slot open" );
                    return false;
                }

                // Sorted ordinally by the default string comparer so the listing order is stable.
                var filenames = saveSlotsManager.Filenames.OrderBy( f => f ).ToArray();
                if ( filenames.Length == 0 )
                {
                    sb.AppendLine( $"No files in slot {saveSlotsManager.SlotId}" );
                    console.Print( sb.ToString() );
                    // An empty slot is printed but counted as a failed command.
                    return false;
                }

                sb.Append( "Files in slot " );
                sb.Append( formatter.White( $"{saveSlotsManager.SlotId}" ) );
                sb.Append( ":" );
                sb.AppendLine();
                foreach ( string filename in filenames )
                {
                    sb.Append( "- " );
                    sb.Append( formatter.White( filename ) );
                    sb.AppendLine();
                }

                console.Print( sb.ToString() );
                return true;
            }

            static bool ExecuteCat( IConsoleManager console , Command command , SaveSlotsManager saveSlotsManager )
            {
                var formatter = console.Formatter;

                if ( command.NumParameters != 2 )
                {
                    console.Error( "Invalid parameters" );
                    return ShowUsage( console , true );
                }

                if ( !command.TryGetStringParameter( 1 , out string filename ) )
                {
                    console.Error( "Invalid filename" );
                    return ShowUsage( console , true );
                }

                if ( saveSlotsManager.SlotId < 0 )
                {
                    console.Error( "No save slot open" );
                    return false;
                }

                // Existence is checked first so a missing file and an unreadable file give
                // different messages.
                if ( !saveSlotsManager.FileExists( filename ) )
                {
                    console.Error( $"File not found: '{filename}'" );
                    return false;
                }

                if ( !saveSlotsManager.ReadTextFile( filename , out string fileData ) )
                {
                    console.Error( $"Unable to read file: '{filename}'" );
                    return false;
                }
                else if ( string.IsNullOrEmpty( fileData ) )
                {
                    console.Error( "File is empty" );
                    return false;
                }

                console.Print( "File: " + formatter.White( filename ) );
                console.Print( fileData );
                return true;
            }
        }
    }
}
