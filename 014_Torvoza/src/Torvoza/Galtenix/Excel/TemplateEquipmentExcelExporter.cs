/*
 * Exports equipment that occurs in standard-room templates by joining article occurrences with the
 * room and article temp tables into one temp table for Excel. The room and article exporters
 * supply dynamic-data flags, where clauses and parameters, and the caller passes the temp table
 * names. This class adds the occurrence joins, the export-option filters and a fixed set of
 * occurrence attributes. Parameters are merged in room, article, occurrence order to match where
 * their clauses appear in the SQL. No occurrence dynamic-data table is built: that step only logs
 * and returns false.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Excel
{
    public abstract class TemplateEquipmentExcelExporter : EquipmentExcelExporter
    {

        public TemplateEquipmentExcelExporter(Classes.Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache, DynamicDataExcelExporter oRoomExporter)
            : base(oProject, oExcel, oDynDataCache, oRoomExporter)
        {
            
        }

        protected sealed override void BuildItemExportAttributes()
        {
            string cStatusOccurrenceColumn = "";

            this.aItemAttributes = new __Array();

            this.aItemAttributes.AAdd(new ExportAttribute("ao.quantity_id", "", Language.Language.GetLang("LANG_OCCURRENCE_ID"), 3, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("ao.gross", "", Language.Language.GetLang("LANG_QUANTITY_GROSS"), 3, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("ao.net", "", Language.Language.GetLang("LANG_QUANTITY_NET"), 3, 3, "N"));
            this.aItemAttributes.AAdd(new ExportAttribute("ao.priority", "", Language.Language.GetLang("LANG_PRIORITY"), 3, 3, "C"));

            this.aItemAttributes.AAdd(new ExportAttribute("elt.name", "equipment_list_name", Language.Language.GetLang("LANG_EQUIPMENT_LIST"), 4, 3, "C"));
            // Status is computed from the table the occurrence came from, with the localized text
            // written straight into the SQL literal; any other source gets an empty string.
            cStatusOccurrenceColumn = "CASE WHEN ao.table_name = 'article_std_room_quantity' THEN '" + Language.Language.GetLang("LANG_STANDARD") + "' WHEN ao.table_name = 'article_sub_article' THEN '" + Language.Language.GetLang("LANG_SUB_ARTICLE") + "' ELSE '' END";
            this.aItemAttributes.AAdd(new ExportAttribute(cStatusOccurrenceColumn, "status", Language.Language.GetLang("LANG_STATUS"), 4, 3, "C"));
            this.aItemAttributes.AAdd(new ExportAttribute("ao.owner", "", Language.Language.GetLang("LANG_OWNER"), 3, 3, "C"));
            this.aItemAttributes.AAdd(new ExportAttribute("ao.comment", "", Language.Language.GetLang("LANG_COMMENT"), 3, 3, "C"));
            // Prefixes a single quote character (the PostgreSQL escape string E'\'') to the parent
            // article's number; the result is null when the occurrence has no sub-article parent.
            this.aItemAttributes.AAdd(new ExportAttribute("E'\\''||sub_parent.article_func_no", "main_article_no", Language.Language.GetLang("LANG_SUB_ARTICLE_FOR"), 4, 3, "C"));
            // no_ea_spec_changes comes from the ea_spec subquery joined in
            // CreateCombinedTempTable; when no row matches, the value is null, which fails > 0 and
            // exports the "no" text.
            cStatusOccurrenceColumn = "CASE WHEN ea_spec.no_ea_spec_changes > 0 THEN '" + Language.Language.GetLang("LANG_YES") + "' ELSE '" + Language.Language.GetLang("LANG_ANSWER_NO") + "' END";
            this.aItemAttributes.AAdd(new ExportAttribute(cStatusOccurrenceColumn, "ea_spec_changes", Language.Language.GetLang("LANG_EXISTING_ARTICLE_WITH_DIFFERENT_SPEC"), 4, 3, "C"));

            // Takes the latest version_start among the open versions (version_end 'infinity') of
            // the same room, article and quantity.
            cStatusOccurrenceColumn = "(SELECT max(version_start) FROM article_std_room_quantity_version v " +
                "WHERE v.room_id = ao.room_id AND v.article_id = ao.article_id AND v.quantity_id = ao.quantity_id AND v.version_end = 'infinity')";
            this.aItemAttributes.AAdd(new ExportAttribute(cStatusOccurrenceColumn, "last_changed", Language.Language.GetLang("LANG_LAST_CHANGED"), 4, 3, "DT"));
        }

        
        protected sealed override bool CreateCombinedTempTable(ExportConfiguration oConfig, string cRoomTmpTable, string cRoomDynFlatTable, string cArticleTmpTable, string cArticleDynFlatTable, string cOccurrenceDynFlatTable, string cTmpDataToExcelTable)
        {
            bool lRet;
            string cSQLFromWhereClause = "";
            string cSQLMainQuery = "";
            string cWhereClause = "";
            __Array aRoomParams;
            __Array aArticleParams;
            __Array aOccurrenceParams = new __Array();
            SQLQuery oSqlQuery;

            __Array aCurrentArticle;

            aRoomParams = this.oRoomExporter.SpecificationParams;
            aArticleParams = this.oArticleExporter.SpecificationParams;

            // The select list comes from the configuration plus the order-key columns, so the sort
            // values land in the temp table along with the data.
            cSQLMainQuery = cSQLMainQuery + ("SELECT " + oConfig.BuildSelectClause() + this.BuildOrderKeysSelectClause());

            cSQLFromWhereClause = " FROM article_occurence('all-only-stdroom', 0) ao";
            cSQLFromWhereClause = cSQLFromWhereClause + " LEFT JOIN article sub_parent ON (ao.sub_article_parent_id = sub_parent.article_id)";
            cSQLFromWhereClause = cSQLFromWhereClause + " LEFT JOIN equipment_list_type elt ON (elt.id = ao.equipment_list_type_id)";
            // Counts existing-equipment rows per quantity, room and article; the LEFT JOIN keeps
            // occurrences that have none, leaving their count null.
            cSQLFromWhereClause = cSQLFromWhereClause + " LEFT JOIN (SELECT quantity_id, room_id, article_id, count(*) AS no_ea_spec_changes " +
                " FROM article_existing_equipment JOIN existing_article_data ON existing_article_id = id WHERE room_id IS NOT NULL " +
                " GROUP BY quantity_id, room_id, article_id) AS ea_spec ON (ea_spec.quantity_id = ao.quantity_id AND ea_spec.room_id = ao.room_id AND ea_spec.article_id = ao.article_id) ";

            // With no article filter every occurrence is kept and the article columns may be null;
            // with a filter, the inner joins drop occurrences whose article is not in the article
            // temp table.
            if (!this.oArticleExporter.ItemWhereClause)
            {
                cSQLFromWhereClause = cSQLFromWhereClause + " LEFT JOIN " + cArticleTmpTable + " a ON (ao.article_id = a.article_id)";
                cSQLFromWhereClause = cSQLFromWhereClause + " LEFT JOIN article ON (a.article_id = article.article_id)";
            }
            else
            {
                cSQLFromWhereClause = cSQLFromWhereClause + " JOIN " + cArticleTmpTable + " a ON (ao.article_id = a.article_id)";
                cSQLFromWhereClause = cSQLFromWhereClause + " JOIN article ON (a.article_id = article.article_id)";
            }

            if (this.oArticleExporter.DynDataRestriction || this.oArticleExporter.IncludeDynData)
            {
                // a template's equipment is in no tender: the article's own row (no id2), not one per offered article
                cSQLFromWhereClause = cSQLFromWhereClause + " LEFT JOIN " + cArticleDynFlatTable + " d2 ON (d2.id = article.article_id AND d2.id2 IS NULL)";
            }

            // This is a comma join to the room temp table and standard_room; rooms are tied to
            // occurrences only by the ao.room_id = r.id term added to the where clause below, so
            // that term must stay.
            cSQLFromWhereClause = cSQLFromWhereClause + ", " + cRoomTmpTable + " rs NATURAL JOIN standard_room r ";

            if (this.oRoomExporter.DynDataRestriction || this.oRoomExporter.IncludeDynData)
            {
                // This is an inner join, so when room dynamic data is restricted or included,
                // rooms without a row in the room flat table are left out.
                cSQLFromWhereClause = cSQLFromWhereClause + " JOIN " + cRoomDynFlatTable + " d1 ON d1.id = r.id";
            }

            // The non-empty specification clauses are joined with AND, room first, which matches
            // the room-then-article order of the merged parameters.
            if (!Functions.Empty((__Usual)this.oRoomExporter.SpecificationWhereClause) && !Functions.Empty((__Usual)this.oArticleExporter.SpecificationWhereClause))
            {
                cWhereClause = " WHERE " + this.oRoomExporter.SpecificationWhereClause + " AND " + this.oArticleExporter.SpecificationWhereClause;
            }
            else if (!Functions.Empty((__Usual)this.oRoomExporter.SpecificationWhereClause))
            {
                cWhereClause = " WHERE " + this.oRoomExporter.SpecificationWhereClause;
            }
            else if (!Functions.Empty((__Usual)this.oArticleExporter.SpecificationWhereClause))
            {
                cWhereClause = " WHERE " + this.oArticleExporter.SpecificationWhereClause;
            }

            // The room link is always required, so it gets WHERE or AND depending on what is
            // already there; with no specification clauses the result is " WHERE (ao.room_id =
            // r.id)".
            if (Functions.Empty((__Usual)cWhereClause))
            {
                cWhereClause = " WHERE ";
            }
            else
            {
                cWhereClause = cWhereClause + " AND ";
            }

            cWhereClause += "(ao.room_id = r.id)";

            foreach (ExportOption oExportItem in oConfig.ExportOptions)
            {
                if (oExportItem.Label == "NoSubArticles")
                {
                    // Only a logical true value excludes sub-article occurrences, and rows with a
                    // null table_name are kept.
                    if (Functions.IsLogic((__Usual)oExportItem.Value) && System.Convert.ToBoolean(oExportItem.Value))
                    {
                        cWhereClause += " AND (ao.table_name != 'article_sub_article' OR ao.table_name IS NULL)";
                    }
                }
                if (oExportItem.Label == "EquipmentList")
                {
                    // The option value is a comma-separated id list turned into a condition on
                    // elt.id; its parameters go into aOccurrenceParams, which is merged last.
                    cWhereClause += " AND " + global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(global::Library.Functions.SplitString((string)oExportItem.Value, "," ), "elt.id", aOccurrenceParams /*BY REFERENCE*/);
                }
            }

            this.cResultOrderClause = this.BuildResultOrderClause(oConfig);

            aCurrentArticle = new __Array();
            // The merge order must follow the placeholders in the SQL: room clause, then article
            // clause, then option conditions.
            aCurrentArticle = global::Library.Functions.ArrayMerge(aCurrentArticle, aRoomParams);
            aCurrentArticle = global::Library.Functions.ArrayMerge(aCurrentArticle, aArticleParams);
            aCurrentArticle = global::Library.Functions.ArrayMerge(aCurrentArticle, aOccurrenceParams);

            cSQLMainQuery = "CREATE TEMP TABLE " + cTmpDataToExcelTable + " AS " + cSQLMainQuery + cSQLFromWhereClause + cWhereClause;
            oSqlQuery = new SQLQuery(this.oProject.Connection, cSQLMainQuery, aCurrentArticle, false);

            if (!oSqlQuery.Success)
            {
                global::Library.Functions.DebugOutput("TemplateEquipmentExcelExporter:CreateCombinedTempTable() Unable to create combined tmp table");
                ((cSQLSelect)oSqlQuery).Close();
                lRet = false;
            }
            else
            {
                // The table is registered in aTmpTables only on success; the query object is
                // closed on both paths.
                this.aTmpTables.AAdd(cTmpDataToExcelTable);
                ((cSQLSelect)oSqlQuery).Close();
                lRet = true;
            }

            return lRet;
        }

        /// <summary>
        /// For templates no occurrence dynamic-data table is created; the call logs a message and
        /// reports failure.
        /// </summary>
        protected sealed override bool CreateOccurrenceDynDataTable(string cTmpOccurrenceDynDataTableName)
        {
            bool lRet;

            global::Library.Functions.DebugOutput("TemplateEquipmentExcelExporter:CreateOccurrenceDynDataTable() This should never be called");
            
            lRet = false;
            return lRet;
        }
    }
}
