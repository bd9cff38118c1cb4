/*
 * Declares a provider that exposes one LocalisationDatabase through a read-only property.
 */
namespace Scaffold.Localisation {
    public interface ILocalisationDatabaseManager {
        LocalisationDatabase Database { get; }
    }
}
