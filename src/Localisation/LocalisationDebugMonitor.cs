/*
 * Builds the one-line label for the localisation debug monitor. It shows an error when no
 * localisation manager is registered; otherwise it shows the current language id, or an error
 * "None" when that id is blank.
 */
using Scaffold.DebugMonitors;

namespace Scaffold.Localisation
{


/// <summary>
/// Debug monitor for localisation.
/// </summary>
[UnityEngine.AddComponentMenu("Scaffold/Debug Monitors/Localisation Debug Monitor")]
sealed class LocalisationDebugMonitor : BaseDebugMonitor
{
	public override string Id => "localisation";
	public override string Title => "Localisation";

	protected override string GetLabel(Config config)
	{
		var localisation = Services.Get<ILocalisationManager>(false);
		if (localisation == null)
		{
			return config.Error("No localisation manager");
		}

		var language = string.IsNullOrWhiteSpace(localisation.LanguageId) ? config.Error("None") : config.Success(localisation.LanguageId);
		return $"Language: {language}";
	}
}
}
