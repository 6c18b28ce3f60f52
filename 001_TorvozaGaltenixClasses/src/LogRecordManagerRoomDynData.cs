/*
 * Base for room logs stored in dynamically structured tables. A derived kind sets cDynTablePrefix,
 * the log table and, optionally, column expressions. GetLogQuery then joins that prefix's flag,
 * group, group element and field tables to the log, the room and its level. The select labels each
 * row with LogTableUnique, which BuildLogRecord requires before building a LogRecordRoom. Optional
 * old and new value expressions replace log.old_value and log.new_value both in the select and in
 * the restriction's where text.
 */
using System.Linq;
using Torvoza.Galtenix.Library;
using System.Runtime.InteropServices;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerRoomDynData : LogRecordManagerRoomLogs
	{
		/// <summary>
		/// With prefix 'x', the from part reads x_flag, x_group, x_group_element and x_field.
		/// </summary>
		protected string cDynTablePrefix;
		/// <summary>
		/// When set, these are aliased as old_value and new_value in the select and replace the log
		/// columns in the where text.
		/// </summary>
		protected string cOldValueField;
		protected string cNewValueField;
		/// <summary>
		/// An SQL expression put in front of the label, separated by ' - '.
		/// </summary>
		protected string cFieldPrefixClause;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public LogRecordManagerRoomDynData(params __Usual[] aArgs) : base(aArgs)
		{
			// The kinds name their dynamic tables (cDynTablePrefix) and log table; empty column
			// expressions read the log's own old and new value.
			cDynTablePrefix = "";
			cOldValueField = "";
			cNewValueField = "";
			cFieldPrefixClause = "";
		}

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
			// Only rows that the select tagged with this manager's LogTableUnique pass; rows of
			// sibling room managers are skipped.
			if (cLogTable != LogTableUnique)
			{
				return;
			}

			var o_log_record = new LogRecordRoom((int)((cSQLSelect)oQuery).FieldGetByName("log_id"), oProject, this.cLogTable, cLogName);
			if (o_log_record.Load(oQuery))
			{
				// RFP Mengen haben eine eigene Berechtigung, alle anderen Raumdaten die des Raums
				if (cLogViewSubType == "ENUM_LOG_VIEW_SUB_TYPE_RFP")
				{
					o_log_record.Editable = this.oProject.User.HasPermission(PermissionEntryType.EROOM_RFP, global::Classes.Functions.ePerm_EditOrCreate);
				}
				else
				{
					o_log_record.Editable = this.oProject.User.HasPermission(PermissionEntryType.EROOM, global::Classes.Functions.ePerm_EditOrCreate);
				}
				VulcanRTFuncs.Functions.AAdd(aRes, o_log_record);
			}
		}

		private string OldValueField
		{
			// For example, 'v.old' gives 'v.old AS old_value', and an empty value gives
			// 'log.old_value'.
			get { return cOldValueField == "" ? "log.old_value" : cOldValueField + " AS old_value"; }
		}

		private string NewValueField
		{
			get { return cNewValueField == "" ? "log.new_value" : cNewValueField + " AS new_value"; }
		}

		public virtual string FieldPrefixClause
		{
			// Ends in a concatenation so the label expression can follow directly; for example,
			// 'x.name' gives "x.name || ' - ' || ".
			get { return cFieldPrefixClause == "" ? "" : cFieldPrefixClause + " || ' - ' || "; }
		}

		public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			__Array a_query;

			var s_select	=	"";
			var s_from		=	"";
			var s_where		=	"";
			__Array a_param;

			var v_nkkn = "";
			// Non-empty labels are joined with ' - ' and trailing spaces and hyphens are trimmed,
			// so with a prefix clause p the field reads like 'p - Flag - Group'.
			v_nkkn = FieldPrefixClause + " trim(trailing ' - ' from " +
				"CASE WHEN length(flag.name) > 0 THEN flag.name || ' - ' ELSE '' END || " +
					"CASE WHEN length(group_rel.group_label) > 0 THEN group_rel.group_label || ' - ' ELSE '' END || " +
					"CASE WHEN length(element.group_element_label) > 0 THEN element.group_element_label || ' - ' ELSE '' END || " +
					"CASE WHEN length(FIELD.field_label) > 0 THEN FIELD.field_label || ' - ' ELSE '' END)";

			s_select =	"SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, " +
				"r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, " +
				"room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
				" , '" + LogTableUnique + "' as tablename " +
				", log.id as log_id, log.time, log.username, " + OldValueField + ", " + NewValueField + ", log.note ";
			s_select += ", log.change_list, cl.name as cl_name ";
			s_select += ", log.room, log.flag_no, log.group_no, log.group_element_no, log.field_no, " + v_nkkn + " as field, '' as action ";

			// All joins are inner, so log rows without matching flag, group, element and field
			// entries, or whose room or level is gone, are not shown.
			s_from 	=	" FROM " + cDynTablePrefix  + "_flag flag " +
				"JOIN " + cDynTablePrefix + "_group group_rel USING (flag_no) " +
				"JOIN " + cDynTablePrefix + "_group_element element USING (flag_no, group_no) " +
				"JOIN " + cDynTablePrefix + "_field field USING (flag_no, group_no, group_element_no) " +
				"JOIN " + cLogTable + " log USING (flag_no, group_no, group_element_no, field_no) " +
				"JOIN room r ON r.id=log.room " +
				"JOIN room_function_structure f ON r.level=f.id ";

			s_from  +=	"LEFT JOIN change_list cl ON cl.id = log.change_list ";

			a_param	=	new __Array(new __Usual[0]);

			s_from	+=	oRestriction.FromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.FromParams);

			s_from	+=	oRestriction.LeftFromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.LeftFromParams);

			// The project number is appended after the from parameters so its position matches
			// this placeholder.
			s_where = " WHERE f.project_id = ? ";

			VulcanRTFuncs.Functions.AAdd(a_param, oProject.Number);

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				// Bedingungen auf old_value bzw. new_value werden gegen die tatsächliche Spalte verglichen, nicht gegen den Alias
				var s_where_part = oRestriction.WherePart;
				// The replacement is plain text, so every occurrence changes; with cOldValueField
				// 'v.old', 'log.old_value = ?' becomes 'v.old = ?'.
				if (cOldValueField != "" && s_where_part.Contains("log.old_value"))
				{
					s_where_part	=	s_where_part.Replace("log.old_value", cOldValueField);
				}
				if (cNewValueField != "" && s_where_part.Contains("log.new_value"))
				{
					s_where_part	=	s_where_part.Replace("log.new_value", cNewValueField);
				}
				s_where		+=    " AND " + s_where_part;

				global::Library.Functions.AAppend(a_param, oRestriction.WhereParams);
			}
			// Same result shape as the other managers: one set of select, from, where and
			// parameters.
			a_query   = new __Array(new __Usual[] { new __Array(new __Usual[] { s_select, s_from, s_where, a_param }) });

			return a_query;
		}
	}
}
