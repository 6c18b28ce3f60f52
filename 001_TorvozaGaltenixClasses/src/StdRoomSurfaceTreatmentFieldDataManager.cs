/*
 * Loads and creates StdRoomSurfaceTreatmentFieldData values for one standard room. Get calls the
 * one-argument get_room_surface_treatment with the item's ID and joins each row to
 * room_surface_treatment_field for its type and read-only flag. Both Create overloads build a
 * value for the manager's project and item and register it through _Append.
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
    public class StdRoomSurfaceTreatmentFieldDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new StdRoomSurfaceTreatmentFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new StdRoomSurfaceTreatmentFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // The query text is the same as in RoomSurfaceTreatmentFieldDataManager.Get; only the
            // value class built from the rows differs, and no ORDER BY is applied.
            oData = this._Get(cFlagNo, "SELECT t.*, f.type, f.read_only FROM get_room_surface_treatment(?) t JOIN room_surface_treatment_field f USING (flag_no, group_no, group_element_no, field_no)", new __Array(new __Usual[] { this.oItem.ID }));
            return oData;
        }

        // Constructors
        public StdRoomSurfaceTreatmentFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

    }
}
