/*
 * Describes an attribute whose value lives in another relation joined into the owner's query.
 * Subclasses set the select expression and alias, supply the value item type and key definitions,
 * and give the from part and join parameters for the join. CreateAttribute returns a
 * DbExternalAttribute.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Attribute;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class DbExternalAttributeDefinition : DbAttributeDefinition, IDbExternalFromAttributeDefinition
    {
        private string selectAttrib;
        private string selectAs;

        public abstract List<DbAttributeDefinition> GetKeyAttributeDefinitions();

        public DbValueAttributeDefinition ValueAttributeDefinition { get; protected set; }

        public override string SelectAttrib
        {
            get
            {
                return this.selectAttrib;
            }
        }

        public override string SelectAs
        {
            get
            {
                return this.selectAs;
            }
        }

        public string FromPart { get; set; }

        public Dictionary<string, object> JoinParameters { get; set; }

        public override DbAttribute CreateAttribute(DbItem forItem)
        {
            return new DbExternalAttribute(this, forItem);
        }

        protected abstract DbItem CreateValueItem();

        internal DbItem CreateExternalValueItem()
        {
            DbItem item = this.CreateValueItem();
            // Adds the value attribute that DbExternalAttribute forwards its reads and writes to.
            this.ValueAttributeDefinition.CreateAttribute(item);
            return item;
        }

        protected void SetSelectAs(string selectAs)
        {
            this.selectAs = selectAs;
        }

        protected void SetSelectAttrib(string selectAttrib)
        {
            this.selectAttrib = selectAttrib;
        }
    }
}
