/*
 * Holds one RFP field value for a standard room, built from a query row with the project's
 * RFPWindowCache or from a FieldCache. InitializeSettings keys the value by room and the item's ID
 * in rfp_data_std_room. Load runs the base load, then marks rows whose source table is
 * rfp_data_zone as yellow and read-only, with a tooltip naming the zone.
 */
namespace Torvoza.Galtenix.Classes
{
    using System;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;

    using Vulcan;

    using Library; // Functions
    
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class StdRFPFieldData : DynamicFieldData
    {
        public StdRFPFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.RFPWindowCache)
        {
            return;
        }

        public StdRFPFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (this._CheckItem(oItem, new __Symbol("STANDARDROOM")))
            {
                this.cDataTable = "rfp_data_std_room";
                this.aIdParams = new __Array(new __Usual[] { "room" });
                this.aIdValues = new __Array(new __Usual[] { oItem.ID });
            }
            return;
        }

        public override bool Load(SQLQuery oQuery)
        {
            string cTableName = "";
            // A failed base load returns false at once, before the tablename column is read.
            if (!base.Load(oQuery))
            {
                return false;
            }
            cTableName = ((string)(oQuery.FieldGetByName("tablename")));
            if (cTableName == "rfp_data_zone")
            {
                this.nMarkType = MarkType.YELLOW;
                this.lReadOnly = true;
                // For zone type Office and zone 2, the tooltip reads "Office: 2".
                this.cToolTipText = String.Concat(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("zone_type")), ": ", global::Library.Functions.FromDBToString(oQuery.FieldGetByName("zone")));
            }
            return true;
        }
    }
}
