/*
 * Declares an item with an editable flag, attribute reads by definition, and a bool-returning
 * Save.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public interface IDbItem
    {
        bool IsEditable { get; }
        DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition);
        bool Save();
    }
}
