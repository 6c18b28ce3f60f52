/*
 * Declares an item identified by Id that points to its parent through ParentId.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public interface ILevelItem
    {
        int Id { get; }
        int ParentId { get; }
    }
}
