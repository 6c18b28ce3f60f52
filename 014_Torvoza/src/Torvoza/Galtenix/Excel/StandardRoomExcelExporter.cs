/*
 * Exports standard rooms with their RFP dynamic data to Excel. The constructor sets the item
 * table, the key, and the SQL that creates and fills the flat dynamic data table.
 * BuildItemTableQuery assembles the CREATE TEMP TABLE statement and its parameters, and
 * BuildItemExportAttributes takes its columns from StandardRoomAttributeBuilder with the r prefix.
 */
using Vulcan;
using Vulcan.Windows.Forms;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using SQLQuery = global::SQLQuery;

namespace Torvoza.Galtenix.Excel
{
	public class StandardRoomExcelExporter: DynamicDataExcelExporter
	{
		private string[] DEFAULT_INCLUDED_COLUMNS = new[] {"room_func_no", "room_name", "r.description", "r.programmed_sqm"};

		public StandardRoomExcelExporter(Project oProject, IExcelWrapper oExcel)
			: base(oProject, oExcel, oProject.RFPWindowCache)
		{
			cItemPrimaryKey = "id";
			cItemTable = "standard_room r USING (id) ";
			cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'rfp_field', 'f', 1)";
			cQueryFillDynGuiFunc = "fill_flat_rfp_temp_table(id, ?, ?) ";
			cDynDataGroupName = Language.Language.GetLang("LANG_RFP");
			cItemColumnModuleName = Language.Language.GetLang("LANG_STANDARD_ROOM");
			cTitle = Language.Language.GetLang("LANG_STANDARD_ROOM") + " / " + Language.Language.GetLang("LANG_RFP");
			aOrderKeys = new __Array("room_func_no");
			oExporterType = ExporterType.StandardRoom;
		}
		public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
		{
			string cWhereClause = "";
			string cQuery = "";

			cFromAndJoinClause = string.Empty;

			aItemTableQueryParams = new __Array();

			cQuery = BuildItemDataQuery(oConfig);
			// A comma is added only when there are data columns, so an empty selection yields
			// SELECT r.id alone.
			if (!cQuery.Empty())
			{
			    cQuery += ",";
			}

			// Rows that have a template_type are excluded. Any item where clause is appended after
			// this condition with AND, and its parameters are passed on through
			// aItemTableQueryParams.
			cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName +  " AS SELECT " + cQuery + " r.id FROM standard_room r " +
				cFromAndJoinClause + "  WHERE template_type IS NULL";

			cWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
			aCreateItemTableParamsGetPart = aItemTableQueryParams;
			if (!cWhereClause.Empty())
			{
				cCreateItemTableQueryGetPart += " AND " + cWhereClause;	
			}
		}
		public sealed override string[] DefaultIncludedColumns
		{
			get
			{
				return DEFAULT_INCLUDED_COLUMNS;
			}
		}
		protected sealed override void BuildItemExportAttributes()
		{
			StandardRoomAttributeBuilder oAttributeBuilder = new StandardRoomAttributeBuilder(oProject);
			oAttributeBuilder.ExportPrefix = "r";
			this.aItemAttributes = ((AttributeBuilder)oAttributeBuilder).ExportAttributes();
		}
	}
}
