/*
 * Pairs a level graph node with the rooms to be imported into it.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using System.Collections.Generic;

    public interface ILevelToBeImported
    {
        RoomLevelGraphNode LevelDefinition { get; }
        IEnumerable<ImportRoom> RoomsToBeImported { get; }
    }
}
