/*
 * Exposes the Revit document that a command works on.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using Autodesk.Revit.DB;

    public interface IRevitCommandData
    {
        Document Document { get; }
    }
}
