/*
 * Builds the SQL for exporting a project's tenders to Excel by filling fields of the
 * DynamicDataExcelExporter base class rather than returning values. BuildItemExportAttributes asks
 * the database for the deepest tender structure level. It then assembles one self-join of
 * article_tender_structure per level, the column attributes for each level and for the tender
 * itself, and a query tail filtered by project number. BuildItemTableQuery prepends a CREATE TEMP
 * TABLE ... SELECT to that tail, keeps only rows whose sa1 level has no parent, and can append a
 * where-clause. Because BuildItemTableQuery reads the tail set by BuildItemExportAttributes, that
 * method has to have run first.
 */
using System.Windows;
using System.Windows.Controls;

using Vulcan;
using Vulcan.VO;


using Torvoza.Galtenix.Classes;



namespace Torvoza.Galtenix.Excel
{
    public class TenderExcelExporter : DynamicDataExcelExporter
    {
        public TenderExcelExporter(Project oProject, global::IExcelWrapper oExcel, WindowCache oDynDataCache) : base(oProject, oExcel, oDynDataCache)
        {
            cItemTable = "tender USING (tender_id) ";
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig)
        {
            string itemWhereClause = "";
            string viewSpecificFields = "";
            __Array createItemTableParams = new __Array();

            // The select list returned here comes first in the query, ahead of the id columns and
            // the FROM part held in cCreateItemTableQueryBuildPart.
            viewSpecificFields = BuildItemDataQuery(oConfig);
            // typecast to wanted table is important so union, ordering and such work correctly. We are intentionally overriding the base class cCreateItemTableQueryGetPart
            cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + viewSpecificFields + this.cCreateItemTableQueryBuildPart + " AND sa1.parent IS NULL ";
            itemWhereClause = BuildItemWhereClause(oConfig, createItemTableParams);

            // The same array that BuildItemWhereClause received becomes the parameter list for
            // this GET part, so its contents bind the where-clause placeholders.
            this.aCreateItemTableParamsGetPart = createItemTableParams;

            // The where-clause is added only when lItemWhereClause is set; otherwise the statement
            // ends at the sa1.parent filter.
            if (this.lItemWhereClause == true)
            {
                cCreateItemTableQueryGetPart = cCreateItemTableQueryGetPart + " AND " + itemWhereClause;
            }

        }

        /// <summary>
        /// "sa1name" is the field code the loop below produces for the top structure level.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = { "sa1name" };

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            __Array filterParams = new __Array();
            var cLeftJoins = "";
            var cWhere = "";
            var cFieldCode = "";
            var cFieldString = "";

            SQLQuery oQuery;
            int iCounter;
            int iMaxDepth;

            aItemAttributes = new __Array(); //setting these to empty, because baseclass will add some of these to testset

            // set up where-clause
            oQuery = new SQLQuery(oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'");
            // On failure the method returns before any attributes, joins or parameters are set,
            // leaving aItemAttributes empty.
            if (!oQuery.Success)
            {
                global::Library.Functions.DebugOutput("TenderExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
                oQuery.Close();
                return;
            }
            iMaxDepth = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
            // With a depth of 3 this yields aliases sa1 to sa3, sa2 joined on
            // sa1.level_id=sa2.parent and sa3 on sa2.level_id=sa3.parent. The ON clause becomes
            // "tender.tender_structure_id=sa1.level_id OR ...=sa2.level_id OR ...=sa3.level_id",
            // so a tender attached at any depth matches.
            for (iCounter = 1; iCounter <= iMaxDepth; iCounter++)
            {
                cFieldCode = "sa" + VulcanRTFuncs.Functions.AsString(iCounter) + "name";
                cFieldString = "sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".no::varchar || ' - ' || sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".name";
                // The first level is the bare FROM table with no ON clause. Each deeper level is a
                // LEFT JOIN to its parent that excludes rows of type 'S'.
                if (iCounter == 1)
                    cLeftJoins = "article_tender_structure sa" + VulcanRTFuncs.Functions.AsString(iCounter);
                else
                {
                    cLeftJoins += " LEFT JOIN article_tender_structure sa" + VulcanRTFuncs.Functions.AsString(iCounter);
                    cLeftJoins += " ON sa" + VulcanRTFuncs.Functions.AsString(iCounter - 1) + ".level_id=sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".parent AND sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".type != 'S' ";

                    cWhere += " OR ";
                }
                // Interpret out the levels as text
                aItemAttributes.Add(new ExportAttribute(cFieldString, cFieldCode, Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_GROUP") + "(" + VulcanRTFuncs.Functions.AsString(iCounter) + ")", 3, 1, "C"));

                // Use the relevant level_id to find out which tenders this should be applied to
                aItemAttributes.Add(new ExportAttribute("sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".level_id", "sa" + VulcanRTFuncs.Functions.AsString(iCounter) + "level_id", "", 2, 1, "C"));

                cWhere += "tender.tender_structure_id=sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".level_id";

                aLevels.Add("sa" + VulcanRTFuncs.Functions.AsString(iCounter) + ".level_id");

                oQuery.Skip(1);
            }
            oQuery.Close();
            // A depth of zero or less flags the exporter as unable to run, and no build part or
            // parameters are set.
            if (iMaxDepth <= 0)
            {
                // There are not levels this exporter can work on. Let the export "fail"
                lExporterCanNotRun = true;
            }

            // Must have a dummy part here because base class expects a query builder part
            if (iMaxDepth > 0)
            {
                // The single ? is bound to the project number added below.
                cCreateItemTableQueryBuildPart = ", tender.tender_id as id, tender.tender_id FROM " + cLeftJoins + " JOIN tender ON (" + cWhere + ")  WHERE project_id=?";
                filterParams.Add(oProject.Number);

                aCreateItemTableParamsBuildPart = filterParams;
            }
            // NOte that the filter for this is in BuildItemTableQuery
            aItemAttributes.Add(new ExportAttribute("E'\\''||tender.tender_no", "tender_no", Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_NO"), 1, 3, "C"));
            aItemAttributes.Add(new ExportAttribute("tender.name", "name", Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), 3, 3, "C"));
            // Shows locked as localized yes/no text, and as an empty string when the column is
            // NULL.
            var sqlLocked  = "CASE WHEN tender.locked=TRUE THEN '" + Torvoza.Galtenix.Language.Language.GetLang("LANG_YES") + "' WHEN tender.locked=FALSE THEN '" + Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO") + "' ELSE '' END";
            aItemAttributes.Add(new ExportAttribute(sqlLocked, "locked", Torvoza.Galtenix.Language.Language.GetLang("LANG_LOCKED"), 4, 3, "C"));
            // These three columns are given an empty field code.
            aItemAttributes.Add(new ExportAttribute("tender.note", "", Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE"), 4, 3, "C"));
            aItemAttributes.Add(new ExportAttribute("tender.progress_comment", "", Torvoza.Galtenix.Language.Language.GetLang("LANG_PROGRESS"), 4, 3, "C"));
            aItemAttributes.Add(new ExportAttribute("tender.conclusion", "", Torvoza.Galtenix.Language.Language.GetLang("LANG_CONCLUSION"), 4, 3, "C"));
        }
    }
}
