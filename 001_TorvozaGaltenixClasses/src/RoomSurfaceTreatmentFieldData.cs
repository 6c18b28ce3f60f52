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
    
    /// <summary>
    /// Room surface-treatment values. A room whose treatment type is a stored copy holds derived
    /// values.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomSurfaceTreatmentFieldData : DynamicDerivedFieldDataCommon
    {
        public RoomSurfaceTreatmentFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : 
                base(oQuery, oProject, oItem, oProject.RoomSurfaceTreatmentWindowCache)
        {
            return;
        }

        public RoomSurfaceTreatmentFieldData(FieldCache oFC, Project oProject, DBItem oItem) : 
                base(oFC, oProject, oItem)
        {
            return;
        }

        /// <summary>
        /// Picks the write for this value's state. A new value is inserted unless it is also
        /// marked deleted, which gets the delete (no row to remove) as the base class gives it.
        /// Values marked deleted get a delete, and all other values get an update.
        /// </summary>
        public override QueryInfo GetSaveQueryInfo()
        {
            QueryInfo aSaveInfo = null;
            if (this.lNew && !this.lDeleted)
            {
                aSaveInfo = this.GetSaveInsert();
            }
            else if (this.lDeleted)
            {
                aSaveInfo = this.GetSaveDelete();
            }
            else
            {
                // The base update is called directly, so any override of GetSaveUpdate in this
                // class is skipped.
                aSaveInfo = base.GetSaveUpdate();
            }
            return aSaveInfo;
        }

        public override void InitializeSettings(DBItem oItem)
        {
            if (this._CheckItem(oItem, new __Symbol("ROOM")))
            {
                Room oRoom = ((Room)(oItem));
                this.cDataTable = "room_surface_treatment_data_room";
                this.aIdParams = new __Array(new __Usual[] { "room" });
                this.aIdValues = new __Array(new __Usual[] { oRoom.ID });
                // Values are derived only when the room keeps a stored copy of its surface
                // treatment.
                this.lIsDerived = (oRoom.RoomSurfaceTreatmentType == e_RoomSurfaceTreatment.StoredRoomSurfaceTreatmentCopy);
            }
            return;
        }
    }
}
