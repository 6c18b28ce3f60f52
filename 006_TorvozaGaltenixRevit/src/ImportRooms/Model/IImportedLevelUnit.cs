/*
 * A named, numbered level unit linked to its parent, forming a hierarchy.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IImportedLevelUnit
    {
        string Name { get; }

        string Number { get; }

        IImportedLevelUnit ParentLevelUnit { get; }
    }
}
