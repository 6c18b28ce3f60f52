/*
 * External sync item that also exposes its underlying Revit element.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using Autodesk.Revit.DB;
    using Torvoza.Galtenix.Addins.Classes;

    public interface IRevitExternalItem : IExternalItem
    {
        Element RevitBaseElement { get; }
    }
}
