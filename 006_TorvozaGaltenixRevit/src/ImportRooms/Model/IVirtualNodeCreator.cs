/*
 * Factory that builds a level tree node from a level number, a name and a parent node.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IVirtualNodeCreator<TRoomLevelNode>
        where TRoomLevelNode : class, IRoomLevelGraphNode<TRoomLevelNode>
    {
        TRoomLevelNode Create(string levelNumber, string levelName, TRoomLevelNode parentLevel);
    }
}
