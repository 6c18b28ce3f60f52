/*
 * Exports the existing equipment of a project, adding dynamic data from the project's article-type
 * window cache. BuildItemExportAttributes defines every selectable column and stores the FROM
 * clause with its room and article joins. BuildItemTableQuery then builds a CREATE TEMP TABLE ...
 * AS SELECT from the chosen columns, that FROM clause, a project filter and an optional extra
 * condition. BuildItemTableQuery reads the FROM part that BuildItemExportAttributes sets, so the
 * attributes must be built first. The constructor sets the key, the table, the names of the
 * dynamic-data SQL functions, the prefix "a", the localized titles and the sort keys.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Excel
{
    public class ExistingArticleExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// Entries use the alias when an attribute has one (article_func_no) and the SQL expression
        /// otherwise (a.article_name). a.id and room_number are not listed, so those columns start
        /// unticked.
        /// </summary>
        string[] DEFAULT_INCLUDED_COLUMNS = {"a.article_name", "a.registration_no", "a.article_model", "a.manufacture", "a.article_code",
                                                "article_func_no", "planned_article_name", "planned_article_price", "a.current_building",
                                                "a.current_level_1", "a.current_level_2", "a.current_room", "room_func_no", "room_name",
                                                "a.status", "a.different_spec_comment", "a.comment", "a.price", "a.transfer_cost", "a.upgrade_cost",
                                                "a.value", "a.purcase_date", "a.supplier", "different_spec_data"};  

        public ExistingArticleExcelExporter(Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, oProject.ArticleTypeWindowCache)
        {
            cItemPrimaryKey = "id";
            cItemTable = "article_existing_equipment a USING (id) LEFT JOIN room r ON a.room_id=r.id LEFT JOIN article article USING (article_id) ";
            // Builds the flat dynamic-data table with prefix 'a', matching cTablePrefix below.
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'article_field', 'a')";
            cQueryFillDynGuiFunc = "fill_flat_existing_article_temp_table(id, ?, ?) ";
            cTablePrefix = "a";
            cDynDataGroupName = Language.Language.GetLang("LANG_ARTICLE_SPECIFICATION");
            cItemColumnModuleName = Language.Language.GetLang("LANG_ARTICLE");

            cTitle = Language.Language.GetLang("LANG_EXISTING_EQUIPMENT");
            // Rows sort by article name, then registration number.
            aOrderKeys = new __Array(new __Usual[] { "article_name", "registration_no" });
            oExporterType = ExporterType.EQUIPMENT;
        }

        /// <summary>
        /// Stores the SQL and its parameters in cCreateItemTableQueryGetPart and
        /// aCreateItemTableParamsGetPart rather than running it.
        /// </summary>
        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cItemWhereClauseGetPart = "";
            string cItemDataQueryGetPart = "";
            __Array aItemWhereClauseParamsGetPart = new __Array();

            cItemDataQueryGetPart = BuildItemDataQuery(oConfig);
            // a.id, the only item-table column, starts unticked; the table needs the rows' id (its index, the join) all the same.
            if (Functions.Empty(cItemDataQueryGetPart))
                cItemDataQueryGetPart = "a.id";

            // Example with no columns chosen and no extra filter: "CREATE TEMP TABLE <name> AS
            // SELECT a.id FROM article_existing_equipment a LEFT JOIN room r ... WHERE
            // a.project_id = ?" with parameters [project number].
            cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cItemDataQueryGetPart + cCreateItemTableQueryBuildPart +" WHERE a.project_id = ?";
            // The project number is added first so it binds to the first ?. The same array then
            // goes to BuildItemWhereClause, whose parameters follow in the order their
            // placeholders appear.
            Functions.AAdd(aItemWhereClauseParamsGetPart, oProject.Number);

            cItemWhereClauseGetPart = BuildItemWhereClause(oConfig, aItemWhereClauseParamsGetPart);

            aCreateItemTableParamsGetPart = aItemWhereClauseParamsGetPart;

            // lItemWhereClause is read after BuildItemWhereClause has run. Only then is the extra
            // condition joined with AND.
            if (lItemWhereClause == true)
            {
                cCreateItemTableQueryGetPart = cCreateItemTableQueryGetPart + " AND " + cItemWhereClauseGetPart;
            }

        }

        public sealed override string[] DefaultIncludedColumns
        {
            get
            {
                return DEFAULT_INCLUDED_COLUMNS;
            }
        }

        /// <summary>
        /// Rebuilds aItemAttributes from scratch on each call, so repeated calls do not duplicate
        /// columns.
        /// </summary>
        protected sealed override void BuildItemExportAttributes()
        {
            string cSQLColumnGetPart = "";

            aItemAttributes = new __Array();

            // Left joins keep equipment rows that have no room or no planned article. Those
            // columns then come back NULL.
            cCreateItemTableQueryBuildPart = " FROM article_existing_equipment a LEFT JOIN room r ON a.room_id=r.id LEFT JOIN article article USING (article_id) ";
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.id", "", "ID", 2, 1, "N"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.article_name", "", Language.Language.GetLang("LANG_EQUIPMENT_NAME"), 1, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.registration_no", "", Language.Language.GetLang("LANG_REG_NO"), 1, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.article_model", "", Language.Language.GetLang("LANG_MODEL"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.manufacture", "", Language.Language.GetLang("LANG_MANUFACTURE"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.article_code", "", Language.Language.GetLang("LANG_CODE"), 3, 3, "C"));
            // In C#, "E'\\''" reaches SQL as E'\'', a PostgreSQL escape string holding one
            // apostrophe. It is prefixed to the number, and a leading apostrophe makes Excel keep
            // the cell as text.
            Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||article.article_func_no", "article_func_no", Language.Language.GetLang("LANG_ARTICLE_NO"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("article.name", "planned_article_name", Language.Language.GetLang("LANG_ARTICLE_NAME"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("article.price", "planned_article_price", Language.Language.GetLang("LANG_BUDGET_PRICE"), 3, 3, "Price"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.current_building", "", Language.Language.GetLang("LANG_BUILDING"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.current_level_1", "", Language.Language.GetLang("LANG_CURRENT_LEVEL1"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.current_level_2", "", Language.Language.GetLang("LANG_CURRENT_LEVEL2"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.current_room", "", Language.Language.GetLang("LANG_CURRENT_ROOMNAME"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||r.room_func_no", "room_func_no", Language.Language.GetLang("LANG_TO_ROOM_FUNC_NO"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("r.name", "room_name", Language.Language.GetLang("LANG_TO_ROOM_NAME"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("r.arcitect_no", "room_number", Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.status", "", Language.Language.GetLang("LANG_STATUS"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.different_spec_comment", "", Language.Language.GetLang("LANG_DIFFERENT_SPEC"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.comment", "", Language.Language.GetLang("LANG_COMMENT"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.price", "", Language.Language.GetLang("LANG_PRICE"), 3, 3, "Price"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.transfer_cost", "", Language.Language.GetLang("LANG_TRANSFER_COST"), 3, 3, "Price"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.upgrade_cost", "", Language.Language.GetLang("LANG_UPGRADE_COST"), 3, 3, "Price"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.value", "", Language.Language.GetLang("LANG_VALUE"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.purcase_date", "", Language.Language.GetLang("LANG_PURCHASE_DATE"), 3, 3, "C"));
            Functions.AAdd(aItemAttributes, new ExportAttribute("a.supplier", "", Language.Language.GetLang("LANG_SUPPLIER"), 3, 3, "C"));
            // Yields the localized yes text when at least one existing_article_data row references
            // this equipment id, and the localized no text otherwise. Both strings are placed
            // inside single-quoted SQL literals.
            cSQLColumnGetPart = "CASE WHEN (SELECT count(*) FROM existing_article_data d WHERE d.existing_article_id = a.id) > 0 THEN '" + Language.Language.GetLang("LANG_YES") + "' ELSE '" + Language.Language.GetLang("LANG_ANSWER_NO") + "' END";
            Functions.AAdd(aItemAttributes, new ExportAttribute(cSQLColumnGetPart, "different_spec_data", Language.Language.GetLang("LANG_EXISTING_ARTICLE_WITH_DIFFERENT_SPEC"), 3, 3, "C"));
        }
    }
}
