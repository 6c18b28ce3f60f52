/*
 * A filter condition that pairs an attribute definition with a comparison operator and a value,
 * and is always included in loads. The value-only constructor picks "=" for a value and "IS" for
 * null, because "=" never matches NULL in SQL.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item
{
    public sealed class DbFilterAttribute : Attribute<DbAttributeDefinition>
    {
        public DbFilterAttribute(DbAttributeDefinition definition)
            : base(definition)
        {
            InLoad = true;
            Operator = "=";
        }

        public DbFilterAttribute(DbAttributeDefinition definition, String compareOperator, Object value)
            : this(definition)
        {
            Value = value;
            Operator = compareOperator;
            
        }

        public DbFilterAttribute(DbAttributeDefinition definition, Object value)
            : this(definition, value != null ? "=" : "IS", value)
        {
        }

        public string Operator { get; set; }
    }
}
