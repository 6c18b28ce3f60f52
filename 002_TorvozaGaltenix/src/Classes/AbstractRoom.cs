/*
 * Base class for room items that are stored spatially; each subclass supplies its programmed area.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class AbstractRoom : SpatialDbItem
    {
        public abstract decimal ProgramArea { get; }
    }
}
