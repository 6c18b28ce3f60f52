using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Builder of one item type: attribute definitions, new items and loading by filter.
    /// Subclasses supply the query in DoGetItems.
    /// </summary>
    public abstract class DbItemBuilder<TDbItem> : DbItemBuilderBase where TDbItem : DbItem, new()
    {
        protected DbItemBuilder(IProject project) : base(project)
        {
        }

        protected abstract void DoGetItems(IList<TDbItem> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter);

        protected virtual void AfterNewCreated(TDbItem newItem)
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
            return items;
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
