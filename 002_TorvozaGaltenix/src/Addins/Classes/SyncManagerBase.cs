using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Base class for sync managers. Provides tools to facilitate the data import/export procedure.
    /// </summary>
    /// <typeparam name="TExternalElement">The external item type on the "right" side.</typeparam>
    /// <typeparam name="TDbItem">The corresponding Galtenix item on the "left" side</typeparam>
    public abstract partial class SyncManagerBase<TExternalElement, TDbItem> : SyncDataManagerBase
        where TExternalElement : class, IExternalItem
        where TDbItem : IDbItem
    {
        /// <summary>
        /// The constructor of the class.
        /// </summary>
        /// <param name="config">The default configuration object.</param>
        protected SyncManagerBase(AttributeConfiguration config)
            : base(config)
        {
        }

        /// <summary>
        /// Gets the DB item matching the given external item, or NULL if none or several are found.
        /// The configured key attribute is used as the filter.
        /// </summary>
        /// <typeparam name="TItem">The Galtenix item type.</typeparam>
        /// <param name="externalItem">The external item (the right column, read-only).</param>
        /// <param name="builder">The preferred builder for the DB items.</param>
        /// <returns>The DB item that corresponds to a given external item.</returns>
        public TItem GetLinkedItem<TItem>(TExternalElement externalItem, DbItemBuilder<TItem> builder)
            where TItem : DbItem, new()
        {
            // Every early exit returns null, so a missing configuration, an unusable key, or no
            // single match all look the same to callers.
            if (this.Configuration == null)
                return null;
            if (this.Configuration.KeyAttributeDefinition == null || this.Configuration.KeyAttributeDefinition.ExternalAttributeDefinition == null)
                return null;

            DbFilterAttribute filterItem = new DbFilterAttribute(this.Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition) { Operator = "=" };
            // Per the abstract contract below, this can be null when the external item has no
            // reference.
            Object keyValueRef = this.GetElementKeyValue(externalItem, this.Configuration.KeyAttributeDefinition.ExternalAttributeDefinition);
            // A key value the filter cannot take (wrong type, for example) ends the lookup here
            // instead of querying with it.
            if (!filterItem.CanAssignValue(keyValueRef))
                return null;
            filterItem.Value = keyValueRef;

            // AddRangeUnique mutates this list. Whether it is a copy or the configuration's own
            // list depends on AllGaltenixAttributes.
            var attributesForSync = this.Configuration.AllGaltenixAttributes;
            attributesForSync.AddRangeUnique(builder.GetDefaultAttributeDefinitions());
            IList<TItem> allForFilter = builder.GetItems(attributesForSync, new List<DbFilterAttribute>() { filterItem });

            // Zero matches and several matches both give null. An ambiguous key is never resolved
            // to one record.
            if (allForFilter.Count != 1)
                return null;

            return allForFilter.First();
        }

        /// <summary>
        /// Returns NUll if the systemManager has no reference to the external item or returns the corresponding reference value.
        /// </summary>
        public abstract Object GetElementKeyValue(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition);
        public abstract String GetElementKeyValueAsString(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition);
    }
}
