/*
 * Reads, as a custom attribute in the "Design Option" group, whether an element sits in the
 * primary option of its design option set. Elements outside any design option give false. The
 * input is cast to a Revit Element, and writing always throws NotSupportedException.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DesignOptionIsPrimaryAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name_primary";
        public const string LABEL = "Is Primary";

        public DesignOptionIsPrimaryAttribute() : base(ID, LABEL, "Design Option", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element) fromObject;
            return element.DesignOption != null && element.DesignOption.IsPrimary;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotSupportedException();
        }
    }
}
