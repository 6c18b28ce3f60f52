/*
 * Holds one field value for a Tdb system, built from a query row with the project's
 * TidaWindowCache or from a FieldCache. When _CheckItem accepts the item as TDBSYSTEM,
 * InitializeSettings keys the value by system_id set to the item's ID and stores it in
 * tdb_data_system; for any other item it sets nothing.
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
    public class TdbSystemFieldData : DynamicFieldData
    {
        public TdbSystemFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.TidaWindowCache)
        {
            return;
        }

        public TdbSystemFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (this._CheckItem(oItem, new __Symbol("TDBSYSTEM")))
            {
                this.aIdParams = new __Array(new __Usual[] { "system_id" });
                this.aIdValues = new __Array(new __Usual[] { oItem.ID });
                this.cDataTable = "tdb_data_system";
            }
            return;
        }
    }
}
