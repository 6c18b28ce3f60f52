/*
 * Loads articles through a DbItemBuilder and narrows any caller filter to the responsibility
 * groups given at construction. With no groups, the caller's filter is passed through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Loads articles from the database, limited to the given responsibility groups
    /// </summary>
    public class DbArticlesProvider
    {
        private readonly IEnumerable<string> articleResps;

        public DbArticlesProvider(IEnumerable<string> responsibilityGroups)
        {
            // A null argument becomes an empty list, which turns the responsibility restriction
            // off. A sequence that is not already a list is materialized once with ToList.
            articleResps = responsibilityGroups == null ? new List<string>() : responsibilityGroups as IList<string> ?? responsibilityGroups.ToList();
        }

        /// <summary>
        /// The method to retrieve a set of items from galteNix
        /// </summary>
        public IEnumerable<Article> GetItemsFromDb(
            IEnumerable<DbAttributeDefinition> attributesToLoad,
            DbItemBuilder<Article> dbItemBuilder,
            DbFilter currentDbFilter = null)
        {
            // With groups present, an In-filter on the "responsibility" attribute is And-combined
            // with the caller's filter, which defaults to null. Without groups, the caller's
            // filter is used as is.
            var filterWithResps = 
                articleResps.Any() ? 
                    DbFilter.And(currentDbFilter, 
                        DbFilter.In(dbItemBuilder.GetAttributeDefinition("responsibility"), articleResps)) :
                    currentDbFilter;

            return dbItemBuilder
                .GetItems(
                    attributesToLoad as IList<DbAttributeDefinition> ?? attributesToLoad.ToList(),
                    filterWithResps);
        }
    }
}
