/*
 * Exports tender offers together with a column for each tender structure level.
 * BuildItemExportAttributes has to run first. It reads the deepest structure level, builds the
 * level columns and the FROM/JOIN text in cStaticFromAndJoinClause, and flags the exporter as
 * unable to run when there are no levels. BuildItemTableQuery then joins the selected columns and
 * that clause into a CREATE TEMP TABLE statement with its parameter list. CreateItemTable executes
 * that statement, records the table in aTmpTables and can add a unique index on the supplier and
 * tender ids.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// OfferExcelExporter extends DynamicDataExcelExporter to store tmp offer data in a temp table grouped by tender levels. Finnaly adds export columns to report.
	/// </summary>
	public class OfferExcelExporter : DynamicDataExcelExporter
	{
		public OfferExcelExporter(Project oProject, global::IExcelWrapper oExcel, WindowCache oDynDataCache) : base(oProject, oExcel, oDynDataCache)
		{
			// The supplier table is a LEFT JOIN, so offers with no matching supplier row still
			// appear, with an empty supplier name.
			cItemTable = "tender USING (tender_id) JOIN offer USING (tender_id, supplier_id) LEFT JOIN supplier USING (supplier_id) ";
		}

		/// <summary>
		/// By default only the first-level group column is included; BuildItemExportAttributes
		/// produces its alias sa1name.
		/// </summary>
		private string[] DEFAULT_INCLUDED_COLUMNS = { "sa1name" };

		public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
		{
			string cItemWhereClause = "";
			string cExportableData = "";

			aItemTableQueryParams = new __Array();

			// Copied fresh on each call, so the statement is rebuilt from the static clause and
			// never extends text from an earlier run.
			cFromAndJoinClause = cStaticFromAndJoinClause;
			// get query
			cExportableData = BuildItemDataQuery(oConfig);
			// build query
			cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cExportableData + cFromAndJoinClause + " AND sa1.parent IS NULL ";
			// build restrictions
			Functions.AAdd(aItemTableQueryParams, oProject.Number);
			// The project number was added before this call because project_id=? in the static
			// clause comes before any placeholder of the where clause. The builder receives the
			// same array, so parameter positions follow the order of the text.
			cItemWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
			if (lItemWhereClause)
			{
				cItemTableQuery += " AND " + cItemWhereClause;
			}
			// The finished text and its parameters are stored as the "get part" that
			// CreateItemTable executes.
			cCreateItemTableQueryGetPart = cItemTableQuery;
			aCreateItemTableParamsGetPart = aItemTableQueryParams;
		}

		public sealed override string[] DefaultIncludedColumns
		{
			get { return DEFAULT_INCLUDED_COLUMNS; }
		}

		public sealed override bool CreateItemTable(string cTmpFuncStructureTableName)
		{
			SQLQuery oSQLTmpTable;
			string cIndexQuery = "";

			// Parameters are the build part followed by the get part. On failure the query is
			// closed and false is returned before any index is attempted.
			oSQLTmpTable = new SQLQuery(oProject.Connection, cCreateItemTableQueryGetPart, global::Library.Functions.ArrayMerge(aCreateItemTableParamsBuildPart, aCreateItemTableParamsGetPart));
			if (!oSQLTmpTable.Success)
			{
				global::Library.Functions.DebugOutput("OfferExcelExporter: CreateItemTable() Unable to create tmp flat func structure table - aborting");
				oSQLTmpTable.Close();
				return false;
			}
			oSQLTmpTable.Close();
			// The table is added to aTmpTables only after it has been created.
			Functions.AAdd(aTmpTables, (__Usual)cTmpFuncStructureTableName);

			if (lCreateIndexOnTempTable)
			{
				// id and id2 are the supplier and tender ids aliased in the static clause. The
				// unique index therefore allows each supplier/tender pair only once, and a
				// duplicate pair makes index creation fail and return false.
				cIndexQuery = "CREATE UNIQUE INDEX " + cTmpFuncStructureTableName + "Index ON " + cTmpFuncStructureTableName + "(id, id2)";
				oSQLTmpTable = new SQLQuery(oProject.Connection, cIndexQuery, new __Array());
				if (!oSQLTmpTable.Success)
				{
					global::Library.Functions.DebugOutput("OfferExcelExporter:CreateItemTable() Unable to create index on tmp flat func structure table - aborting");
					oSQLTmpTable.Close();
					return false;
				}
				oSQLTmpTable.Close();
			}
			return true;
		}

		protected sealed override void BuildItemExportAttributes()
		{
			SQLQuery oSQLGroupCount;

			string cLevelGroupFrom = "", cLevelGroupJoin = "", cLevelgroupName = "", cLevelgroupNo = "";
			int i, nLevelGroups;

			aItemAttributes = new __Array();
			// Finds the deepest level of the tender structure, ignoring rows of type 'S'. That
			// depth sets how many level columns and self-joins are built.
			oSQLGroupCount = new SQLQuery(oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'");
			if (!oSQLGroupCount.Success)
			{
				global::Library.Functions.DebugOutput("OfferExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
				oSQLGroupCount.Close();
			}
			else
			{
				nLevelGroups = global::Library.Functions.FromDBToInt(oSQLGroupCount.FieldGet(1));
				// For a depth of 2 this builds "article_tender_structure sa1 LEFT JOIN
				// article_tender_structure sa2 ON sa1.level_id=sa2.parent AND sa2.type != 'S'" and
				// the join "tender.tender_structure_id=sa1.level_id OR
				// tender.tender_structure_id=sa2.level_id". A tender therefore attaches to
				// whichever level its structure id matches.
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
						// Each deeper alias is LEFT JOINed to its parent level, so chains shorter
						// than the maximum depth still yield rows with nulls. The OR goes in
						// before this level's condition is appended below.
						cLevelGroupFrom += " LEFT JOIN article_tender_structure sa" + i.ToString() + " ON sa" + (i - 1).ToString() + ".level_id=sa" + i.ToString() + ".parent AND sa" + i.ToString() + ".type != 'S' ";
						cLevelGroupJoin += " OR ";
					}
					// Each level yields a visible "number - name" column and a level_id column
					// with an empty caption.
					Functions.AAdd(aItemAttributes, new ExportAttribute(cLevelgroupNo, cLevelgroupName, Language.Language.GetLang("LANG_TENDER_GROUP") + "(" + i + ")", 4, 1, "C"));
					Functions.AAdd(aItemAttributes, new ExportAttribute("sa" + i.ToString() + ".level_id", "sa" + i.ToString() + "level_id", "", 2, 1, "C"));
					cLevelGroupJoin += "tender.tender_structure_id=sa" + i.ToString() + ".level_id";
					Functions.AAdd(aLevels, "sa" + i.ToString() + ".level_id"); //Levels used by the recursive level name query, in base class.
					oSQLGroupCount.Skip(1);
				}
				oSQLGroupCount.Close();
				if (nLevelGroups > 0)
				{
					// Begins with a comma because it follows the selected data columns in the
					// SELECT list. The id and id2 aliases are the columns CreateItemTable indexes,
					// and project_id=? is filled by the project number in BuildItemTableQuery.
					cStaticFromAndJoinClause = ", offer.supplier_id as id, offer.tender_id as id2, offer.tender_id, offer.supplier_id "
					+ "FROM " + cLevelGroupFrom
					+ " JOIN tender ON (" + cLevelGroupJoin + ") "
					+ "JOIN offer USING (tender_id) "
					+ "WHERE project_id=?";
				}
				else
				{
					// With no levels there is nothing to join tender to, so the exporter is
					// flagged, but the fixed columns below are still added.
					lExporterCanNotRun = true;
				}
				// E'\'' is a PostgreSQL escape string holding one apostrophe, so the tender number
				// is exported as text with a leading apostrophe.
				Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||tender.tender_no", "tender_no", Language.Language.GetLang("LANG_TENDER_NO"), ExportStyles.COLUMN_TEXT, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("tender.name", "tender_name", Language.Language.GetLang("LANG_TENDER"), ExportStyles.COLUMN_SORT_STRING_CONTAINS, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("E'\\''||offer.no", "offer_no", Language.Language.GetLang("LANG_NO"), ExportStyles.COLUMN_TEXT, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("supplier.name", "offer_name", Language.Language.GetLang("LANG_SUPPLIER"), ExportStyles.COLUMN_TEXT, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.recived", "", Language.Language.GetLang("LANG_RECEIVED"), ExportStyles.COLUMN_SORT_STRING_CONTAINS, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.opening_sum", "", Language.Language.GetLang("LANG_OPENING_SUM"), 4, 3, "Price"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.opening_comment", "", Language.Language.GetLang("LANG_COMMENT"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.offer_approved", "", Language.Language.GetLang("LANG_APPROVED_OFFER"), 4, 3, "C"));
				// The caption is the approved-offer text followed by the comment text in lower
				// case.
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.offer_approved_comment", "", Language.Language.GetLang("LANG_APPROVED_OFFER") + " " + Functions.Lower(Language.Language.GetLang("LANG_COMMENT")), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.supplier_approved", "", Language.Language.GetLang("LANG_APPROVED_SUPPLIER"), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.supplier_approved_comment", "", Language.Language.GetLang("LANG_APPROVED_SUPPLIER") + " " + Functions.Lower(Language.Language.GetLang("LANG_COMMENT")), 4, 3, "C"));
				Functions.AAdd(aItemAttributes, new ExportAttribute("offer.evaluation", "", Language.Language.GetLang("LANG_EVALUATION"), 4, 3, "C"));
			}
		}
	}
}
