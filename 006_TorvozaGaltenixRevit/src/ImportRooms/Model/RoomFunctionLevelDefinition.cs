/*
 * Immutable number and name of one room function level. The name prefixes generated virtual level
 * names.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class RoomFunctionLevelDefinition
  {
    public RoomFunctionLevelDefinition(int no, string name)
    {
      Number = no;
      Name = name;
    }

    public int Number { get; private set; }
    public string Name { get; private set; }
  }
}
