/*
 * Holds one room surface treatment field value for a standard room, built from a query row with
 * the project's RoomSurfaceTreatmentWindowCache or from a FieldCache. When _CheckItem accepts the
 * item as STANDARDROOM, InitializeSettings keys the value by room and the item's ID in
 * room_surface_treatment_data_std_room.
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
    public class StdRoomSurfaceTreatmentFieldData : DynamicFieldDataNoDeleteOnEmpty
    {
        public StdRoomSurfaceTreatmentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.RoomSurfaceTreatmentWindowCache)
        {
            return;
        }

        public StdRoomSurfaceTreatmentFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // The item is not cast to a more specific type here, because only its ID is needed.
            if (this._CheckItem(oItem, new __Symbol("STANDARDROOM")))
            {
                this.cDataTable = "room_surface_treatment_data_std_room";
                this.aIdParams = new __Array(new __Usual[] { "room" });
                this.aIdValues = new __Array(new __Usual[] { oItem.ID });
            }
            return;
        }
    }
}
