/*
 * Exports agreements to Excel on top of DynamicDataExcelExporter. BuildItemExportAttributes reads
 * the deepest tender structure level and registers level, tender and agreement columns. It builds
 * a chain of self-joins over article_tender_structure, aliased sa1 to saN, into
 * cCreateItemTableQueryBuildPart, with the project number as its parameter. BuildItemTableQuery
 * places the chosen data columns before that join part and the optional where clause after it,
 * forming a CREATE TEMP TABLE statement. The attributes must therefore be built before the item
 * table query.
 */
using System.Linq;

using Vulcan;
using static VulcanRTFuncs.Functions;

using Torvoza.Galtenix.Excel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using LNG = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Excel
{
	public class AgreementExcelExporter : DynamicDataExcelExporter
	{
		public AgreementExcelExporter(Project oProject, global::IExcelWrapper oExcel, WindowCache oDynDataCache) : base(oProject, oExcel, oDynDataCache)
		{
			cItemTable = "agreement USING (agreement_id) JOIN tender USING (tender_id) LEFT JOIN supplier USING (supplier_id) ";
		}

		private string[] DEFAULT_INCLUDED_COLUMNS = { "sa1name" };

		public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
		{
			string cItemWhereClause = "";
			string cItemDataQuery = "";
			__Array aItemTableQueryParams = new __Array(new __Usual[0]);

			cItemDataQuery = BuildItemDataQuery(oConfig);
			// The join part ends in "WHERE project_id=?", so the root-level restriction and the
			// filter clause are added with AND. Only the where clause parameters go into
			// aCreateItemTableParamsGetPart.
			cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cItemDataQuery + cCreateItemTableQueryBuildPart + " AND sa1.parent IS NULL ";
			cItemWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
			aCreateItemTableParamsGetPart = aItemTableQueryParams;
			// The filter clause is appended only when the inherited lItemWhereClause flag is set.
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
			__Array aTmpParam = new __Array(new __Usual[0]);
			string cFrom = "";
			string cWhere = "";
			string cAttributeSelectName = "";

			string cLevelName = "";

			SQLQuery oQuery;

			int n;
			int nMaxLevel;

			// aItemAttributes skapas alltid
			aItemAttributes = new __Array(new __Usual[0]);

			// This is a single-row query for the deepest level of the non-'S' tender structure,
			// and it sets how many joins are built.
			oQuery = new SQLQuery(oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'", __Usual._NIL);
			if (!oQuery.Success)
			{
				global::Library.Functions.DebugOutput("AgreementExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
				oQuery.Close();
				return;
			}
			else
			{
				nMaxLevel = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
			}

			// For example, with nMaxLevel 2 the loop gives cFrom "article_tender_structure sa1
			// LEFT JOIN article_tender_structure sa2 ON sa1.level_id=sa2.parent AND sa2.type !=
			// 'S' ". It also gives cWhere "tender.tender_structure_id=sa1.level_id OR
			// tender.tender_structure_id=sa2.level_id", so a tender joins at whichever level its
			// structure id sits.
			for (n = 1; n <= nMaxLevel; n++)
			{
				cLevelName = "sa" + AsString(n) + "name";
				// The exported group column shows "number - name" for that level.
				cAttributeSelectName = "sa" + AsString(n) + ".no::varchar || ' - ' || " + "sa" + AsString(n) + "." + "name";

				if (n == 1)
				{
					cFrom = "article_tender_structure sa" + AsString(n);
				}
				else
				{
					cFrom += " LEFT JOIN article_tender_structure sa" + AsString(n) + " ON sa" + AsString(n - 1) + ".level_id=sa" + AsString(n) + ".parent AND sa" + AsString(n) + ".type != 'S' ";
					cWhere += " OR ";
				}

				AAdd(aItemAttributes, new Torvoza.Galtenix.Classes.ExportAttribute(cAttributeSelectName, cLevelName, LNG.GetLang("LANG_TENDER_GROUP") + "(" + AsString(n) + ")", 4, 1, "C"));
				// This is a hidden numeric level id column. Its select name is also added to
				// aLevels.
				AAdd(aItemAttributes, new Torvoza.Galtenix.Classes.ExportAttribute("sa" + AsString(n) + ".level_id", "sa" + AsString(n) + "level_id", "", 2, 1, "N"));
				cWhere += "tender.tender_structure_id=sa" + AsString(n) + ".level_id";

				AAdd(aLevels, "sa" + AsString(n) + ".level_id");

				oQuery.Skip(1);
			}

			oQuery.Close();

			// With zero levels, no join part exists, so the exporter is flagged as unable to run.
			if (nMaxLevel > 0)
			{
				cCreateItemTableQueryBuildPart = ", agreement.agreement_id as id, agreement.agreement_id FROM " + cFrom + " JOIN tender ON (" + cWhere + ") JOIN agreement USING (tender_id) WHERE project_id=?";
				AAdd(aTmpParam, oProject.Number);
				aCreateItemTableParamsBuildPart = aTmpParam;
			}
			else
			{
				lExporterCanNotRun = true;
			}

			//Tender Stuff
			AAdd(aItemAttributes, new ExportAttribute("E'\\''||tender.tender_no", "tender_no", LNG.GetLang("LANG_TENDER_NO"), 4, 3, "C"));
			AAdd(aItemAttributes, new ExportAttribute("tender.name", "tender_name", LNG.GetLang("LANG_TENDER"), 4, 3, "C"));

			AAdd(aItemAttributes, new ExportAttribute("E'\\''||agreement.no", "agreement_no", LNG.GetLang("LANG_AGREEMENT_NO"), 1, 3, "C"));
			AAdd(aItemAttributes, new ExportAttribute("agreement.name", "name", LNG.GetLang("LANG_NAME"), 3, 3, "C"));

			// The locked flag becomes a localized yes or no, and an empty string when it is NULL.
			string cLockedAttr = "CASE WHEN agreement.locked=TRUE THEN '" + LNG.GetLang("LANG_YES") + "' WHEN agreement.locked=FALSE THEN '" + LNG.GetLang("LANG_ANSWER_NO") + "' ELSE '' END";

			AAdd(aItemAttributes, new ExportAttribute(cLockedAttr, "locked", LNG.GetLang("LANG_LOCKED"), 4, 3, "C"));
			AAdd(aItemAttributes, new ExportAttribute("agreement.comment", "", LNG.GetLang("LANG_COMMENT"), 4, 3, "C"));
			AAdd(aItemAttributes, new ExportAttribute("agreement.agreement_date", "", LNG.GetLang("LANG_DATE"), 4, 3, "C"));
			AAdd(aItemAttributes, new ExportAttribute("supplier.name", "supplier_name", LNG.GetLang("LANG_SUPPLIER"), 4, 3, "C"));

			return;
		}
	}
}
