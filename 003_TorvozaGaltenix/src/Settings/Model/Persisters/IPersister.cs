/*
 * Contract for storing one settings row and returning a bool result.
 */
namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public interface IPersister
    {
        bool Persist(SettingsRow row);
    }
}
