/*
 * Exports equipment placed in rooms to Excel by building one CREATE TEMP TABLE statement that
 * joins purchase occurrences to the room and article temp tables prepared by the room and article
 * exporters. The constructor sets the title, sort keys and default columns.
 * BuildItemExportAttributes declares the per-occurrence columns, and adds tender, agreement and
 * order columns only when the user's consignation or tender rights are below 4.
 * CreateCombinedTempTable reads the specification where clauses and parameters of both exporters,
 * so these must be ready before it runs. CreateOccurrenceDynDataTable builds the per-occurrence
 * dynamic data table that is joined as ai when lIncludeDynData is set, and each table created is
 * added to aTmpTables.
 */
using System;

using Vulcan;
using Vulcan.Windows.Forms;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Excel
{
	public class RoomEquipmentExcelExporter : EquipmentExcelExporter
	{

		/// <summary>
		/// The caller's cache goes to the base, while the room exporter it is given works on the
		/// project's RFPWindowCache instead.
		/// </summary>
		public RoomEquipmentExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache)
			: base(oProject, oExcel, oDynDataCache, new RoomExcelExporter(oProject, oExcel, oProject.RFPWindowCache))
		{
			cTitle = Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");

			// Default sort is room number, then article number, then occurrence id.
			// BuildItemExportAttributes replaces the middle key when TenderRights is below 4.
			aOrderKeys = new __Array("r.room_func_no", "article.article_func_no", "po.quantity_id");

			oExporterType = ExporterType.RoomEquipment;

			DEFAULT_INCLUDED_COLUMNS = new[] {"po.quantity_id", "room_func_no", "r.arcitect_no", "room_name", "article_func_no", "article.name", "article.price", "po.gross_quantity", "po.net_quantity"};
		}
		
		/// <summary>
		/// Rebuilds aItemAttributes from scratch on every call. Each ExportAttribute takes an SQL
		/// expression, an optional output alias, a localized header, a row placement, an alignment
		/// and a format code such as N, C, DT or Price. The rights checks here match those in
		/// CreateCombinedTempTable, so a column that reads tender_order or oa_full is added only
		/// when that table is joined.
		/// </summary>
		protected sealed override void BuildItemExportAttributes()
		{
			string cCondition = "";

			aItemAttributes = new __Array();

			aItemAttributes.Add(new ExportAttribute("po.quantity_id", "", Language.Language.GetLang("LANG_OCCURRENCE_ID"), (int)WS.BelowFirstRow, (int)HAlign.Center, "N"));
			aItemAttributes.Add(new ExportAttribute("po.gross_quantity", "", Language.Language.GetLang("LANG_QUANTITY_GROSS"), (int)WS.BelowFirstRow, (int)HAlign.Center, "N"));
			aItemAttributes.Add(new ExportAttribute("po.net_quantity", "", Language.Language.GetLang("LANG_QUANTITY_NET"), (int)WS.BelowFirstRow, (int)HAlign.Center, "N"));
			aItemAttributes.Add(new ExportAttribute("po.planned_priority", "", Language.Language.GetLang("LANG_PRIORITY"), (int)WS.BelowFirstRow, (int)HAlign.Center, "C"));
			aItemAttributes.Add(new ExportAttribute("elt.name", "equipment_list_name", Language.Language.GetLang("LANG_EQUIPMENT_LIST"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));

			// Localized labels are placed inside SQL string literals, so their single quotes are
			// doubled to keep each literal closed; a label It's becomes It''s. Rows from
			// article_std_room_quantity get the standard label, rows from article_sub_article get
			// the sub-article label, and all other rows get an empty string.
			aItemAttributes.Add(new ExportAttribute("CASE WHEN po.table_name = 'article_std_room_quantity' THEN '" + Language.Language.GetLang("LANG_STANDARD").Replace("'", "''") + @"' WHEN po.table_name = 'article_sub_article' THEN '" + Language.Language.GetLang("LANG_SUB_ARTICLE").Replace("'", "''") + "' ELSE '' END", "status", Language.Language.GetLang("LANG_STATUS"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
			// Either right below 4 is enough to show the tender, agreement, order and consignation
			// quantities.
			if (oProject.User.ConsignationRights < 4 || oProject.User.TenderRights < 4)
			{
				aItemAttributes.Add(new ExportAttribute("po.tender_quantity", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_TENDER"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
				aItemAttributes.Add(new ExportAttribute("po.tender_quantity_option", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_TENDER") + " - " + Language.Language.GetLang("LANG_OPTION"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
				aItemAttributes.Add(new ExportAttribute("po.agreement_quantity", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_AGREEMENT"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
				aItemAttributes.Add(new ExportAttribute("po.agreement_quantity_option", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_AGREEMENT") + " - " + Language.Language.GetLang("LANG_OPTION"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
				aItemAttributes.Add(new ExportAttribute("po.ordered_quantity", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_ORDER"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
				aItemAttributes.Add(new ExportAttribute("po.addition_order_quantity", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_ADDTION_ORDER"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
				aItemAttributes.Add(new ExportAttribute("po.received_quantity", "", Language.Language.GetLang("LANG_QUANTITY") + " - " + Language.Language.GetLang("LANG_CONSIGNATION"), (int)WS.BelowSecondRow, (int)HAlign.Center, "N"));
			}
			aItemAttributes.Add(new ExportAttribute("po.owner", "", Language.Language.GetLang("LANG_OWNER"), (int)WS.BelowFirstRow, (int)HAlign.Center, "C"));
			aItemAttributes.Add(new ExportAttribute("po.planned_comment", "", Language.Language.GetLang("LANG_COMMENT"), (int)WS.BelowFirstRow, (int)HAlign.Center, "C"));

			// The C# literal yields E'\'' in SQL, which PostgreSQL reads as one single-quote
			// character. For occurrences without a sub-article parent, the LEFT JOIN leaves
			// sub_parent NULL, and concatenating with NULL gives NULL, so the cell stays empty.
			aItemAttributes.Add(new ExportAttribute("E'\\''||sub_parent.article_func_no", "main_article_no", Language.Language.GetLang("LANG_SUB_ARTICLE_FOR"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));

			// ea_spec is the counting subquery joined in CreateCombinedTempTable. When no row
			// matches, the count is NULL; NULL > 0 is not true, so the ELSE branch gives the No
			// label.
			cCondition = "CASE WHEN ea_spec.no_ea_spec_changes > 0 THEN '" + Language.Language.GetLang("LANG_YES").Replace("'", "''") + "' ELSE '" + Language.Language.GetLang("LANG_ANSWER_NO").Replace("'", "''") + "' END";
			aItemAttributes.Add(new ExportAttribute(cCondition, "ea_spec_changes", Language.Language.GetLang("LANG_EXISTING_ARTICLE_WITH_DIFFERENT_SPEC"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));


			// po.updated_at may contain null values, so the last change is looked up here.
			// There are no logs for specifications. Instead, a full copy is saved at every new save.
			// When saving, current state is saved to occurrence_version before setting new version. So there might not be a record in 
			// occurrence_version with version_end = 'infinity', and those cases find the last time key in log_occurrence_data.
			cCondition = "(SELECT greatest((SELECT max(version_start) FROM occurrence_version ov WHERE ov.occurrence_id = po.id AND ov.version_end = 'infinity'), (SELECT max(time) FROM log_occurrence_data ov WHERE ov.occurrence_id = po.id)))";
			// PostgreSQL's greatest ignores NULL arguments, so if only one of the two subqueries
			// finds a time, that time is used. If neither finds one, the result is NULL.
			aItemAttributes.Add(new ExportAttribute(cCondition, "last_changed", Language.Language.GetLang("LANG_LAST_CHANGED"), (int)WS.BelowSecondRow, (int)HAlign.Center, "DT"));

			// These columns read aa, which is always joined, and tender_order, which
			// CreateCombinedTempTable joins under this same condition.
			if (oProject.User.ConsignationRights < 4 || oProject.User.TenderRights < 4)
			{
				aItemAttributes.Add(new ExportAttribute("aa.article_no", "supplier_article_no", Language.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO_LONG"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.article_name", "", Language.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.article_model", "", Language.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Language.Language.GetLang("LANG_MODEL"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.fabricate", "", Language.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Language.Language.GetLang("LANG_MANUFACTURE"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.comment", "", Language.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Language.Language.GetLang("LANG_COMMENT"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.alternative_no", "", Language.Language.GetLang("LANG_ALTERNATIVE_TO_NO"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.oa_status", "", Language.Language.GetLang("LANG_ARTICLE_SPEC_STATUS"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.agreement_no", "", Language.Language.GetLang("LANG_AGREEMENT_NO"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.agreement_name", "", Language.Language.GetLang("LANG_AGREEMENT_NAME"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("aa.supplier_name", "", Language.Language.GetLang("LANG_SUPPLIER"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("tender_order.no", "order_no", Language.Language.GetLang("LANG_ORDER_NO"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
				aItemAttributes.Add(new ExportAttribute("tender_order.name", "order_name", Language.Language.GetLang("LANG_ORDER_NAME"), (int)WS.BelowSecondRow, (int)HAlign.Center, "C"));
			
				// oa_full is joined only when TenderRights is below 4, so the columns that use it
				// need this narrower check.
				if (oProject.User.TenderRights < 4)
				{
					// COALESCE takes the first non-NULL branch. With a part-of article 100,
					// part-of alternative 2 and offered article number X, the result is 100.2/X.
					// With no part-of article, article 200 and alternative 3, it is 200.3. Without
					// an offered article it is 200, and with nothing at all it is '-'. A NULL
					// alternative inside the first branch becomes '' and a missing
					// oa_full.article_no becomes '-', so that branch never turns NULL just because
					// of them.
					cCondition = "COALESCE(part_of_a.article_func_no||COALESCE('.'||part_of_oa.alternative_no,'')||'/'||COALESCE(oa_full.article_no,'-'),article.article_func_no||'.'||oa_full.alternative_no,article.article_func_no,'-')";
					aItemAttributes.Add(new ExportAttribute(cCondition, "article_func_no", Language.Language.GetLang("LANG_ARTICLE_NO"), (int)WS.FirstRow, (int)HAlign.Center, "C"));
					// The sort key repeats the same expression, so rows are ordered by the
					// displayed composite number rather than by the plain article number.
					aOrderKeys = new __Array("r.room_func_no", "COALESCE(part_of_a.article_func_no||COALESCE('.'||part_of_oa.alternative_no,'')||'/'||COALESCE(oa_full.article_no,'-'),article.article_func_no||'.'||oa_full.alternative_no,article.article_func_no,'-')","po.quantity_id");
					// The header is the agreed label followed by the price label in lower case.
					aItemAttributes.Add(new ExportAttribute("oa_full.price", "agreed_price", Language.Language.GetLang("LANG_AGREED") + " " + VulcanRTFuncs.Functions.Lower(Language.Language.GetLang("LANG_PRICE")), (int)WS.BelowSecondRow, (int)HAlign.Center, "Price"));
							
				}
			}
		}

		/// <summary>
		/// Builds the SELECT from the configuration and the order keys. FROM is purchase_occurrence
		/// plus the joins that the user's rights and the exporters' flags require. WHERE is made
		/// from the specification clauses, the room link and the export options. The statement is
		/// then run as CREATE TEMP TABLE. On failure it logs, closes the query and returns false;
		/// on success it records the table in aTmpTables and returns true.
		/// </summary>
		protected sealed override Boolean CreateCombinedTempTable(ExportConfiguration oConfig, string cRoomTmpTable, string cRoomDynFlatTable, string cArticleTmpTable, string cArticleDynFlatTable, string cOccurrenceDynFlatTable, string cTmpDataToExcelTable)
		{
			Boolean lReturn;
			string cFromAndJoin = "";
			string cQuery = "";
			string cSelectClause = "";
			string cWhereClause = "";
			__Array aArticleParams;
			__Array aQueryParams = new __Array();
			__Array aRoomParams;
			__Array aParams;

			aRoomParams = oRoomExporter.SpecificationParams;
			aArticleParams = oArticleExporter.SpecificationParams;
			
			cSelectClause += "SELECT "+oConfig.BuildSelectClause() + BuildOrderKeysSelectClause();

			// This ? is the first placeholder in the statement, so the project number leads
			// aParams.
			cFromAndJoin = " FROM purchase_occurrence('all-only-room', 0, ?) po";
			// USING matches on both offered_article_id and agreement_id.
			cFromAndJoin += " LEFT JOIN agreement_article aa USING (offered_article_id, agreement_id)";
			cFromAndJoin += " LEFT JOIN article sub_parent ON (po.sub_article_parent_id = sub_parent.article_id)";
			cFromAndJoin += " LEFT JOIN offered_article_limited part_of_oa ON (aa.part_of=part_of_oa.offered_article_id)";
			cFromAndJoin += " LEFT JOIN article part_of_a ON (part_of_oa.article_id= part_of_a.article_id)";
			cFromAndJoin += " LEFT JOIN equipment_list_type elt ON (elt.id = po.equipment_list_type_id)";

			// Added under the same rights condition that adds the order_no and order_name columns.
			if (oProject.User.ConsignationRights < 4 || oProject.User.TenderRights < 4)
			{
				cFromAndJoin += " LEFT JOIN tender_order tender_order USING (order_id)";
			}

			// Supplies the composite article number and the agreed price, which are selected only
			// when TenderRights is below 4.
			if (oProject.User.TenderRights < 4)
			{
				cFromAndJoin += " LEFT JOIN offered_article oa_full ON (aa.offered_article_id=oa_full.offered_article_id) ";
				
			}
			// This query is heavy. Count the number of variations for each quantity, room and article pair in a subquery and LEFT JOIN the result.
			// This way, only the necessary rows are counted.
			cFromAndJoin += " LEFT JOIN (SELECT quantity_id, room_id, article_id, count(*) AS no_ea_spec_changes " +
							" FROM article_existing_equipment JOIN existing_article_data ON existing_article_id = id" +
							" WHERE room_id IS NOT NULL " +
							" GROUP BY quantity_id, room_id, article_id) AS ea_spec ON (ea_spec.quantity_id = po.quantity_id AND ea_spec.room_id = po.room_id AND ea_spec.article_id = po.article_id) ";
			
			// When ItemWhereClause is false, LEFT JOIN keeps every occurrence even if its article
			// is missing from the article temp table. The inner joins in the else branch instead
			// drop occurrences whose article is not there.
			if (!oArticleExporter.ItemWhereClause)
			{
				cFromAndJoin += " LEFT JOIN " + cArticleTmpTable + " a ON (po.article_id=a.article_id)";
				cFromAndJoin += " LEFT JOIN article ON (a.article_id=article.article_id) LEFT JOIN article_tender_structure ts ON (ts.level_id=article.tender_id)";
			}
			// Om tabellen article adderas i where-klausulen, så hittar inte vissa artiklar med
			// tender_id = 0 någon rad i ts. Därför bygger vi i stället på denna join om where-klausulen ska innehålla artikelvillkor.
			else
			{
				cFromAndJoin += " JOIN " + cArticleTmpTable + " a ON (po.article_id=a.article_id)";
				cFromAndJoin += " JOIN article ON (a.article_id=article.article_id) LEFT JOIN article_tender_structure ts ON (ts.level_id=article.tender_id)";
			}

			if (oArticleExporter.DynDataRestriction || oArticleExporter.IncludeDynData)
			{
				// An occurrence with an offered article matches on id2. One without an offered
				// article matches the article's own row that has no id2.
				cFromAndJoin += " LEFT JOIN " + cArticleDynFlatTable + " d2 ON ((d2.id2=po.offered_article_id) OR (d2.id=article.article_id AND po.offered_article_id IS NULL AND d2.id2 IS NULL))";
			}

			if (lIncludeDynData)
			{
				// Matches on room, article and quantity through id, id2 and id3, the three keys of
				// the table that CreateOccurrenceDynDataTable creates with key count 3.
				cFromAndJoin += " LEFT JOIN " + cOccurrenceDynFlatTable + " ai ON (ai.id = po.room_id AND ai.id2 = po.article_id AND ai.id3 = po.quantity_id)";
			}

			// In PostgreSQL the comma binds more loosely than explicit JOINs, so the earlier ON
			// clauses cannot see r. The link po.room_id=r.id is therefore added to WHERE. The
			// NATURAL JOIN with rs limits rooms to those in the room temp table.
			cFromAndJoin += ", " + cRoomTmpTable + " rs NATURAL JOIN room r ";

			if (oRoomExporter.DynDataRestriction || oRoomExporter.IncludeDynData)
			{
				// An inner join, so rooms with no row in the room dynamic flat table are dropped.
				cFromAndJoin += " JOIN " + cRoomDynFlatTable + " d1 ON d1.id=r.id";
			}

			// Joins the two specification clauses with AND when both are present, or uses
			// whichever one is present.
			if (!oRoomExporter.SpecificationWhereClause.Empty() && !oArticleExporter.SpecificationWhereClause.Empty())
			{
				cWhereClause = " WHERE " + oRoomExporter.SpecificationWhereClause + " AND " + oArticleExporter.SpecificationWhereClause;
			}
			else if (!oRoomExporter.SpecificationWhereClause.Empty())
			{
				cWhereClause = " WHERE " + oRoomExporter.SpecificationWhereClause;
			}
			else if (!oArticleExporter.SpecificationWhereClause.Empty())
			{
				cWhereClause = " WHERE " + oArticleExporter.SpecificationWhereClause;
			}

			// Makes sure the room link is always added. With no specification clauses the result
			// is " WHERE (po.room_id=r.id)".
			if (cWhereClause.Empty())
			{
				cWhereClause = " WHERE ";
			}
			else
			{
				cWhereClause += " AND ";
			}
			cWhereClause += "(po.room_id=r.id)";

			foreach (ExportOption oOption in oConfig.ExportOptions)
			{
				if (oOption.Label == "NoSubArticles")
				{
					// Sub-articles are excluded only when the value is a logic true. The explicit
					// IS NULL keeps rows with no table_name, because NULL != 'x' yields NULL and
					// would drop them.
					if (VulcanRTFuncs.Functions.IsLogic(new __Usual(oOption.Value)) && Convert.ToBoolean(oOption.Value))
					{
						cWhereClause += " AND (po.table_name != 'article_sub_article' OR po.table_name IS NULL)";
					}
				}
				else if (oOption.Label == "EquipmentList")
				{
					// The value is a comma-separated list of equipment list type ids, turned into
					// a condition on elt.id. Its parameters go into aQueryParams, which are bound
					// last.
					cWhereClause += " AND " + global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(global::Library.Functions.SplitString((string)oOption.Value, ","), "elt.id", aQueryParams);
				}
			}

			cResultOrderClause = BuildResultOrderClause(oConfig);

			// Placeholders are positional, so the merge order must follow their order in the text:
			// the project number in FROM, then the room clause, then the article clause, then the
			// EquipmentList condition.
			aParams = new __Array(oProject.Number);
			aParams = global::Library.Functions.ArrayMerge(aParams, aRoomParams);
			aParams = global::Library.Functions.ArrayMerge(aParams, aArticleParams);
			aParams = global::Library.Functions.ArrayMerge(aParams, aQueryParams);

			cQuery = "CREATE TEMP TABLE " + cTmpDataToExcelTable + " AS " + 
				cSelectClause + cFromAndJoin + cWhereClause;
			
			SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);

			if (!oQuery.Success)
			{
				global::Library.Functions.DebugOutput("RoomEquipmentExcelExporter:CreateCombinedTempTable() Unable to create combined tmp table");
				oQuery.Close();
				lReturn = false;
			}
			else
			{
				// Only a table that was actually created is recorded for later cleanup.
				aTmpTables.Add(cTmpDataToExcelTable);
				oQuery.Close();
				lReturn = true;
			}
			return lReturn;
		}
		/// <summary>
		/// Runs in two steps. It first creates a flat table keyed by three ids, then fills it. If
		/// creation fails, the fill is not attempted. If the fill fails, the table is already in
		/// aTmpTables and the method returns false.
		/// </summary>
		protected sealed override Boolean CreateOccurrenceDynDataTable(string cTmpOccurrenceDynDataTableName)
		{
			Boolean lReturn;
			SQLQuery oQuery;
			string cQuery;

			// Inside the SQL literal passed to the function, ''I'' becomes 'I', so the join text
			// reaches create_flat_temp_table with its quotes intact.
			cQuery = "SELECT create_flat_temp_table(?, 'article_field', '" + cTablePrefix + "', 3, " +
				"'JOIN article_group_element e ON (field.flag_no = e.flag_no AND field.group_no = e.group_no AND " +
			                                  "field.group_element_no = e.group_element_no AND e.element_type=''I'')')";
			oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(cTmpOccurrenceDynDataTableName));
			if (!oQuery.Success)
			{
				global::Library.Functions.DebugOutput("RoomEquipmentExcelExporter:CreateOccurrenceDynDataTable() Unable to create tmp occurrence dyn data table - aborting");
				oQuery.Close();
				lReturn = false;
			}
			else
			{
				oQuery.Close();
				aTmpTables.Add(cTmpOccurrenceDynDataTableName);
				// Calls the fill function once for each distinct room, article and quantity in
				// article_room_quantity_data, but only for rooms and articles found in
				// TEMP_ROOM_TABLE and TEMP_ARTICLE_TABLE. The {0} and {1} placeholders are filled
				// by string.Format below, and ORDER BY fixes the order of the calls.
				cQuery = "SELECT fill_flat_article_room_quantity_temp_table(room_id, article_id, quantity_id, '" + cTmpOccurrenceDynDataTableName + "', false) " +
				    "FROM (SELECT DISTINCT d.room_id, d.article_id, d.quantity_id FROM article_room_quantity_data d " +
				        "JOIN {0} r ON (d.room_id = r.id) " +
				        "JOIN {1} a ON (d.article_id = a.id) " +
				    "ORDER BY room_id, article_id, quantity_id) AS foo";

				cQuery = string.Format(cQuery, TEMP_ROOM_TABLE, TEMP_ARTICLE_TABLE);
				oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array());
					
				if (!oQuery.Success)
				{
					global::Library.Functions.DebugOutput("RoomEquipmentExcelExporter:CreateOccurrenceDynDataTable() Unable to fill dyn data tmp table");
					oQuery.Close();
					lReturn = false;
				}
				else
				{
					oQuery.Close();
					lReturn = true;
				}
			}
			return lReturn;
		}
	}
}
