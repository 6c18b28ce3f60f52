/*
 * Reads an element's IFC GlobalId, computed by IfcGuid.ToIfcGuid, as a custom attribute keyed
 * "IfcGuid" in the "Identity" group. The input is cast to Element, and writing always throws
 * NotSupportedException.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class ElementIfcGuidAttribute : AbstractCustomAttributeDefinition
    {
        public ElementIfcGuidAttribute() : base("IfcGuid", "IFC Global Id", "Identity", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element) fromObject;
            return IfcGuid.ToIfcGuid(element);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotSupportedException();
        }
    }
}
