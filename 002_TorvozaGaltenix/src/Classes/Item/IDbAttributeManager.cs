/*
 * Declares lookups for attribute definitions: all of them, the default set, or one chosen by its
 * name_id string.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public interface IDbAttributeManager
    {
        List<DbAttributeDefinition> GetAllAttributeDefinitions();
        List<DbAttributeDefinition> GetDefaultAttributeDefinitions();
        DbAttributeDefinition GetAttributeDefinition(string name_id);
    }
}
