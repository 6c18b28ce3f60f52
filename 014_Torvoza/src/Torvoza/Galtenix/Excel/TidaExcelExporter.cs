/*
 * Configures a generic dynamic-data Excel exporter to export TIDA systems and components. The
 * constructor fills the base-class fields that name the temp-table SQL, the join back to dynamic
 * data and the sort keys. BuildItemTableQuery turns the export options into filters and parameter
 * lists. It reads the system classification depth from the database and stores a CREATE TEMP TABLE
 * ... AS statement that combines classification, system and component rows.
 * BuildItemExportAttributes lists the columns read from that temp table. Both methods check the
 * TdbManager's EnableDV setting, so the product, manufacturer and supplier columns appear in both
 * the query and the attribute list, or in neither.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;
using System;
using Vulcan;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// Changes the base exporter only through the fields set in the constructor and the three
    /// overrides below; because the overrides are sealed, subclasses cannot change the query or the
    /// columns.
    /// </summary>
    public class TidaExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// Each name is a column alias produced by BuildItemTableQuery. product_name,
        /// alternative_no, manufacturer_name and supplier_name exist in the temp table and in
        /// aItemAttributes only when the TdbManager has EnableDV set.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = { "sys_class", "tfm_no", "item_name", "description", "location_description", "quantity", "quantity_unit", "room_func_no",
                                                      "room_architect_number", "room_user_room_no", "contract_no", "contract_name", "ns3420_code", "ns3420_text", "standard_comp_name", "product_name",
                                                      "alternative_no", "manufacturer_name", "supplier_name" };

        public TidaExcelExporter(Galtenix.Classes.Project oProject, IExcelWrapper oExcel) : base(oProject, oExcel, oProject.TidaWindowCache)
        {
            cItemPrimaryKey = "component_id";
            cItemTable = "";
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'tdb_field', 'f', 1)";
            cQueryFillDynGuiFunc = "fill_flat_tida_temp_table(item_id, relation_data, ?, ?) ";
            lCreateIndexOnTempTable = false;
            // Matches a temp-table row to dynamic data on item_id plus relation_data, which
            // BuildItemTableQuery sets to 'tdb_data_system' or 'tdb_data_component'.
            // Classification rows carry a NULL item_id, so this equality is never true for them.
            cCombinedTmpTableJoinClause = "(d.id = s.item_id AND s.relation_data = d.from_table_name)";
            cDynDataGroupName = Language.Language.GetLang("LANG_TIDA_SHORT");
            cItemColumnModuleName = Language.Language.GetLang("LANG_TIDA_SHORT");
            cTitle = Language.Language.GetLang("LANG_TIDA");
            // Uses the same two keys as the ORDER BY that ends the generated CREATE TEMP TABLE
            // statement.
            aOrderKeys = new __Array(new object[] { "sys_class", "tfm_no" });
            oExporterType = ExporterType.Tida;
        }

        /// <summary>
        /// Builds the temp-table statement into cCreateItemTableQueryGetPart and its positional
        /// parameters into aCreateItemTableParamsGetPart. If the depth query fails, it returns
        /// before assigning either one.
        /// </summary>
        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            // All three lists receive the same values in the same order, so their concatenation
            // can fill the system-class filter, the system filter and the component filter in
            // turn. A filter added to only one of the lists would shift every later placeholder.
            __Array aParams = new __Array();
            __Array aParamsSystemPart = new __Array();
            __Array aParamsComponentPart = new __Array();
            string cWherePartSystem = "";
            string cWherePartComponent = "";
            string cJoinPartSystemClassLevels = "";
            string cWherePartSystemClass = "";
            // Shared by the system and component branches, where sc and s are the row's system and
            // that system's classification. E'\'' is one apostrophe, so a classification number 36
            // is output as '36.
            string cSysRunNoPart = "s.location, E'\\''||sc.system_number as sys_class, E'\\''||s.no as sys_runno";
            string cExtraColumns1 = "";
            string cExtraColumns2 = "";
            string cExtraColumns3 = "";
            string cExtraColumns4 = "";
            string cExtraColumnsNull = "";
            uint nSystemClassLevels;
            SQLQuery oQuery;
            bool lShouldLimitToProject = true;

            BuildItemDataQuery(oConfig);

            bool lHideAddedColumns = false;
            TdbManager oTdbMgr = (TdbManager)oProject.TdbManager;

            // With EnableDV the query gains the product, manufacturer and supplier columns plus a
            // document count. BuildItemExportAttributes checks the same flag, so the two methods
            // stay in step.
            if (oTdbMgr.EnableDV)
            {
                lHideAddedColumns = true;
            }

            foreach (ExportOption oOption in oConfig.ExportOptions)
            {
                // The configuration also holds options for other exporter types; only this
                // exporter's options are used.
                if (oOption.ExporterType != oExporterType)
                {
                    continue;
                }

                // Options are told apart by their localised label text, not by a key.
                if (oOption.Label == Language.Language.GetLang("LANG_NUMBER"))
                {
                    if (!string.IsNullOrWhiteSpace((string)oOption.Value))
                    {
                        cWherePartSystem += " AND s.system_number ILIKE ? ";
                        cWherePartComponent += " AND c.component_number ILIKE ? ";

                        // The value is trimmed, * becomes % and the result is wrapped in %, so "
                        // 36*01 " becomes "%36%01%". ILIKE then matches it anywhere in the number,
                        // ignoring case.
                        aParamsSystemPart.Add("%" + ((string)oOption.Value).Trim().Replace("*", "%") + "%");
                        aParamsComponentPart.Add("%" + ((string)oOption.Value).Trim().Replace("*", "%") + "%");
                        aParams.Add("%" + ((string)oOption.Value).Trim().Replace("*", "%") + "%");

                        // Set only when a non-blank number or contract filter is present; a blank
                        // value adds no clause.
                        lItemWhereClause = true;
                    }
                }
                else if (oOption.Label == Language.Language.GetLang("LANG_LIMIT_TO_CONTRACT"))
                {
                    if (!string.IsNullOrWhiteSpace((string)oOption.Value))
                    {
                        cWherePartSystem += " AND s.contract_no ILIKE ? ";
                        cWherePartComponent += " AND c.contract_no ILIKE ? ";

                        aParamsSystemPart.Add("%" + ((string)oOption.Value).Trim().Replace("*", "%") + "%");
                        aParamsComponentPart.Add("%" + ((string)oOption.Value).Trim().Replace("*", "%") + "%");
                        aParams.Add("%" + ((string)oOption.Value).Trim().Replace("*", "%") + "%");

                        lItemWhereClause = true;
                    }
                }
                else if (oOption.Label == Language.Language.GetLang("LANG_TDB_INCLUDE_ALL_PROJECTS"))
                {
                    // Only an actual bool true lifts the project limit; any other value or type
                    // keeps it.
                    if (oOption.Value is bool && System.Convert.ToBoolean(oOption.Value) == true)
                    {
                        lShouldLimitToProject = false;
                    }
                }
            }
            // Appended after the number and contract filters, so the project number is the last
            // value in each of the three lists.
            if (lShouldLimitToProject == true)
            {
                cWherePartSystem += " AND s.project_id = ? ";
                cWherePartComponent += " AND c.project_id = ? ";

                aParamsSystemPart.Add(oProject.Number);
                aParamsComponentPart.Add(oProject.Number);
                aParams.Add(oProject.Number);
            }

            // The depth decides how many classification levels are joined below each node.
            oQuery = new SQLQuery(oProject.Connection, "SELECT tdb_get_max_system_classification_depth()", new __Array(), false);

            if (oQuery.Success == false)
            {
                oQuery.Close();
                return;
            }

            nSystemClassLevels = (uint)oQuery.FieldGet(1);
            oQuery.Close();

            // Each level is a child of the one before it. With depth 3 this adds sc2 (parent =
            // sc1.id) and sc3 (parent = sc2.id); with depth 1 nothing is joined.
            for (int i = 2; i <= nSystemClassLevels; i++)
            {
                cJoinPartSystemClassLevels += " left join tdb_system_classification sc" + i.ToString() 
                    + " on sc" + i.ToString() + ".parent = sc" + (i - 1).ToString() + ".id ";
            }

            // The system-class branch keeps a node if a system is classified at any level below
            // it. With a depth of 3 this gives "s.classification_id = sc1.id OR ... sc2.id OR ...
            // sc3.id". The depth is at least 1, so the condition is never empty.
            for (int i = 1; i <= nSystemClassLevels; i++)
            {
                cWherePartSystemClass += " s.classification_id = sc" + i.ToString() + ".id " + (i < nSystemClassLevels ? " OR " : "");
            }

            if (lHideAddedColumns == true)
            {
                // Columns for the system branch. Systems have no product or alternative number, so
                // those are empty text, and manufacturer and supplier come straight from the
                // system. The JOIN text in cExtraColumns2 holds one placeholder, for the system
                // file-count function.
                cExtraColumns1 = ", ''::text AS product_name, ''::text AS alternative_no, cMan.name AS manufacturer_name, cMan.organization_no AS manufacturer_org_no, cSup.name AS supplier_name, cSup.organization_no AS supplier_org_no, file_count.file_count as no_documents ";
                cExtraColumns2 = "LEFT JOIN supplier cMan ON (s.manufacturer=cMan.supplier_id) LEFT JOIN supplier cSup ON (s.supplier=cSup.supplier_id)  LEFT JOIN tdb_system_file_count(?, NULL) file_count ON (file_count.item_id = s.id) ";
                // Columns for the component branch. A component's own product, manufacturer and
                // supplier win, and its standard component's values fill in where they are NULL.
                // cExtraColumns4 holds one placeholder, for the component file-count function.
                cExtraColumns3 = ", COALESCE(c.product_name, stdComp.product_name) AS product_name, COALESCE(c.alternative_no, stdComp.alternative_no) AS alternative_no, COALESCE(cMan.name, stdMan.name) AS manufacturer_name, COALESCE(cMan.organization_no, stdMan.organization_no) AS manufacturer_org_no, COALESCE(cSup.name, stdSup.name) AS supplier_name, COALESCE(cSup.organization_no, stdSup.organization_no) AS supplier_org_no, file_count.file_count as no_documents ";
                cExtraColumns4 = "LEFT JOIN supplier cMan ON (c.manufacturer=cMan.supplier_id) LEFT JOIN supplier stdMan ON (stdComp.manufacturer=stdMan.supplier_id)  LEFT JOIN supplier cSup ON (c.supplier=cSup.supplier_id) LEFT JOIN supplier stdSup ON (stdComp.supplier=stdSup.supplier_id)  LEFT JOIN tdb_component_file_count(?, NULL) file_count ON (file_count.item_id = c.id) ";
                // Gives classification rows the same extra columns with empty values, because
                // every UNION ALL branch must return the same number of columns.
                cExtraColumnsNull = ", ''::text AS product_name, ''::text AS alternative_no, ''::text AS manufacturer_name, ''::text AS manufacturer_org_no, ''::text AS supplier_name, ''::text AS supplier_org_no, NULL::int4 as no_documents ";
                // Grows the list by one, shifts it right and puts the project number first. This
                // prepends the value for the system file-count placeholder, which comes before the
                // system filter in the SQL. The same is done below on aParams, which fills the
                // component file-count placeholder ahead of the component filter.
                VulcanRTFuncs.Functions.ASize(aParamsComponentPart, VulcanRTFuncs.Functions.ALen(aParamsComponentPart) + 1u);
                VulcanRTFuncs.Functions.AIns(aParamsComponentPart, 1u);
                aParamsComponentPart.__SetElement(oProject.Number, 0);
                VulcanRTFuncs.Functions.ASize(aParams, VulcanRTFuncs.Functions.ALen(aParams) + 1u);
                VulcanRTFuncs.Functions.AIns(aParams, 1u);
                aParams.__SetElement(oProject.Number, 0);
            }

            // Three branches with matching columns. The first returns one row per classification
            // node that has a system at or below it. DISTINCT is needed because the left joins
            // give that node one row per descendant path. The second returns each system, and the
            // third each component with its system. Classification rows have an empty tfm_no, so
            // under ORDER BY they sort ahead of the systems of the same sys_class.
            cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS "
                        // System class
                        + "SELECT DISTINCT "
                        + "''::text AS location, E'\\''||sc1.system_number AS sys_class, ''::text AS sys_runno, ''::text AS classification, ''::text AS comp_runno, "
                        + "''::text AS typeUnique, ''::text AS tfm_no, sc1.name AS item_name, ''::text AS description, ''::text AS location_description, NULL::int AS quantity, "
                        + "''::text AS quantity_unit, ''::text as ns3420_code, ''::text as ns3420_text, ''::text AS room_func_no, ''::text AS room_architect_number, ''::text AS room_user_room_no, ''::text AS responsibility , ''::text AS contract_no, ''::text AS contract_name, "
                        + "''::text AS status, NULL::text AS id, NULL::INT as item_id, 'system_classification' as relation_data, "
                        + "''::text AS standard_comp_name, ''::text as project_id "
                        + cExtraColumnsNull
                        + "FROM tdb_system_classification sc1 "
                        + cJoinPartSystemClassLevels
                        + "WHERE EXISTS (SELECT * FROM tdb_system s WHERE ("
                        + cWherePartSystemClass + ") "
                        + cWherePartSystem + ") "
                        + "UNION ALL "
                        // System
                        + "SELECT "
                        + cSysRunNoPart + ", "
                        + "''::text AS classification, ''::text AS comp_runno, ''::text AS typeUnique, s.system_number AS tfm_no, s.name AS item_name, s.description, "
                        + "s.location_description, NULL::int AS quantity, ''::text AS quantity_unit, s.ns3420_code, s.ns3420_text, E'\\''||r.room_func_no, E'\\''||r.arcitect_no AS room_architect_number, E'\\''||r.user_room_no as room_user_room_no, s.responsibility, "
                        + "E'\\''||s.contract_no AS contract_no, contr.name AS contract_name, s.status as status, 'system_'||s.id::text AS id, s.id AS item_id, 'tdb_data_system' AS relation_data, "
                        + "''::text AS standard_comp_name, s.project_id::text as project_id "
                        + cExtraColumns1
                        + "FROM tdb_system_classification sc, tdb_system s LEFT JOIN room r ON r.id=s.room_id "
                        + "LEFT JOIN tdb_contract contr ON (s.contract_no = contr.no AND s.project_id = contr.project_id) "
                        + cExtraColumns2
                        + "WHERE s.classification_id=sc.id "
                        + cWherePartSystem + " "
                        + "UNION ALL "
                       // TDB Component
                       + "SELECT "
                        + cSysRunNoPart + ", "
                        + "c.classification, E'\\''||c.no as comp_runno, case when not c.is_unique then 'T' else '' end as typeUnique, c.component_number as tfm_no, "
                        + "c.name AS item_name, c.description, c.location_description, c.quantity, c.quantity_unit, c.ns3420_code, c.ns3420_text, E'\\''||r.room_func_no, E'\\''||r.arcitect_no AS room_architect_number, E'\\''||r.user_room_no as room_user_room_no, c.responsibility, "
                        + "E'\\''||c.contract_no AS contract_no, contr.name AS contract_name, c.status, 'component_'||c.id::text as id, c.id as item_id, 'tdb_data_component' AS relation_data, "
                        + "stdComp.name AS standard_comp_name, c.project_id::text as project_id "
                        + cExtraColumns3
                        + "FROM tdb_system s, tdb_system_classification sc, tdb_component c LEFT JOIN room r ON r.id=c.room_id "
                        + "LEFT JOIN tdb_contract contr ON (c.contract_no = contr.no AND c.project_id = contr.project_id) "
                        + "LEFT JOIN tdb_standard_component stdComp ON (c.standard_component_id=stdComp.id) "
                        + cExtraColumns4
                        + "WHERE s.classification_id=sc.id AND "
                        + "s.id=c.system "
                        + cWherePartComponent + " "
                        + "ORDER BY sys_class, tfm_no "
            ;

            // Order: system-class filter values, then (with EnableDV) the project number and the
            // system filter values, then the project number and the component filter values. With
            // one number filter and no EnableDV that is [pattern, projectNo, pattern, projectNo,
            // pattern, projectNo].
            aCreateItemTableParamsGetPart = global::Library.Functions.ArrayMerge(aParamsSystemPart, global::Library.Functions.ArrayMerge(aParamsComponentPart, aParams));
        }

        /// <summary>
        /// Returns the instance field itself rather than a copy.
        /// </summary>
        public sealed override string[] DefaultIncludedColumns
        {
            get
            {
                return DEFAULT_INCLUDED_COLUMNS;
            }
        }

        /// <summary>
        /// Rebuilds aItemAttributes from scratch on each call, so no column from an earlier call is
        /// kept. Each attribute names a temp-table column or an expression over one, plus a
        /// localised header.
        /// </summary>
        protected sealed override void BuildItemExportAttributes()
        {
            TdbManager oTdbWorkspaceManager = (TdbManager)oProject.TdbManager;
            // Both flags start true and turn false when the matching TdbManager setting is on. The
            // column is therefore added only while DisableResponsibility or DisableTypeUnique is
            // off.
            bool lDisableResponsibilityAttribute = true;
            bool lDisableTypeUniqueAttribute = true;
            bool lHideAddedColumns = false;

            oTdbWorkspaceManager = (TdbManager)oProject.TdbManager;
            if (oTdbWorkspaceManager.DisableResponsibility)
            {
                lDisableResponsibilityAttribute = false;
            }

            if (oTdbWorkspaceManager.DisableTypeUnique)
            {
                lDisableTypeUniqueAttribute = false;
            }

            if (oTdbWorkspaceManager.EnableDV)
            {
                lHideAddedColumns = true;
            }

            aItemAttributes = new __Array();

            // Rows whose location is NULL show 'xxxx'. Classification rows carry an empty location
            // rather than NULL, so they stay blank.
            aItemAttributes.Add(new ExportAttribute("coalesce(location, 'xxxx')::text", "", Language.Language.GetLang("LANG_BUILDING"), 4, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("sys_class", "", Language.Language.GetLang("LANG_SYSTEM_CLASSIFICATION"), 1, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("sys_runno", "", Language.Language.GetLang("LANG_TIDA_SYSTEM_RUN_NO"), 4, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("classification", "", Language.Language.GetLang("LANG_TFM_TYPE"), 4, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("comp_runno", "", Language.Language.GetLang("LANG_TIDA_COMPONENT_RUN_NO"), 4, 1, "C"));

            // typeUnique is 'T' for components that are not unique and empty for every other row.
            if (lDisableTypeUniqueAttribute == true)
            {
                aItemAttributes.Add(new ExportAttribute("typeUnique", "", Language.Language.GetLang("LANG_TYPE_UNIQUE"), 4, 1, "C"));
            }

            aItemAttributes.Add(new ExportAttribute("tfm_no", "", Language.Language.GetLang("LANG_TIDA_CLASSIFICATION_NUMBER"), 1, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("item_name", "", Language.Language.GetLang("LANG_NAME"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("description", "", Language.Language.GetLang("LANG_DESCRIPTION"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("location_description", "", Language.Language.GetLang("LANG_LOCATION"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("quantity", "", Language.Language.GetLang("LANG_QUANTITY"), 3, 1, "N"));

            aItemAttributes.Add(new ExportAttribute("quantity_unit", "", Language.Language.GetLang("LANG_UNIT"), 3, 1, "C"));

            // Here the first argument is an expression, and the second repeats the temp-table
            // column name it is built on.
            aItemAttributes.Add(new ExportAttribute("E'\\''||room_func_no", "room_func_no", Language.Language.GetLang("LANG_ROOM_FUNC_NO"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("E'\\''||room_architect_number", "room_architect_number", Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("E'\\''||room_user_room_no", "room_user_room_no", Language.Language.GetLang("LANG_USERROOMNO"), 3, 1, "C"));

            if (lDisableResponsibilityAttribute == true)
            {
                aItemAttributes.Add(new ExportAttribute("responsibility ", "", Language.Language.GetLang("LANG_RESPONSIBILITY"), 4, 1, "C"));
            }

            aItemAttributes.Add(new ExportAttribute("contract_no", "", Language.Language.GetLang("LANG_CONTRACT"), 3, 1, "C"));

            // The header joins the LANG_CONTRACT text, " - " and the lowercased LANG_NAME text.
            aItemAttributes.Add(new ExportAttribute("contract_name", "", Language.Language.GetLang("LANG_CONTRACT") + " - " + Language.Language.GetLang("LANG_NAME").ToLower(), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("ns3420_code", "", Language.Language.GetLang("LANG_TIDA_NS3420") + " - " + Language.Language.GetLang("LANG_CODE"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("ns3420_text", "", Language.Language.GetLang("LANG_TIDA_NS3420") + " - " + Language.Language.GetLang("LANG_NS_TEXT"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("status", "", Language.Language.GetLang("LANG_STATUS"), 4, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("standard_comp_name", "", Language.Language.GetLang("LANG_STANDARD_COMPONENT"), 3, 1, "C"));

            aItemAttributes.Add(new ExportAttribute("project_id", "", Language.Language.GetLang("LANG_PROJECT"), 4, 1, "C"));

            // Matches the columns that BuildItemTableQuery adds under EnableDV. Without that
            // setting these names do not exist in the temp table.
            if (lHideAddedColumns == true)
            {
                aItemAttributes.Add(new ExportAttribute("product_name", "", Language.Language.GetLang("LANG_PRODUCT_NAME"), 3, 1, "C"));

                aItemAttributes.Add(new ExportAttribute("alternative_no", "", Language.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), 3, 1, "C"));

                aItemAttributes.Add(new ExportAttribute("manufacturer_name", "", Language.Language.GetLang("LANG_MANUFACTURER"), 3, 1, "C"));

                aItemAttributes.Add(new ExportAttribute("supplier_name", "", Language.Language.GetLang("LANG_SUPPLIER"), 3, 1, "C"));

                aItemAttributes.Add(new ExportAttribute("manufacturer_org_no", "", Language.Language.GetLang("LANG_MANUFACTURER") + "/" + Language.Language.GetLang("LANG_ORGANIZATIONNO"), 4, 1, "C"));

                aItemAttributes.Add(new ExportAttribute("supplier_org_no", "", Language.Language.GetLang("LANG_SUPPLIER") + "/" + Language.Language.GetLang("LANG_ORGANIZATIONNO"), 4, 1, "C"));

                // Filled from the file-count functions for systems and components, and NULL for
                // classification rows.
                aItemAttributes.Add(new ExportAttribute("no_documents", "", Language.Language.GetLang("LANG_NUMBER_OF_DOCUMENTS"), 4, 1, "C"));
            }
        }
    }
}
