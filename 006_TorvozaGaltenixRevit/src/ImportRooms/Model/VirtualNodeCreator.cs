/*
 * Creates virtual room level nodes. Passing a parent attaches the new node to that parent's nested
 * levels through the node constructor.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class VirtualNodeCreator : IVirtualNodeCreator<RoomLevelGraphNode>
  {
    public RoomLevelGraphNode Create(string levelNumber, string levelName, RoomLevelGraphNode parentLevel)
    {
      return new RoomLevelGraphNode(levelName, levelNumber, parentLevel);
    }
  }
}
