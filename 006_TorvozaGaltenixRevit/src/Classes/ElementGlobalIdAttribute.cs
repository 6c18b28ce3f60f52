/*
 * Reads an element's Revit UniqueId string as a custom attribute keyed "UniqueId" in the
 * "Identity" group. The input is cast to Element, and writing always throws NotSupportedException.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class ElementGlobalIdAttribute : AbstractCustomAttributeDefinition
    {
        public ElementGlobalIdAttribute() : base("UniqueId", "Revit Unique Id", "Identity", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element) fromObject;
            return element.UniqueId;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotSupportedException();
        }
    }
}
