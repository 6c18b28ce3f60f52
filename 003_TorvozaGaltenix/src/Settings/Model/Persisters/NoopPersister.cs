/*
 * Persister that writes nothing and always reports success.
 */
namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class NoopPersister : IPersister
    {
        public bool Persist(SettingsRow row)
        {
            return true;
        }
    }
}
