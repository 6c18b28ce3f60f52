/*
 * Holds one level of imported rooms together with its number, its name and an optional parent
 * unit, forming a chain toward the top level. Constructing a child empties the parent's room list,
 * so a unit that has a child no longer holds rooms directly.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class GroupOfRoomsByLevel : IImportedRoomsContainer, IImportedLevelUnit
  {
    private readonly IList<IImportedItem> importedRooms;

    public GroupOfRoomsByLevel(string levelNumber, string levelName, IEnumerable<IImportedItem> importedRooms, GroupOfRoomsByLevel parentLevelUnit = null)
    {
      // A List argument is kept by reference rather than copied, so the caller and this unit share
      // it. Any other sequence is materialized into a new list.
      this.importedRooms = importedRooms as List<IImportedItem> ?? importedRooms.ToList();

      if(parentLevelUnit != null)
      {
        parentLevelUnit.importedRooms.Clear();
      }

      this.ParentLevelUnit = parentLevelUnit;
      this.Number = levelNumber;
      this.Name = levelName;
    }

    public IImportedLevelUnit ParentLevelUnit { get; private set; }
    public IEnumerable<IImportedItem> ImportedRooms { get { return importedRooms; } }
    public string Name { get; private set; }
    public string Number { get; private set; }

    public override string ToString()
    {
      return (ParentLevelUnit != null ? $"{ParentLevelUnit} -> " : string.Empty) +
        $"(Number=\"{Number}\", Name=\"{Name}\")" +
        (ImportedRooms.Any() ? $" Rooms:\n{ImportedRooms}" : string.Empty);
    }
  }
}
