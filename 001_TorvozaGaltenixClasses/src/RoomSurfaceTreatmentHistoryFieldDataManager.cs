/*
 * Loads and creates RoomSurfaceTreatmentHistoryFieldData values for one room as of a date string
 * given to the constructor. Get passes the item's ID and that date to the two-argument
 * get_room_surface_treatment and joins each row to room_surface_treatment_field for its type and
 * read-only flag. The Create overloads build values for the manager's project and item and
 * register them through _Append.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Runtime.InteropServices;

    using VulcanRT;

    using VulcanVOSystemClasses;

    using VulcanVOGUIClasses;

    using VulcanRTFuncs;
    using Vulcan;

    using Library; // Functions

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomSurfaceTreatmentHistoryFieldDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new RoomSurfaceTreatmentHistoryFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new RoomSurfaceTreatmentHistoryFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // Parameter order matches the placeholders: the item ID comes first, then the stored
            // date.
            oData = this._Get(cFlagNo, "SELECT t.*, f.type, f.read_only FROM get_room_surface_treatment(?,?) t JOIN room_surface_treatment_field f USING (flag_no, group_no, group_element_no, field_no)", new __Array(new __Usual[] { this.oItem.ID, this.cHistoryDate }));
            return oData;
        }

        // Fields
        protected string cHistoryDate = "";

        // Constructors
        public RoomSurfaceTreatmentHistoryFieldDataManager(Project oProject, string cHistoryDate) : 
                base(oProject)
        {
            // Every later Get call uses this stored date.
            this.cHistoryDate = cHistoryDate;
            return;
        }

    }
}
