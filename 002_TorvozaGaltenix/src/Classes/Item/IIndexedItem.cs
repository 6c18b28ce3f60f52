/*
 * Declares an item with a read-only Id and Number, an editable Name and a write-only Level.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public interface IIndexedItem
    {
        int Id { get; }
        string Name { get; set; }
        string Number { get; }
        DbItem Level { set; }
    }
}
