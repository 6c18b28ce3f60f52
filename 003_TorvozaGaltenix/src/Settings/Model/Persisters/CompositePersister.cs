using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    /// <summary>
    /// Runs its persisters in the given order and stops at the first that fails.
    /// </summary>
    public class CompositePersister : IPersister
    {
        private readonly IEnumerable<IPersister> persisters;

        public CompositePersister(params IPersister[] persisters)
        {
            this.persisters = persisters.ToList();
        }

        public bool Persist(SettingsRow row)
        {
            return persisters.All(x => x.Persist(row));
        }
    }
}
