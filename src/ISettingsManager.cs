/*
 * Declares a settings store with separate Load and Save steps.
 */
namespace Scaffold {
    public interface ISettingsManager {
        void Load();
        void Save();
    }
}
