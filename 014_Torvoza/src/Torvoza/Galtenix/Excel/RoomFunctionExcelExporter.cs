/*
 * Configures the shared dynamic-data exporter for the project's room function structure. It sets
 * the table joins, orders rows by full_room_level_no(f.id), and supplies the function-program
 * dynamic-data queries and cache. BuildItemTableQuery creates a temp table of the current
 * project's function ids, narrowed by the base where-clause builder. BuildItemExportAttributes
 * defines a fixed list of columns, several of them computed area figures.
 */
using Vulcan;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Excel
{
    public class RoomFunctionExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// An entry is an attribute's alias where it has one (full_no, function_structure_name) and
        /// its raw expression where the alias is empty (f.no, f.name).
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = { "function_structure_name", "full_no", "f.no", "f.name", "f.color", "sqm_sum.sum_programmed", "sqm_sum.sum_aqtual" };

        public RoomFunctionExcelExporter(Classes.Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, oProject.FunctionProgramWindowCache)
        {
            
            // This is a join fragment rather than a full FROM clause: the structure table and
            // level_sqm_sum are both joined on id and aliased f and sqm_sum, as the attribute
            // expressions expect.
            this.cItemTable = " room_function_structure f USING (id) JOIN level_sqm_sum sqm_sum USING (id) ";
            this.cItemColumnModuleName = Language.Language.GetLang("LANG_FUNCTIONS");
            this.cTitle = Language.Language.GetLang("LANG_FUNCTIONS");
            // This is the same expression as the full_no attribute, so rows sort by full function
            // number.
            this.aOrderKeys = new __Array(new __Usual[] { "full_room_level_no(f.id)" });
            this.cItemPrimaryKey = "id";
            this.cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'function_program_field', 'f')";
            this.cQueryFillDynGuiFunc = "fill_flat_function_program_function_structure_temp_table(id, ?, ?) ";
            
            this.cTablePrefix = "f";
            this.aDynDataIndexColumnNames = new __Array(new __Usual[] { "id" });
            this.cDynDataGroupName = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
            this.oExporterType = ExporterType.RoomFunction;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cWhereClause = "";

            this.aItemTableQueryParams = new __Array();

            this.cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT f.id " +
              "FROM room_function_structure f " +
              "WHERE f.project_id = ?";

            // The project number is the first parameter and matches the single placeholder in
            // project_id = ?; parameters from BuildItemWhereClause are appended after it, in the
            // order their placeholders follow in the text.
            this.aItemTableQueryParams.AAdd(this.oProject.Number);

            cWhereClause = this.BuildItemWhereClause(oConfig, this.aItemTableQueryParams);

            // The extra filter is appended only when lItemWhereClause is true; otherwise the
            // project restriction alone decides which functions are exported.
            if (this.lItemWhereClause)
            {
                this.cItemTableQuery = this.cItemTableQuery + " AND " + cWhereClause;
            }

            // The query text and the parameters are both copied to the GetPart fields, and the
            // parameter field holds the same array instance.
            this.cCreateItemTableQueryGetPart = this.cItemTableQuery;
            this.aCreateItemTableParamsGetPart = this.aItemTableQueryParams;
        }

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            string cRights = "";

            this.aItemAttributes = new __Array();

            this.aItemAttributes.AAdd(new ExportAttribute("full_room_level_no(f.id)", "full_no", Language.Language.GetLang("LANG_FULL_FUNCTION_NUMBER"), 3, 3, "C"));
            this.aItemAttributes.AAdd(new ExportAttribute("f.no", "", Language.Language.GetLang("LANG_NUMBER"), 3, 3, "C"));
            this.aItemAttributes.AAdd(new ExportAttribute("f.name", "", Language.Language.GetLang("LANG_NAME"), 3, 3, "C"));
            this.aItemAttributes.AAdd(new ExportAttribute("f.color", "", Language.Language.GetLang("LANG_COLOR"), 3, 3, "Color"));

            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.sum_programmed", "", Language.Language.GetLang("LANG_SUM_PROG_SQM"), 4, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.sum_aqtual", "", Language.Language.GetLang("LANG_SUM_ACTUAL_SQM"), 4, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.no_rooms", "", Language.Language.GetLang("LANG_NO_ROOMS"), 4, 3, "I"));

            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.gross_area", "programmed_gross_area", Language.Language.GetLang("LANG_PROGRAMMED_GROSS"), 4, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.net_area", "programmed_net_area", Language.Language.GetLang("LANG_PROGRAMMED_NET"), 4, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.gross_net_factor", "programmed_gross_net_factor", Language.Language.GetLang("LANG_PROGRAMMED_GROSS_NET_FACTOR"), 4, 3, "N"));
            // Designed gross prefers the summed value and falls back to the level's own value: a
            // sum of 0 with designed 120.5 gives 120.5, while a sum of 130 gives 130.
            cRights = @"round(CASE WHEN sqm_sum.sum_designed_gross_area > 0 THEN sqm_sum.sum_designed_gross_area ELSE sqm_sum.designed_gross_area END, 3)";
            this.aItemAttributes.AAdd(new ExportAttribute(cRights, "designed_gross_area", Language.Language.GetLang("LANG_DESIGNED_GROSS"), 4, 3, "N"));
            // Designed net reuses the actual sum under a different alias.
            this.aItemAttributes.AAdd(new ExportAttribute("sqm_sum.sum_aqtual", "designed_net_area", Language.Language.GetLang("LANG_DESIGNED_NET"), 4, 3, "N"));
            // Designed gross divided by actual net, rounded to three decimals, or 0 when actual is
            // 0; for example 150 / 120 = 1.25.
            cRights = @"round(CASE WHEN sqm_sum.sum_aqtual <> 0 THEN ((CASE WHEN sqm_sum.sum_designed_gross_area > 0 THEN sqm_sum.sum_designed_gross_area ELSE sqm_sum.designed_gross_area END) / sqm_sum.sum_aqtual) ELSE 0 END, 3)";
            this.aItemAttributes.AAdd(new ExportAttribute(cRights, "designed_gross_net_factor", Language.Language.GetLang("LANG_DESIGNED_GROSS_NET_FACTOR"), 4, 3, "N"));

            this.aItemAttributes.AAdd(new ExportAttribute("round(f.gross_area, 3)", "func_plan_gross_area", Language.Language.GetLang("LANG_FUNCTION_PLANNER_GROSS"), 4, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("round(f.net_area, 3)", "func_plan_net_area", Language.Language.GetLang("LANG_FUNCTION_PLANNER_NET"), 4, 3, "N"));
            // Guarded by net_area > 0, so a zero or negative net area exports 0 instead of
            // dividing; gross 90 and net 60 give 1.5.
            cRights = "CASE WHEN f.net_area > 0 THEN round(f.gross_area / f.net_area, 3) ELSE 0 END";
            this.aItemAttributes.AAdd(new ExportAttribute(cRights, "func_plan_gross_net_factor", Language.Language.GetLang("LANG_FUNCTION_PLANNER_GROSS_NET_FACTOR"), 4, 3, "N"));
            // Looks up the level name for the function's depth within the same project; the
            // subquery yields null when no name row matches.
            cRights = "(SELECT name FROM room_function_structure_name WHERE no = room_level_depth(f.id) AND project_id = f.project_id)";
            this.aItemAttributes.AAdd(new ExportAttribute(cRights, "function_structure_name", Language.Language.GetLang("LANG_FUNCTION_LEVEL"), 4, 3, "C"));
        }
    }
}
