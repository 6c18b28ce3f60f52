/*
 * A DbItem whose relation name is supplied at construction, so one class serves any dynamic data
 * table; it always reports itself editable.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class DynDataDbItem : DbItem
    {
        private readonly string relationName;

        public DynDataDbItem(string relationName)
        {
            this.relationName = relationName;
        }

        public override bool IsEditable
        {
            get { return true; } //always
        }
        protected override string DbRelationName
        {
            get { return relationName; }
        }
    }
}
