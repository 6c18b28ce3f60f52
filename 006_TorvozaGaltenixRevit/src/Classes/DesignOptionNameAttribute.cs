/*
 * Reads the name of an element's design option as a custom attribute in the "Design Option" group,
 * and returns null for elements that belong to no design option. The input is cast to a Revit
 * Element, and writing always throws NotSupportedException.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DesignOptionNameAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name";
        public const string LABEL = "Name";

        public DesignOptionNameAttribute() : base(ID, LABEL, "Design Option", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element) fromObject;
            return element.DesignOption != null ? element.DesignOption.Name : null;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotSupportedException();
        }
    }
}
