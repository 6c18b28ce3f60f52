/*
 * Yields the model's external items, with a covariant item type.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IModelItemsProvider<out TExternalItem>
    {
        IEnumerable<TExternalItem> GetModelItems();
    }
}
