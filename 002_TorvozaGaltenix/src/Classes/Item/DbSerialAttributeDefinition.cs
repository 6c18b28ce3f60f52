/*
 * A read-only ID-typed column definition flagged as a returning attribute. The short constructor
 * uses no label and no relation alias.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public class DbSerialAttributeDefinition : DbValueAttributeDefinition
    {
        public DbSerialAttributeDefinition(string label, string relationAlias, string databaseAttributeName)
            : base(label, relationAlias, databaseAttributeName, true, false, new AttributeType(AttributeUnitType.ID))
        {
            IsReturningAttribute = true;
        }

        public DbSerialAttributeDefinition(string databaseAttributeName) : this(string.Empty, string.Empty, databaseAttributeName)
        {
        }
    }
}
