using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Builder of one item type: attribute definitions, new items and loading by filter.
    /// Subclasses supply the query in DoGetItems.
    /// </summary>
    public abstract class DbItemBuilder<TDbItem> : DbItemBuilderBase, IDbItemProvider<TDbItem> where TDbItem : DbItem, new()
    {
        protected DbItemBuilder(IProject project) : base(project)
        {
        }

        protected abstract void DoGetItems(IList<TDbItem> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter);

        protected virtual void AfterNewCreated(TDbItem newItem)
        {
        }

        /// <summary>Called for each item GetItems has loaded.</summary>
        protected virtual void AfterLoad(TDbItem loadedItem)
        {
        }

        /// <summary>New item with every attribute; AfterNewCreated sets the defaults.</summary>
        public TDbItem CreateNewItem()
        {
            TDbItem item = CreateNewSubclassItem<TDbItem>();
            AfterNewCreated(item);
            return item;
        }

        /// <summary>Loads the given attributes (the default ones when null) of the items matching the filter.</summary>
        public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            var items = new List<TDbItem>();
            DoGetItems(items, (attributesToLoad ?? GetDefaultAttributeDefinitions()).ToList(), filter);
            foreach (TDbItem item in items)
            {
                AfterLoad(item);
            }
            return items;
        }

        /// <summary>Items matching all the attribute conditions.</summary>
        public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad, List<DbFilterAttribute> filter)
        {
            DbFilter combined = null;
            foreach (DbFilterAttribute condition in filter)
            {
                combined = DbFilter.And(combined, new DbFilter(condition));
            }
            return GetItems(attributesToLoad, combined);
        }

        /// <summary>Every item (default attributes).</summary>
        public IList<TDbItem> GetAllItems()
        {
            return GetItems(null, (DbFilter)null);
        }

        /// <summary>
        /// A new item with the values of the given one (all but the serial id and the unmodifiable
        /// values this builder gives a new item, e.g. its owner), to be saved as a new row.
        /// </summary>
        public TDbItem CopyItem(TDbItem source)
        {
            TDbItem copy = CreateNewItem();
            foreach (DbAttribute attribute in source.Attributes)
            {
                if (!(attribute.Definition is DbSerialAttributeDefinition) && !attribute.Definition.IsReadOnly && copy.HasAttribute(attribute.Definition.StringId))
                {
                    copy.LoadValue(attribute.Definition.StringId, attribute.Value);
                }
            }
            return copy;
        }

        public IList<TDbItem> GetItems(DbFilter filter)
        {
            return GetItems(null, filter);
        }

        /// <summary>Items where the attribute compares to the value with the operator.</summary>
        public IList<TDbItem> GetItemsByCondition(string attributeId, string compareOperator, object value, IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            return GetItems(attributesToLoad, new DbFilter(new DbFilterAttribute(GetAttributeDefinition(attributeId), compareOperator, value)));
        }

        /// <summary>Items where the attribute compares to the value, with the default attributes.</summary>
        public IList<TDbItem> GetItemsDefaultAttributesByCondition(string attributeId, string compareOperator, object value)
        {
            return GetItemsByCondition(attributeId, compareOperator, value, null);
        }

        /// <summary>The item with the serial id (default attributes), or null.</summary>
        public TDbItem GetItem(int id)
        {
            return GetItem(id, null);
        }

        public TDbItem GetItem(int id, IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            DbAttributeDefinition serial = GetAllAttributeDefinitions().First(a => a is DbSerialAttributeDefinition);
            return GetItemsByCondition(serial.StringId, "=", id, attributesToLoad).FirstOrDefault();
        }

        /// <summary>The given attributes of every item.</summary>
        public IList<TDbItem> GetItems(IEnumerable<DbAttributeDefinition> attributesToLoad)
        {
            return GetItems(attributesToLoad, (DbFilter)null);
        }

        /// <summary>The item whose key (the serial id, else the key attribute) has the value, or null.</summary>
        TDbItem IDbItemProvider<TDbItem>.GetItem(object keyValue, List<DbAttributeDefinition> attributesToLoad)
        {
            DbAttributeDefinition key = GetAllAttributeDefinitions().FirstOrDefault(a => a is DbSerialAttributeDefinition)
                ?? GetAllAttributeDefinitions().First(a => a is DbAttributeKeyDefinition);
            return GetItemsByCondition(key.StringId, "=", keyValue, attributesToLoad).FirstOrDefault();
        }

        TDbItem IDbItemProvider<TDbItem>.GetItem(object keyValue)
        {
            return ((IDbItemProvider<TDbItem>)this).GetItem(keyValue, null);
        }

        /// <summary>Every item, keyed by the value of the attribute.</summary>
        public DbItemCollection<TDbItem> GetAllKeyedItems(DbAttributeDefinition keyAttribute)
        {
            return new DbItemCollection<TDbItem>(keyAttribute, GetAllItems());
        }

        public IList<TDbItem> GetItemsDefaultAttributes(List<DbFilterAttribute> filter)
        {
            return GetItems(null, filter);
        }

        public IList<TDbItem> GetItemsDefaultAttributes(DbFilter filter)
        {
            return GetItems(null, filter);
        }

        IList<TDbItem> IDbItemProvider<TDbItem>.GetItems(ICollection<DbAttributeDefinition> attributesToLoad, IList<DbFilterAttribute> filter)
        {
            return GetItems(attributesToLoad, filter.ToList());
        }

        IList<TDbItem> IDbItemProvider<TDbItem>.GetItems(ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            return GetItems((IEnumerable<DbAttributeDefinition>)attributesToLoad, filter);
        }

        IList<TDbItem> IDbItemProvider<TDbItem>.GetItems(ICollection<DbAttributeDefinition> attributesToLoad)
        {
            return GetItems((IEnumerable<DbAttributeDefinition>)attributesToLoad);
        }

        /// <summary>Attributes a user can search by: those read from a column or select.</summary>
        public List<DbAttributeDefinition> GetSearchAttributeDefinitions()
        {
            return GetAllAttributeDefinitions().Where(a => !string.IsNullOrEmpty(a.Label)).ToList();
        }

        /// <summary>Attributes of one group, by the group's label.</summary>
        public List<DbAttributeDefinition> GetAttributeDefinitions(string groupLabel)
        {
            return GetAllAttributeDefinitions().Where(a => a.GroupLabel == groupLabel).ToList();
        }
    }

    /// <summary>
    /// Builder for items that are rows of one table, ordered by one attribute.
    /// </summary>
    public abstract class DbItemBuilderSimple<TDbItem> : DbItemBuilder<TDbItem> where TDbItem : DbItem, new()
    {
        private readonly string tableName;
        private readonly string orderByAttributeId;

        protected DbItemBuilderSimple(IProject project, string tableName, string orderByAttributeId) : base(project)
        {
            this.tableName = tableName;
            this.orderByAttributeId = orderByAttributeId;
        }

        protected override void DoGetItems(IList<TDbItem> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            GetItemsHelper(listToPopulate, attributesToLoad, " FROM " + tableName, string.Empty, filter, GetAttributeDefinition(orderByAttributeId), null);
        }
    }
}
