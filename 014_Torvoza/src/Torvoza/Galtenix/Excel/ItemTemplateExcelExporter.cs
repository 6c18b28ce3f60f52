/*
 * Configures the shared dynamic-data exporter for standard-room templates and builds the query for
 * the temp table that selects them. The constructor passes no window cache and leaves both
 * dynamic-data queries empty. The attribute list comes from an ItemTemplateAttributeBuilder with
 * the prefix "r". BuildItemTableQuery uses the base class's item data query, join text and
 * where-clause builder to fill cCreateItemTableQueryGetPart and its parameter array.
 */
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Excel
{
    public class ItemTemplateExcelExporter : DynamicDataExcelExporter
    {
        private string[] DEFAULT_INCLUDED_COLUMNS = { "room_func_no", "room_name" };

        public ItemTemplateExcelExporter(Classes.Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, null)
        {
            this.cItemPrimaryKey = "id";
            this.cItemTable = "standard_room r USING (id) ";
            this.cQueryCreateFlatDynGUI = "";
            this.cQueryFillDynGuiFunc = "";
            this.cDynDataGroupName = Language.Language.GetLang("LANG_RFP");
            this.cItemColumnModuleName = Language.Language.GetLang("LANG_ITEM_TEMPLATE");
            this.cTitle = Language.Language.GetLang("LANG_STANDARD_ROOM") + " / " + Language.Language.GetLang("LANG_RFP");
            this.aOrderKeys = new __Array(new __Usual[] { "room_func_no" });

            this.oExporterType = ExporterType.Room;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cStdWhereClause = "";
            string cDataQuery = "";

            // Reset before BuildItemDataQuery, so the join text formatted into the query is only
            // what that call leaves and never text from an earlier export.
            this.cFromAndJoinClause = string.Empty;
            this.aItemTableQueryParams = new __Array();

            cDataQuery = this.BuildItemDataQuery(oConfig);
            if (!Functions.Empty((__Usual)cDataQuery))
            {
                // The comma lets r.id follow the data columns; with an empty data query the select
                // is just "SELECT r.id".
                cDataQuery = cDataQuery + ",";
            }

            this.cCreateItemTableQueryGetPart = string.Format("CREATE TEMP TABLE {0} AS SELECT {1} r.id FROM standard_room r {2} WHERE template_type = 'E'", cTmpItemTableName, cDataQuery, this.cFromAndJoinClause);
            cStdWhereClause = this.BuildItemWhereClause(oConfig, this.aItemTableQueryParams);
            // This is the same array the where-clause builder filled, so its placeholders and
            // values stay paired.
            this.aCreateItemTableParamsGetPart = this.aItemTableQueryParams;

            if (!Functions.Empty((__Usual)cStdWhereClause))
            {
                // Appended after template_type = 'E', so any extra filter narrows that restriction
                // rather than replacing it.
                this.cCreateItemTableQueryGetPart += " AND " + cStdWhereClause;
            }
        }

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            global::Torvoza.Galtenix.Classes.ItemTemplateAttributeBuilder oTemplateBuilder = new Torvoza.Galtenix.Classes.ItemTemplateAttributeBuilder(this.oProject);
            oTemplateBuilder.ExportPrefix = "r";
            this.aItemAttributes = ((Torvoza.Galtenix.Classes.AttributeBuilder)oTemplateBuilder).ExportAttributes();
        }
    }
}
