/*
 * Loads and creates RoomSurfaceTreatmentFieldData values for one room. Get calls the database
 * function get_room_surface_treatment with the item's ID and joins each row to
 * room_surface_treatment_field for its type and read-only flag. Each Create overload builds a
 * value for the manager's project and item and registers it through _Append.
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
    public class RoomSurfaceTreatmentFieldDataManager : FieldDataManager
    {
        public override DynamicFieldData Create(SQLQuery oQuery)
        {
            DynamicFieldData oData = this._Append(new RoomSurfaceTreatmentFieldData(oQuery, oProject, oItem));
            return oData;
        }

        public override DynamicFieldData Create(FieldCache oFieldCache)
        {
            DynamicFieldData oData = this._Append(new RoomSurfaceTreatmentFieldData(oFieldCache, oProject, oItem));
            return oData;
        }

        public override __Array Get(string cFlagNo)
        {
            __Array oData = (__Array)null;
            // No ORDER BY is given, so rows arrive in whatever order the function and join return
            // them.
            oData = this._Get(cFlagNo, "SELECT t.*, f.type, f.read_only FROM get_room_surface_treatment(?) t JOIN room_surface_treatment_field f USING (flag_no, group_no, group_element_no, field_no)", new __Array(new __Usual[] { this.oItem.ID }));
            return oData;
        }

        // Constructors
        public RoomSurfaceTreatmentFieldDataManager(Project oProject) : 
                base(oProject)
        {
            return;
        }

    }
}
