/*
 * Declares a typed source of DbItem objects that also inherits the attribute-definition lookups,
 * whose List results match the attributesToLoad arguments used to choose which attributes a load
 * fills. Items come singly by key, all at once, keyed by one attribute, or narrowed by a filter.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public interface IDbItemProvider<TDbItem> : IDbAttributeManager where TDbItem : DbItem
    {
        /// <summary>
        /// keyValue is an object, so the key's type is left to each implementation.
        /// </summary>
        TDbItem GetItem(object keyValue, List<DbAttributeDefinition> attributesToLoad);
        TDbItem GetItem(object keyValue);
        IList<TDbItem> GetAllItems();
        DbItemCollection<TDbItem> GetAllKeyedItems(DbAttributeDefinition keyAttribute);
        IList<TDbItem> GetItemsDefaultAttributes(List<DbFilterAttribute> filter);
        IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter);
        IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad, IList<DbFilterAttribute> filter);
        IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter);
        IList<TDbItem> GetItems(ICollection<DbAttributeDefinition> attributesToLoad);
    }
}
