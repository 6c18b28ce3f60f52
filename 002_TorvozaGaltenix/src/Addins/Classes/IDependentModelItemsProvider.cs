/*
 * Yields the external items that belong to a given container, with a contravariant container type
 * and a covariant item type.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IDependentModelItemsProvider<out TExternalItem, in TExternalItemContainer>
    {
        IEnumerable<TExternalItem> GetModelItems(TExternalItemContainer container);
    }
}
