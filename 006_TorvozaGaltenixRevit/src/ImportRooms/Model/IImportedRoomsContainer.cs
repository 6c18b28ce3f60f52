/*
 * A level unit that also carries the rooms imported into it.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using System.Collections.Generic;

    public interface IImportedRoomsContainer : IImportedLevelUnit
    {
        IEnumerable<IImportedItem> ImportedRooms { get; }
    }
}
