/*
 * Extends Revit elements to return their UniqueId converted to an IFC GUID string.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit
{
    public static class IfcGuid
    {
        public static string ToIfcGuid(this Element element)
        {
            return Torvoza.Galtenix.IfcGuid.RevitElementUniqueIdToIfcGuid(element.UniqueId);
        }
    }
}
