/*
 * An imported room with its name, number and the level references it lists.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using System.Collections.Generic;

    public interface IImportedItem
    {
        string Name { get; }

        string Number { get; }

        IList<IRoomLevelImportInfo> LevelReferences { get; }
    }
}
