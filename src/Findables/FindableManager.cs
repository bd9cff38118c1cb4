/*
 * Keeps a registry of Findable components keyed by Id, plus an inspector-set array of
 * FindablesList assets that map ids to scriptable objects. Both are exposed through the
 * IFindableManager service, which is registered in Awake. Unity runs Awake before any Start for
 * objects loaded together, so Findables calling Register from their own Start can reach it.
 * Lookups go from id to Findable to Target, and GetComponent builds on that chain. A nested
 * console command, registered on Start and removed on OnDestroy, lists both registries and
 * switches registered targets active or inactive by id.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Scaffold.Console;

namespace Scaffold.Findables
{
    [AddComponentMenu("Scaffold/Findables/Findable Manager")]
    internal sealed class FindableManager : MonoBehaviour, IFindableManager
    {
        /// <summary>
        /// Console front end for the manager: one command id whose first parameter selects a
        /// subcommand handler.
        /// </summary>
        internal static class FindableCommand
        {
            public static string CommandId => "findable";

            public static string HelpDescription => "Show the status of the Findables Manager.";

            public static string HelpUsage =>
                UsageFormatter.Usage(
                    UsageFormatter.Line(CommandId, "status", "Show the status of findable objects."),
                    UsageFormatter.Line(CommandId, "go", "List registered findable game objects."),
                    UsageFormatter.Line(CommandId, "so", "List globally findable scriptable objects."),
                    UsageFormatter.Line(CommandId, "enable <itemId>", "Enable the specified findable game object."),
                    UsageFormatter.Line(CommandId, "disable <itemId>", "Disable the specified findable game object."),
                    UsageFormatter.Line(CommandId, "toggle <itemId>", "Toggle the enabled flag of the specified findable game object.")
                );

            /// <summary>
            /// The manager is fetched from the service registry on each call and cast to the
            /// concrete type, because the handlers read its private fields m_Objects and m_Globals.
            /// An unknown or missing subcommand prints usage through ShowUsage with isError false,
            /// so the command still counts as a success.
            /// </summary>
            public static bool Execute(IConsoleManager console, Command command)
            {
                var findableManager = Services.Get<IFindableManager>() as FindableManager;
                return command.GetParameter(0) switch
                {
                    "status" => ExecuteStatus(console, command, findableManager),
                    "go" => ExecuteGo(console, command, findableManager),
                    "so" => ExecuteSo(console, command, findableManager),
                    "enable" => ExecuteEnable(console, command, findableManager),
                    "disable" => ExecuteDisable(console, command, findableManager),
                    "toggle" => ExecuteToggle(console, command, findableManager),
                    _ => ShowUsage(console, false)
                };
            }

            /// <summary>
            /// The return value is the command's success flag. It is true when usage is shown as a
            /// fallback and false when usage follows an error.
            /// </summary>
            private static bool ShowUsage(IConsoleManager console, bool isError)
            {
                console.Print(HelpUsage);
                return !isError;
            }

            /// <summary>
            /// Parameter 0 is the subcommand itself, so exactly one parameter means no arguments.
            /// The same command then passes the one-parameter checks in ExecuteGo and ExecuteSo,
            /// and both listings are printed.
            /// </summary>
            private static bool ExecuteStatus(IConsoleManager console, Command command, FindableManager findableManager)
            {
                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
                }

                ExecuteGo(console, command, findableManager);
                ExecuteSo(console, command, findableManager);
                return true;
            }

#region Go

            private static bool ExecuteGo(IConsoleManager console, Command command, FindableManager findableManager)
            {
                var formatter = console.Formatter;
                var output = new StringBuilder();
                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
                }

                output.Append("Findable GameObjects: ");
                output.Append(formatter.White($"{findableManager.m_Objects.Count}"));
                output.AppendLine();

                foreach (var itemId in findableManager.m_Objects.Keys)
                {
                    // Resolves through Target, so the colour reflects the target object, which may
                    // be another object than the one holding the Findable.
                    var go = findableManager.GetGameObject(itemId);
                    output.Append("  - ");
                    // Green marks an active object and red an inactive or destroyed one, judged by
                    // activeSelf.
                    output.Append(go != null && go.activeSelf ? formatter.Green(itemId) : formatter.Red(itemId));
                    output.AppendLine();
                }

                console.Print(output.ToString());
                return true;
            }

#endregion

#region So

            /// <summary>
            /// Prints one header line per list with its name and entry count, then every id in that
            /// list. These come straight from the assets, so duplicate ids appear as many times as
            /// they are stored.
            /// </summary>
            private static bool ExecuteSo(IConsoleManager console, Command command, FindableManager findableManager)
            {
                var formatter = console.Formatter;
                var output = new StringBuilder();
                if (command.NumParameters != 1)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
                }

                output.Append("Findable ScriptableObjects: ");
                output.Append(formatter.White($"{findableManager.m_Globals.Length}"));
                output.Append(" list(s)");
                output.AppendLine();

                foreach (var list in findableManager.m_Globals)
                {
                    output.Append("- List '");
                    output.Append(formatter.White(list.name ?? ""));
                    output.Append("': ");
                    output.Append(formatter.White($"{list.Count}"));
                    output.AppendLine();

                    foreach (var itemId in list.AllIds)
                    {
                        output.Append("  - ");
                        output.Append(formatter.White(itemId));
                        output.AppendLine();
                    }
                }

                console.Print(output.ToString());
                return true;
            }

#endregion

#region Enable

            private static bool ExecuteEnable(IConsoleManager console, Command command, FindableManager findableManager)
            {
                // Two parameters means the subcommand plus the item id at index 1.
                if (command.NumParameters != 2)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
                }

                if (!command.TryGetStringParameter(1, out var itemId))
                {
                    console.Error("Invalid itemId");
                    return ShowUsage(console, true);
                }

                return SetGameObjectActive(console, findableManager, itemId, ActiveStates.Enable);
            }

#endregion

#region Disable

            private static bool ExecuteDisable(IConsoleManager console, Command command, FindableManager findableManager)
            {
                if (command.NumParameters != 2)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
                }

                if (!command.TryGetStringParameter(1, out var itemId))
                {
                    console.Error("Invalid itemId");
                    return ShowUsage(console, true);
                }

                return SetGameObjectActive(console, findableManager, itemId, ActiveStates.Disable);
            }

#endregion

#region Toggle

            private static bool ExecuteToggle(IConsoleManager console, Command command, FindableManager findableManager)
            {
                if (command.NumParameters != 2)
                {
                    console.Error("Invalid parameters");
                    return ShowUsage(console, true);
                }

                if (!command.TryGetStringParameter(1, out var itemId))
                {
                    console.Error("Invalid itemId");
                    return ShowUsage(console, true);
                }

                return SetGameObjectActive(console, findableManager, itemId, ActiveStates.Toggle);
            }

#endregion

            /// <summary>
            /// Shared by enable, disable and toggle. A blank id prints usage and fails. An id that
            /// is not registered, or whose target resolves to null, is reported as unknown and
            /// fails without usage.
            /// </summary>
            private static bool SetGameObjectActive(IConsoleManager console, FindableManager findableManager, string itemId, ActiveStates state)
            {
                if (string.IsNullOrWhiteSpace(itemId))
                {
                    console.Error("Missing itemId");
                    return ShowUsage(console, true);
                }

                var go = findableManager.GetGameObject(itemId);
                if (go == null)
                {
                    console.Error($"Unknown itemId: '{itemId}'");
                    return false;
                }

                // Toggle inverts activeSelf, not activeInHierarchy. For example, a target with
                // activeSelf true under an inactive parent is set inactive, even though it was not
                // visible before.
                var setActive = state switch
                {
                    ActiveStates.Disable => false,
                    ActiveStates.Enable => true,
                    ActiveStates.Toggle => !go.activeSelf,
                    _ => false
                };

                if (setActive)
                {
                    console.Print($"Setting active: '{itemId}'");
                    go.SetActive(true);
                }
                else
                {
                    console.Print($"Setting inactive: '{itemId}'");
                    go.SetActive(false);
                }

                return true;
            }

            private enum ActiveStates
            {
                Disable,
                Enable,
                Toggle,
            }
        }

        /// <summary>
        /// GetGlobal searches these lists in array order. An id present in two lists resolves to
        /// the first list whose entry holds a non-null object.
        /// </summary>
        [SerializeField] private FindablesList[] m_Globals;

        /// <summary>
        /// Holds at most one Findable per Id; Register rejects a second one with the same key.
        /// </summary>
        private readonly Dictionary<string, Findable> m_Objects = new Dictionary<string, Findable>();

        /// <summary>
        /// Passing this as the owner lets UnregisterAllCommands(this) remove the command later.
        /// With no console service registered, nothing is added.
        /// </summary>
        private void RegisterConsoleCommands()
        {
            Services.Get<IConsoleManager>()?.RegisterCommand(
                this,
                FindableCommand.CommandId,
                FindableCommand.Execute,
                FindableCommand.HelpDescription,
                FindableCommand.HelpUsage
            );
        }

        private void UnregisterConsoleCommands()
        {
            Services.Get<IConsoleManager>()?.UnregisterAllCommands(this);
        }

#region Unity Events

        private void Awake()
        {
            Services.Register<IFindableManager>(this);
        }

        private void Start()
        {
            RegisterConsoleCommands();
        }

        private void OnDestroy()
        {
            // The service entry is removed before the console command, so a later lookup through
            // Services no longer returns this manager.
            Services.Unregister<IFindableManager>(this);
            UnregisterConsoleCommands();
        }

#endregion

#region IFindableManager

        /// <summary>
        /// Returns null for an unknown id. Otherwise it returns the Findable's Target, which is its
        /// own object unless it names another. A null id makes Dictionary.TryGetValue throw.
        /// </summary>
        public GameObject GetGameObject(string id)
        {
            if (m_Objects.TryGetValue(id, out var findable))
            {
                return findable.Ref()?.Target;
            }

            return null;
        }

        /// <summary>
        /// T is constrained only to class, not Component, so the lookup uses the Type overload of
        /// TryGetComponent and casts the result with as. It returns null when the id is unknown or
        /// no such component is on the target.
        /// </summary>
        public T GetComponent<T>(string id) where T : class
        {
            var go = GetGameObject(id).Ref();
            if (go != null && go.TryGetComponent(typeof(T), out var component))
            {
                return component as T;
            }

            return null;
        }

        /// <summary>
        /// Returns the first non-null match across all lists, or null when none has the id.
        /// </summary>
        public ScriptableObject GetGlobal(string id)
        {
            foreach (var list in m_Globals)
            {
                if (list.TryGet(id, out var findable))
                {
                    return findable;
                }
            }

            return null;
        }

        /// <summary>
        /// A match of another type yields null rather than throwing, because the cast uses as.
        /// </summary>
        public T GetGlobal<T>(string id) where T : ScriptableObject
        {
            return GetGlobal(id) as T;
        }

        /// <summary>
        /// Only reachable through IFindableManager. Whether the same instance is registered twice
        /// or another instance reuses its Id, the error is logged and the first registration stays
        /// in place.
        /// </summary>
        void IFindableManager.Register(Findable findable)
        {
            if (!IsValid(findable))
            {
                return;
            }

            if (m_Objects.ContainsKey(findable.Id))
            {
                var error =  findable == m_Objects[findable.Id] ?
                    $"Findable is already registered: '<b>{findable.Id}</b>'." :
                    $"Another findable with the same id is already registered: '<b>{findable.Id}</b>'.";
                Log.Error(error, findable);
                return;
            }

            m_Objects.Add(findable.Id, findable);
        }

        /// <summary>
        /// A null findable or one with a blank Id is logged by IsValid and ignored.
        /// </summary>
        void IFindableManager.Unregister(Findable findable)
        {
            if (!IsValid(findable))
            {
                return;
            }

            // Removal goes by Id and only for the instance registered under it, so an Id changed
            // since registration leaves the old key behind and logs this error.
            if (!m_Objects.TryGetValue(findable.Id, out var registered) || !ReferenceEquals(registered, findable) || !m_Objects.Remove(findable.Id))
            {
                Log.Error($"Unregistered findable that wasn't registered: '<b>{findable.Id}</b>'.", findable);
            }
        }

        /// <summary>
        /// The null check uses Unity's overloaded equality, so a destroyed component also fails it.
        /// Id can be blank only when both the explicit id and the guid are blank.
        /// </summary>
        private bool IsValid(Findable findable)
        {
            if (findable == null)
            {
                Log.Error("Findable is null.", this);
                return false;
            }

            if (string.IsNullOrWhiteSpace(findable.Id))
            {
                Log.Error($"Findable has an invalid Id: '<b>{findable.Id}</b>'", findable);
                return false;
            }

            return true;
        }

#endregion
    }
}
