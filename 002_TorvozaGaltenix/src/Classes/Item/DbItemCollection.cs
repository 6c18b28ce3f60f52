using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Items keyed by the value of one of their attributes.
    /// </summary>
    public class DbItemCollection<TDbItem> : Dictionary<object, TDbItem> where TDbItem : DbItem
    {
        public DbItemCollection(DbAttributeDefinition keyAttribute, IEnumerable<TDbItem> items)
        {
            KeyAttribute = keyAttribute;
            foreach (TDbItem item in items)
            {
                this[item.GetAttribute(keyAttribute).Value] = item;
            }
        }

        public DbAttributeDefinition KeyAttribute { get; private set; }
    }
}
