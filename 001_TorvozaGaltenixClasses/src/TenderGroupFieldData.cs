/*
 * Holds one field value for a tender group, built from a query row with the project's
 * TenderWindowCache or from a FieldCache. When _CheckItem accepts the item as TENDERGROUP,
 * InitializeSettings keys the value by tender_group_id set to the item's ID and stores it in
 * tender_group_data. For other items, this method sets nothing.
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
    public class TenderGroupFieldData : DynamicFieldData
    {
        public TenderGroupFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.TenderWindowCache)
        {
            return;
        }

        public TenderGroupFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (this._CheckItem(oItem, new __Symbol("TENDERGROUP")))
            {
                this.aIdParams = new __Array(new __Usual[] { "tender_group_id" });
                this.aIdValues = new __Array(new __Usual[] { oItem.ID });
                this.cDataTable = "tender_group_data";
            }
            return;
        }
    }
}
