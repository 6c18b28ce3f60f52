/*
 * Which parts of a level attribute are imported: number, name or both.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public enum RoomLevelAttributeImportOptions
    {
        NumberOnly,
        NameOnly,
        NumberAndName
    };
}
