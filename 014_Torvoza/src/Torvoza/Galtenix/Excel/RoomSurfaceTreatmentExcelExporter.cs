using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Vulcan;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// RoomSurfaceTreatmentExcelExporter extends RoomExcelExporter to store tmp room surface treatment function data in temp flat function structure table instead of RamDB. Fills dynamic data into same map. Finnaly adds export columns to report.
    /// </summary>
    public class RoomSurfaceTreatmentExcelExporter : RoomExcelExporter
    {
        /// <summary>
        /// Takes its dynamic data cache from the project instead of from the caller.
        /// </summary>
        public RoomSurfaceTreatmentExcelExporter(Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, oProject.RoomSurfaceTreatmentWindowCache)
        {
            // Replaces the RFP table and fill functions set by the base constructor with the
            // surface treatment ones.
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'room_surface_treatment_field', 'f', 1)";
            cQueryFillDynGuiFunc = "fill_flat_room_surface_treatment_temp_table(id, ?, ?) ";
            // Dynamic data is filled only for rooms with a surface treatment type set.
            cDynRestriction = " AND id IN (SELECT id FROM room WHERE room_surface_treatment_type > '0')";
            // Left empty, so these dynamic columns get no group name, unlike the RFP group in the
            // base.
            cDynDataGroupName = "";
            cItemColumnModuleName = Language.Language.GetLang("LANG_ROOM");
            cTitle = Language.Language.GetLang("LANG_ROOM") + " / " + Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            aOrderKeys = new __Array(new __Usual[] { "room_func_no" });
            oExporterType = ExporterType.RoomSurfaceTreatment;
        }
    }
}
