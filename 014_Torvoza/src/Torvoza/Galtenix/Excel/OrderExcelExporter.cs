/*
 * Exports tender orders with a column for each tender structure level and a column for each
 * consignation order status type. BuildItemExportAttributes must run before BuildItemTableQuery.
 * It puts the level self-joins into cCreateItemTableQueryBuildPart, with the project number as its
 * only parameter, and adds the fixed order columns. It also appends one status join per status
 * type to cItemTable. BuildItemTableQuery then puts CREATE TEMP TABLE and the selected columns in
 * front of that build part and appends the where clause, keeping the where-clause parameters
 * separately as the get part.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// OrderExcelExporter extends DynamicDataExcelExporter to store tmp order data in a temp table grouped by tender levels. Finnaly adds export columns to report.
	/// </summary>
	public class OrderExcelExporter : DynamicDataExcelExporter
	{
		public OrderExcelExporter(Project oProject, global::IExcelWrapper oExcel, WindowCache oDynDataCache) : base(oProject, oExcel, oDynDataCache)
		{
			// This is the base join text for order, tender, agreement and supplier.
			// BuildItemExportAttributes later appends one LEFT JOIN per consignation status type
			// to it.
			cItemTable = "tender_order USING (order_id) JOIN tender USING (tender_id) JOIN agreement USING (tender_id, agreement_id) LEFT JOIN supplier USING (supplier_id) ";
		}

		/// <summary>
		/// By default only the first-level group column, sa1name, is included.
		/// </summary>
		private string[] DEFAULT_INCLUDED_COLUMNS = { "sa1name" };

		public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
		{
			string cItemWhereClause = "";
			string cExportableData = "";
			__Array aRestrictionQueryParams = new __Array();

			// cCreateItemTableQueryBuildPart must already hold the FROM/JOIN text from
			// BuildItemExportAttributes. The sa1.parent IS NULL condition keeps only level chains
			// that start at a root.
			cExportableData = BuildItemDataQuery(oConfig);
			// create part of query
			cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cExportableData + cCreateItemTableQueryBuildPart + " AND sa1.parent IS NULL ";
			// build restrictions
			cItemWhereClause = BuildItemWhereClause(oConfig, aRestrictionQueryParams);
			// These where-clause parameters are kept apart from the build part's project number.
			// The build part's project_id=? comes before the where clause in the text, so merging
			// build part then get part keeps the placeholders in order.
			aCreateItemTableParamsGetPart = aRestrictionQueryParams;
			if (lItemWhereClause)
			{
				cCreateItemTableQueryGetPart += " AND " + cItemWhereClause;
			}
		}

		public sealed override string[] DefaultIncludedColumns
		{
			get { return DEFAULT_INCLUDED_COLUMNS; }
		}

		protected sealed override void BuildItemExportAttributes()
		{
			__Array aParams = new __Array();
			string cLevelGroupFrom = "", cLevelGroupJoin = "", cLevelgroupName = "", cLevelgroupNo = "";
			SQLQuery oSQLGroupCount;
			int i, nLevelGroups;
			string cStatus = "";
			string cStatusType;
			string cFunctionName;

			aItemAttributes = new __Array();
			// Finds the deepest non-'S' structure level, which decides how many level aliases are
			// built.
			oSQLGroupCount = new SQLQuery(oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'");
			if (!oSQLGroupCount.Success)
			{
				global::Library.Functions.DebugOutput("OrderExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
				oSQLGroupCount.Close();
			}
			else
			{
				nLevelGroups = global::Library.Functions.FromDBToInt(oSQLGroupCount.FieldGet(1));
				// For depth 3 the aliases are sa1, sa2 and sa3, each LEFT JOINed to the one before
				// it by parent. The tender join then becomes three level_id equalities combined
				// with OR.
				for (i = 1; i <= nLevelGroups; i++)
				{
					cLevelgroupName = "sa" + i.ToString() + "name";
					cLevelgroupNo = "sa" + i.ToString() + ".no::varchar || ' - ' || sa" + i.ToString() + ".name";
					if (i == 1)
					{
						cLevelGroupFrom = "article_tender_structure sa" + i.ToString();
					}
					else
					{
						cLevelGroupFrom += " LEFT JOIN article_tender_structure sa" + i.ToString() + " ON sa" + (i - 1).ToString() + ".level_id=sa" + i.ToString() + ".parent AND sa" + i.ToString() + ".type != 'S' ";
						cLevelGroupJoin += " OR ";
					}
					Functions.AAdd(aItemAttributes, new ExportAttribute(cLevelgroupNo, cLevelgroupName, Language.Language.GetLang("LANG_TENDER_GROUP") + "(" + i + ")", 4, 1, "C"));
					Functions.AAdd(aItemAttributes, new ExportAttribute("sa" + i.ToString() + ".level_id", "sa" + i.ToString() + "level_id", "", 2, 1, "C"));
					cLevelGroupJoin += "tender.tender_structure_id=sa" + i.ToString() + ".level_id";
					Functions.AAdd(aLevels, "sa" + i.ToString() + ".level_id"); //Levels used by the recursive level name query, in base class.
					oSQLGroupCount.Skip(1);
				}
				oSQLGroupCount.Close();
				if (nLevelGroups > 0)
				{
					// Tender reaches orders through agreement on tender_id and then through
					// tender_order on tender_id and agreement_id. The id alias is the order id.
					cCreateItemTableQueryBuildPart = ", tender_order.order_id as id, tender_order.order_id "
					+ "FROM " + cLevelGroupFrom + " "
					+ "JOIN tender ON (" + cLevelGroupJoin + ") "
					+ "JOIN agreement USING (tender_id) "
					+ "JOIN tender_order USING (tender_id, agreement_id) "
					+ "WHERE project_id=? ";
					// This is the only parameter of the build part, and it fills project_id=?
					// above.
					Functions.AAdd(aParams, oProject.Number);
					aCreateItemTableParamsBuildPart = aParams;
				}
				else
				{
					// With no levels the exporter is flagged, but the fixed columns and status
					// columns below are still added.
					lExporterCanNotRun = true;
				}
				Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||tender.tender_no", "tender_no", Language.Language.GetLang("LANG_TENDER_NO"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender.name", "tender_name", Language.Language.GetLang("LANG_TENDER"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||agreement.no", "agreement_no", Language.Language.GetLang("LANG_AGREEMENT_NO"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("agreement.name", "agreement_name", Language.Language.GetLang("LANG_AGREEMENT"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||tender_order.no", "order_no", Language.Language.GetLang("LANG_ORDER_NO"), ExportStyles.COLUMN_TEXT, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender_order.name", "order_name", Language.Language.GetLang("LANG_NAME"), ExportStyles.COLUMN_SORT_STRING_CONTAINS, 3, "C"));
				// Inside SQL, maps locked to the localized yes or no word, and to an empty string
				// when it is null.
				cFunctionName = "CASE WHEN tender_order.locked=TRUE THEN '" + Language.Language.GetLang("LANG_YES") + "' WHEN tender_order.locked=FALSE THEN '" + Language.Language.GetLang("LANG_ANSWER_NO") + "' ELSE '' END";
				Functions.AAdd(aItemAttributes, new ExportAttribute(cFunctionName, "locked", Language.Language.GetLang("LANG_LOCKED"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender_order.delivery_date", "", Language.Language.GetLang("LANG_DELIVERYDATE"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender_order.confirmed_delivery_date", "", Language.Language.GetLang("LANG_CONFIRMED_DELIVERYDATE"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender_order.received_date", "", Language.Language.GetLang("LANG_RECEIVED_DATE"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender_order.consignation_comment", "", Language.Language.GetLang("LANG_CONSIGNATION") + " " + Functions.Lower(Language.Language.GetLang("LANG_COMMENT")), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender_order.supplier_comment", "", Language.Language.GetLang("LANG_SUPPLIER") + " " + Functions.Lower(Language.Language.GetLang("LANG_COMMENT")), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("supplier.name", "", Language.Language.GetLang("LANG_SUPPLIER"), 4, 3, "C"));
				//Consignation status - columns for each status
				oSQLGroupCount = new SQLQuery(oProject.Connection, "SELECT * FROM consignation_order_status_type;");
				// If the status type query fails, the order columns above remain and only the
				// status columns are left out.
				if (!oSQLGroupCount.Success)
				{
					global::Library.Functions.DebugOutput("OrderExcelExporter:BuildItemExportAttributes() Unable to get consignation order status types.");
					oSQLGroupCount.Close();
				}
				else
				{
					// The counter is reused to number the status aliases status1, status2 and so
					// on, one for each row.
					i = 1;
					while (!oSQLGroupCount.EOF)
					{
						cStatus = "status" + i.ToString();
						cStatusType = oSQLGroupCount.FieldGetStringByName("type");
						// Each alias matches the order's tender, agreement and order ids plus the
						// type. Single quotes in the type are doubled so the text forms a valid
						// SQL literal, so a type a'b becomes 'a''b'. A null type becomes an empty
						// literal.
						cItemTable += "LEFT JOIN consignation_order_status_value " + cStatus + " ON (tender_order.tender_id = " + cStatus + ".tender_id AND tender_order.agreement_id = " + cStatus + ".agreement_id AND tender_order.order_id = " + cStatus + ".order_id AND " + cStatus + ".type = '" + (cStatusType ?? "").Replace("'", "''") + "') ";
						// The column header is the raw type text from the row, not a language
						// string.
						Functions.AAdd(aItemAttributes, new ExportAttribute(cStatus + ".status", cStatus, oSQLGroupCount.FieldGetStringByName("type"), 4, 3, "C"));
						i++;
						oSQLGroupCount.Skip(1);
					}
					oSQLGroupCount.Close();
				}
				// End of Consignation status - columns for each status
			}
		}
	}
}
