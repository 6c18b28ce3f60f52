using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A column of an Excel import that the import dialog reads itself (the room count, the levels,
    /// the function number or article number that finds the item to update): it is mapped to a
    /// column and included like the other attributes, but writes nothing into the item.
    /// (cName, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class CustomImportAttribute : ImportAttribute
    {
        public CustomImportAttribute(string cName, Project oProject) : base(cName, oProject)
        {
        }

        public override string AttributeStringId
        {
            get { return "custom_" + cName; }
        }

        protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
        {
            return true;
        }
    }
}
