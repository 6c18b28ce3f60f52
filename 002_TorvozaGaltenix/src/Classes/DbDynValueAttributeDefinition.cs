/*
 * Value definition for a dynamic field column with no relation alias, and with empty values never
 * replaced by null, so SqlParameter sends an empty string, 0 or false instead.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class DbDynValueAttributeDefinition : DbValueAttributeDefinition
    {
        public DbDynValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, AttributeType attributeType)
            : base(label, string.Empty, databaseAttributeName, isReadOnly, false, attributeType)
        {
        }
    }
}
