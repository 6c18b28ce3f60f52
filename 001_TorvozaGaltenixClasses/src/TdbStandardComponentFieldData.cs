/*
 * Holds one field value for a Tdb standard component, built from a query row with the project's
 * TidaWindowCache or from a FieldCache. When _CheckItem accepts the item as TDBSTANDARDCOMPONENT,
 * InitializeSettings keys the value by standard_component_id in tdb_data_standard_component.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;

    using Vulcan;

    using Library; // Functions
    
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class TdbStandardComponentFieldData : DynamicFieldData
    {
        public TdbStandardComponentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.TidaWindowCache)
        {
            return;
        }

        public TdbStandardComponentFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Unlike TdbComponentFieldData, no derived flag is set here and Revert keeps the base
            // behaviour; for other items this method sets nothing.
            if (this._CheckItem(oItem, new __Symbol("TDBSTANDARDCOMPONENT")))
            {
                this.aIdParams = new __Array(new __Usual[] { "standard_component_id" });
                this.aIdValues = new __Array(new __Usual[] { oItem.ID });
                this.cDataTable = "tdb_data_standard_component";
            }
            return;
        }
    }
}
