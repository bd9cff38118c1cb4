using System;
using System.Collections.Generic;
using System.Linq;
using Scaffold.Console;
using Scaffold.Platform;
using UnityEngine;

namespace Scaffold.Achievements
{
	public sealed class AchievementsManager : MonoBehaviour, IAchievementsManager
	{
		// properties ----------------------------------------

		public bool							AreAchievementsReady						=> m_PlatformManager.Ref?.AreAchievementsLoaded == true;																	// Returns 'true' if the achievements are loaded
		public IEnumerable<string>			AllAchievementIds							=> m_Achievements.Ref()?.AllIds ?? Enumerable.Empty<string>();
		public IEnumerable<Achievement>		AllAchievements								=> m_Achievements.Ref()?.All ?? Enumerable.Empty<Achievement>();
		public IEnumerable<Achievement>		CompletedAchievements						=> AllAchievements.Where(a => IsComplete(a));
		public IEnumerable<Achievement>		InProgressAchievements						=> AllAchievements.Where(a => IsComplete(a) == false);
		
		// public methods ------------------------------------

		public Achievement	GetAchievement		(string achievementId)			{ return m_Achievements == null ? null : m_Achievements.GetById(achievementId); }					// Returns the achievement with the given ID
		public bool			IsComplete			(Achievement achievement)		{ return achievement == null ? false : m_PlatformManager.Ref?.IsAchievementCompleted(achievement.Id) ?? false; }		// Returns 'true' if the achievement is complete
		
		public void			ResetAll			(bool notify)
		{
			// Reset each achievement
			foreach (Achievement achievement in AllAchievements)
			{
				SetAchievementState(achievement, false, notify);
			}
			
			// Save the changes
			m_PlatformManager.Ref?.SaveAchievements();
		}

		public void			SetCompleted		(IEnumerable<Achievement> achievements, bool isCompleted, bool notify)
		{
			// Set each achievement
			foreach (Achievement achievement in achievements)
			{
				if (achievement != null)
				{
					SetAchievementState(achievement, isCompleted, notify);
				}
			}
			
			// Save the changes
			m_PlatformManager.Ref?.SaveAchievements();
		}

		public bool			SetCompleted		(Achievement achievement, bool isCompleted, bool notify)
		{
			// Set the achievement
			bool result = SetAchievementState(achievement, isCompleted, notify);
			
			// Save the changes
			m_PlatformManager.Ref?.SaveAchievements();
			
			// Done
			return result;
		}

		// IAchievementsManager implementation ---------------

		public event	IAchievementsManager.AchievementChangedDelegate	AchievementChanged;

		// private operations ----------------------------------

		private	bool	SetAchievementState(Achievement achievement, bool isCompleted, bool notify)
		{
			if (achievement == null) return false;
			
			// Set the platform achievement state
			if (m_PlatformManager.Ref?.SetAchievementCompleted(achievement.Id, isCompleted) != true)
			{
				#if SCAFFOLD_LOG_ERROR
					Log.Error($"Error setting achievement state: id={achievement.Id} | isCompleted={isCompleted}");
				#endif
				return false;
			}

			// Send notification
			if (notify)
			{
				AchievementChanged?.Invoke(achievement, isCompleted);
			}
			
			// Done
			return true;
		}

		private void		RegisterConsoleCommands		()		{ Services.Get<Scaffold.Console.IConsoleManager>(false)?.RegisterCommand(this, AchievementsCommand.CommandId, AchievementsCommand.Execute, AchievementsCommand.HelpDescription, AchievementsCommand.HelpUsage); }	// Registers the console commands
		private void		UnregisterConsoleCommands	()		{ Services.Get<Scaffold.Console.IConsoleManager>(false)?.UnregisterAllCommands(this); }												// Unregisters the console commands
		
		private void		Awake						()		{ Services.Register<IAchievementsManager>(this); }																					// Called when this script instance is being loaded
		private void		Start						()		{ RegisterConsoleCommands(); }																										// Called on the frame when a script is enabled just before any of the Update methods are called the first time
		private void		OnDestroy					()		{ Services.Unregister<IAchievementsManager>(this); UnregisterConsoleCommands(); }													// When a MonoBehaviour will be destroyed (method is also called when the Application is quit)
		private void		OnApplicationQuit			()		{ m_PlatformManager.Ref?.SaveAchievements(); }																						// This function is called when the application is requested to quit
		
		// serialized fields -----------------------------------

		[SerializeField] private	AchievementList		m_Achievements;
		[SerializeField] private	Sprite				m_HiddenIcon;

		// private fields ------------------------------------

		private ServiceRef<IPlatformManager>			m_PlatformManager;
		
		// private types -------------------------------------

		internal static class AchievementsCommand
		{
			// properties --------------------------------------
			
			public	static string CommandId							=> "achievements";
			public	static string HelpDescription					=> "Show the status of the achievements.";
			public	static string HelpUsage							=> UsageFormatter.Usage
			(
				UsageFormatter.Line(CommandId, "status",							"Show the status of all achievements."),
				UsageFormatter.Line(CommandId, "complete <achievementID>",			"Complete an achievement."),
				UsageFormatter.Line(CommandId, "reset <achievementID>",				"Reset an achievement."),
				UsageFormatter.Line(CommandId, "reset all",							"Reset all achievements."),
				UsageFormatter.Line(CommandId, "backend",							"Displays the current back-end.")
			);

			// public methods ----------------------------------

			public	static bool	Execute				(Scaffold.Console.IConsoleManager console, Scaffold.Console.Command command)
			{
				// Make sure we have an achievements manager
				AchievementsManager achievementsManager = Services.Get<IAchievementsManager>(false) as AchievementsManager;
				if (achievementsManager == null)
				{
					console?.Error("No achievements manager");
					return false;
				}

				// Execute options
				return command.GetParameter(0) switch
				{
					"status"		=> ExecuteStatus	(console, command, achievementsManager),
					"complete"		=> ExecuteComplete	(console, command, achievementsManager),
					"reset"			=> ExecuteReset		(console, command, achievementsManager),
					"backend"		=> ExecuteBackEnd	(console, command, achievementsManager),
					_				=> ShowUsage		(console, isError: false)
				};
			}

			// private methods ---------------------------------

			private static bool		ShowUsage			(Scaffold.Console.IConsoleManager console, bool isError)
			{
				console.Print(HelpUsage);
				return isError == false;
			}

			private static bool		ExecuteStatus		(Scaffold.Console.IConsoleManager console, Scaffold.Console.Command command, AchievementsManager achievementsManager)
			{
				Scaffold.Console.IConsoleFormatter formatter = console.Formatter;

				if (command.NumParameters != 1)
				{
					console.Error("Invalid parameters");
					return ShowUsage(console, isError: true);
				}

				System.Text.StringBuilder builder = new();
				
				foreach (Achievement achievement in achievementsManager.AllAchievements)
				{
					builder.AppendLine(achievementsManager.IsComplete(achievement) ? formatter.Success(achievement.Id ?? "") : (achievement.Id ?? ""));
				}
				console.Print(builder.ToString());
				
				return true;
			}

			private static bool		ExecuteComplete		(Scaffold.Console.IConsoleManager console, Scaffold.Console.Command command, AchievementsManager achievementsManager)
			{
				Scaffold.Console.IConsoleFormatter formatter = console.Formatter;

				if (command.NumParameters != 2)
				{
					console.Error("Invalid parameters");
					return ShowUsage(console, isError: true);
				}
				
				// Check parameters
				if (command.TryGetStringParameter(1, out string achievementId) == false)
				{
					console.Error("Invalid achievementID");
					return ShowUsage(console, isError: true);
				}

				Achievement achievement = achievementsManager.GetAchievement(achievementId);
				if (achievement == null)
				{
					console.Error($"Unknown achievementID: '{achievementId}'");
					return ShowUsage(console, isError: true);
				}

				bool success = achievementsManager.SetCompleted(achievement, true, notify: true);
				console.Print(success ? formatter.Success($"Completed '{achievement.Id}'") : formatter.Error($"Error completing '{achievement.Id}'"));
				
				return true;
			}

			private static bool		ExecuteReset		(Scaffold.Console.IConsoleManager console, Scaffold.Console.Command command, AchievementsManager achievementsManager)
			{
				Scaffold.Console.IConsoleFormatter formatter = console.Formatter;

				if (command.NumParameters != 2)
				{
					console.Error("Invalid parameters");
					return ShowUsage(console, isError: true);
				}
				
				// Check parameters
				if (command.TryGetStringParameter(1, out string achievementId) == false)
				{
					console.Error("Invalid achievementID");
					return ShowUsage(console, isError: true);
				}

				// Check for global reset
				if (achievementId == "all")
				{
					achievementsManager.ResetAll(notify: true);
					console.Print(formatter.Success("Reset all achievements"));
					return true;
				}

				// Check for individual achievements
				Achievement achievement = achievementsManager.GetAchievement(achievementId);
				if (achievement == null)
				{
					console.Error($"Unknown achievementID: '{achievementId}'");
					return ShowUsage(console, isError: true);
				}
				
				// Reset the individual achievement
				bool success = achievementsManager.SetCompleted(achievement, false, notify: true);
				console.Print(success ? formatter.Success($"Reset '{achievement.Id}'") : formatter.Error($"Error resetting '{achievement.Id}'"));
				
				return true;
			}

			private static bool		ExecuteBackEnd		(Scaffold.Console.IConsoleManager console, Scaffold.Console.Command command, AchievementsManager achievementsManager)
			{
				Scaffold.Console.IConsoleFormatter formatter = console.Formatter;

				if (command.NumParameters != 1)
				{
					console.Error("Invalid parameters");
					return ShowUsage(console, isError: true);
				}

				// Check for a back-end
				IPlatformManager backEnd = Services.Get<IPlatformManager>(false);
				if (backEnd == null)
				{
					console.Print(formatter.Error("No back end"));
				}
				else
				{
					console.Print($"Name: {backEnd.GetName()}");
					console.Print($"Type: {backEnd.GetType().FullName}");
					console.Print($"Scene: {GameObjectHelper.GetScenePath((backEnd as Component)?.gameObject)}");
				}

				return true;
			}
		}
	}
}
