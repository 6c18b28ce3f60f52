/*
 * Name and number identifying a level that an imported room references.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public interface IRoomLevelImportInfo
    {
        string Name { get; }
        string Number { get; }
    }
}
