/*
 * A room level with an optional id, number, full number, name and a virtual-node flag.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IVirtualRoomLevel
    {
        int? Id { get; }

        string No { get; }

        string Name { get; }

        string FullNo { get; }

        bool IsVirtualNode { get; }
    }
}
