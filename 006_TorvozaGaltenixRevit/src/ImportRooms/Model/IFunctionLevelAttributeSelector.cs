/*
 * The container describes which attribute keys a level and whether its number, name or both are
 * imported, plus the separator between them. The selector adds an enabled flag, a write-only
 * on-top flag and a way to switch to another attribute.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using Torvoza.Galtenix.Addins.Classes;

    public interface IFunctionLevelAttributeContainer
    {
        IExternalAttributeDefinition KeyAttribute { get; }

        RoomLevelAttributeImportOptions SeparateNumberAndNameMode { get; }

        string NumberAndNameSeparator { get; }
    }

    public interface IFunctionLevelAttributeSelector : IFunctionLevelAttributeContainer
    {
        bool IsOnTop { set; }

        bool IsEnabled { get; set; }

        void SelectAnotherAttribute(IExternalAttributeDefinition attribute);
    }
}
