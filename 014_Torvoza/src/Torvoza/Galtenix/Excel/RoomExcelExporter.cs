/*
 * Exports rooms together with their room function levels and RFP dynamic data.
 * BuildItemExportAttributes must run before BuildItemTableQuery. It takes the attributes, function
 * column names, join text and level id columns from a RoomAttributeBuilder, puts the function
 * columns in front of the default columns and builds cStaticFromAndJoinClause. When no function
 * columns exist, it flags the exporter as unable to run. BuildItemTableQuery then creates the temp
 * table, restricted to the project's root function rows, the configured where clause and, unless
 * deleted rooms are included, rooms that are not deleted.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// RoomExcelExporter extends DynamicDataExcelExporter to store tmp room function data in temp flat function structure table instead of RamDB. Fills dynamic data into same map. Finnaly adds export columns to report.
    /// </summary>
    public class RoomExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// BuildItemExportAttributes replaces this array with the room function column names
        /// followed by these entries.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = { "room_func_no", "room_name", "r.description", "r.arcitect_no", "r.programmed_sqm", "r.actual_sqm", "room_rfp_type(r.id)", "room_equipment_type(r.id)", "room_surface_treatment_type(r.id)" };

        public RoomExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache)
            : base(oProject, oExcel, oDynDataCache)
        {
            cItemPrimaryKey = "id";
            cItemTable = "room r USING (id) ";
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'rfp_field', 'f', 1)";
            cQueryFillDynGuiFunc = "fill_flat_rfp_temp_table(id, ?, ?) ";
            // Dynamic data is limited to rooms whose rfp_type is greater than the string '0'.
            cDynRestriction = " AND id IN (SELECT id FROM room WHERE rfp_type > '0')";
            // The dynamic data is indexed by id, the same column name the item table selects as
            // r.id.
            aDynDataIndexColumnNames = new __Array(new __Usual[] { "id" });
            cDynDataGroupName = Language.Language.GetLang("LANG_RFP");
            cItemColumnModuleName = Language.Language.GetLang("LANG_ROOM");
            cTitle = Language.Language.GetLang("LANG_ROOM") + " / " + Language.Language.GetLang("LANG_RFP");
            aOrderKeys = new __Array(new __Usual[] { "room_func_no" });
            oExporterType = ExporterType.RoomRFP;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cItemWhereClause = "";
            string cExportableData = "";
            aItemTableQueryParams = new __Array();

            // Copied fresh on each call, so the comma trim below affects only this run's text.
            cFromAndJoinClause = cStaticFromAndJoinClause;
            // get query
            cExportableData = BuildItemDataQuery(oConfig);
            // The static clause starts with the comma after the data columns; with none chosen (a
            // room equipment export's rooms) it is dropped.
            if (Functions.Empty(cExportableData))
                cFromAndJoinClause = cFromAndJoinClause.TrimStart(',');
            // build query
            cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cExportableData + cFromAndJoinClause + " WHERE sr1.parent IS NULL AND sr1.project_id = ?";
            // build restrictions
            Functions.AAdd(aItemTableQueryParams, oProject.Number);
            // The project number was added first because sr1.project_id = ? comes before every
            // where-clause placeholder. The builder receives the same array.
            cItemWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
            if (lItemWhereClause)
            {
                cItemTableQuery += " AND " + cItemWhereClause;
            }
            // Deleted rooms are excluded unless the configuration asks to include them.
            if (!oConfig.IncludeDeletedRooms)
            {
                cItemTableQuery += " AND " + "r.deleted IS FALSE ";
            }
            cCreateItemTableQueryGetPart = cItemTableQuery;
            aCreateItemTableParamsGetPart = aItemTableQueryParams;
        }

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            RoomAttributeBuilder exportAttributes = new RoomAttributeBuilder(oProject);
            exportAttributes.ExportPrefix = "r";
            __Array aBaseAttributes = exportAttributes.ExportAttributes();
            aItemAttributes = new __Array();

            int i;
            // Add room function columns in front of the default included columns.
            __Array roomFunctionQueryColumnNames = exportAttributes.RoomFunctionQueryColumnNames;
            // Example: with 2 function column names and the 9 defaults, the new array has 11
            // entries. The names sit at positions 0 and 1, and the defaults are copied in from
            // position 2.
            string[] resizedArray = new string[(int)Functions.ALen(roomFunctionQueryColumnNames) + DEFAULT_INCLUDED_COLUMNS.Length];
            for (i = 1; i <= (int)Functions.ALen(roomFunctionQueryColumnNames); i++)
                resizedArray[i - 1] = (string)roomFunctionQueryColumnNames[i - 1];
            System.Array.Copy(DEFAULT_INCLUDED_COLUMNS, 0, resizedArray, (int)Functions.ALen(roomFunctionQueryColumnNames), DEFAULT_INCLUDED_COLUMNS.Length);
            DEFAULT_INCLUDED_COLUMNS = resizedArray;

            //Add ExportAttributes to load attributes to excel.
            __Array arrayInternalExportAttributes = exportAttributes.RoomFunctionQueryInternalExportAttributes;
            // Internal attributes are added first, so they come before the base attributes
            // appended at the end.
            for (i = 1; i <= (int)Functions.ALen(arrayInternalExportAttributes); i++)
                Functions.AAdd(aItemAttributes, arrayInternalExportAttributes[i - 1]);

            // Build query, or set lExporterCanNotRun = true if there are no room function levels
            if (Functions.ALen(roomFunctionQueryColumnNames) != 0)
            {
                // Starts with a comma to follow the data columns. The sr1 alias used by
                // BuildItemTableQuery has to be defined in the builder's join part.
                cStaticFromAndJoinClause = ", r.id FROM " + exportAttributes.RoomFunctionQueryJoinPart + " JOIN room r ON " + exportAttributes.RoomFunctionQueryWherePart;
            }
            else
            {
                // Without function columns there is no join to build, but the attributes are still
                // loaded below.
                lExporterCanNotRun = true;
            }

            // Load Attributes in report
            global::Library.Functions.AAppend(aItemAttributes, aBaseAttributes);
            // aLevels is replaced by the builder's function id columns, not appended to.
            aLevels = exportAttributes.RoomFunctionIDColumns;
        }
    }
}
