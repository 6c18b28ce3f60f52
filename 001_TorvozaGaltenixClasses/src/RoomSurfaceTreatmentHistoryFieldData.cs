/*
 * Holds one room surface treatment field value for a room, built from a query row with the
 * project's RoomSurfaceTreatmentWindowCache or from a FieldCache. InitializeSettings keys the
 * value by the room parameter and the room's ID. It marks the value derived when the room's
 * RoomSurfaceTreatmentType is StoredRoomSurfaceTreatmentCopy.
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
    public class RoomSurfaceTreatmentHistoryFieldData : DynamicDerivedFieldData
    {
        public RoomSurfaceTreatmentHistoryFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.RoomSurfaceTreatmentWindowCache)
        {
            return;
        }

        public RoomSurfaceTreatmentHistoryFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // Settings are applied only when _CheckItem returns true for ROOM; otherwise this
            // method sets nothing.
            if (this._CheckItem(oItem, new __Symbol("ROOM")))
            {
                Room oRoom = ((Room)(oItem));
                this.cDataTable = "error_table";
                this.aIdParams = new __Array(new __Usual[] { "room" });
                this.aIdValues = new __Array(new __Usual[] { oRoom.ID });
                this.lIsDerived = (oRoom.RoomSurfaceTreatmentType == e_RoomSurfaceTreatment.StoredRoomSurfaceTreatmentCopy);
            }
            return;
        }

        /// <summary>
        /// Revert here does nothing and does not call the base Revert.
        /// </summary>
        public override void Revert()
        {
            return;
        }
    }
}
