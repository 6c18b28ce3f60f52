/*
 * Two managers share the rows of log_room and split them by whether the room still exists.
 * LogRecordManagerRoomHistory joins the room table and builds only rows that have a room id.
 * LogRecordManagerDeletedRoomHistory selects rows whose room is no longer in the room table, fills
 * the room columns with nulls and builds only rows without an id. Both tag rows with the same
 * 'log_room' table name, so the id column is what keeps each manager from building the other's
 * rows. Each also returns its own action source scoped to existing or deleted rooms.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerRoomHistory : LogRecordManagerRoomLogs
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public LogRecordManagerRoomHistory(params __Usual[] aArgs) : base(aArgs)
		{
			// The log window's "Log" column of the room's own rows (as the other managers name theirs).
			cLogName = Language.Language.GetLang("LANG_ROOM");
		}

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
			// Rows of deleted rooms also arrive as 'log_room' but with an empty id; those are left
			// to LogRecordManagerDeletedRoomHistory.
			if (cLogTable != "log_room" || ((cSQLSelect)oQuery).FieldGetByName("id") == default)
			{
				return;
			}

			// The literal 'log_room' is passed because both managers' rows come from that table.
			var o_log_record = new LogRecordRoom((int)((cSQLSelect)oQuery).FieldGetByName("log_id"), oProject, "log_room", cLogName);
			if (o_log_record.Load(oQuery))
			{
				o_log_record.Editable = this.oProject.User.HasPermission(PermissionEntryType.EROOM, global::Classes.Functions.ePerm_EditOrCreate);
				VulcanRTFuncs.Functions.AAdd(aRes, o_log_record);
			}
		}

		/// <summary>
		/// This is a from fragment rather than a bare table name; its inner join limits actions to
		/// rows of rooms that still exist.
		/// </summary>
		public override string LogTableToGetActionsFrom
		{
			get { return "log_room log JOIN room r ON r.id=log.room"; }
		}

		public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			__Array a_query;

			var s_select	=	"";
			var s_from		=	"";
			var s_where		=	"";
			__Array a_param;

			var v_nkkn = "";
			// The field is the action, plus ' - ' and the field when the field is non-empty;
			// 'insert' with 'name' gives 'insert - name'. A null action makes the whole value
			// null.
			v_nkkn = "log.action || CASE WHEN length(field) > 0 THEN ' - ' || field ELSE '' END";

			s_select =	"SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, " +
				"r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, " +
				"room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
				" , 'log_room' as tablename " +
				" , log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note ";
			s_select += ", log.change_list, cl.name as cl_name ";
			s_select += ", log.room, '' as flag_no, '' as group_no, '' as group_element_no, '' as field_no, " + v_nkkn + " as field, log.action as action ";

			// Inner joins keep only log rows whose room and room level still exist.
			s_from 	=	"FROM log_room log " +
				"JOIN room r ON r.id=log.room " +
				"JOIN room_function_structure f ON r.level=f.id ";

			s_from  +=	"LEFT JOIN change_list cl ON cl.id = log.change_list ";

			a_param	=	new __Array(new __Usual[0]);

			s_from	+=	oRestriction.FromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.FromParams);

			s_from	+=	oRestriction.LeftFromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.LeftFromParams);

			// The project placeholder follows the restriction's from parameters in the parameter
			// array.
			s_where += " WHERE f.project_id = ? ";

			VulcanRTFuncs.Functions.AAdd(a_param, oProject.Number);

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				s_where		+=    " AND " + oRestriction.WherePart;

				global::Library.Functions.AAppend(a_param, oRestriction.WhereParams);
			}

			a_query   = new __Array(new __Usual[] { new __Array(new __Usual[] { s_select, s_from, s_where, a_param }) });

			return a_query;
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerDeletedRoomHistory : LogRecordManagerRoomLogs
	{
		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
			// The inverse test: only rows with an empty id are built here, and the deleted-room
			// select always produces such rows.
			if (cLogTable != "log_room" || ((cSQLSelect)oQuery).FieldGetByName("id") != default)
			{
				return;
			}

			var o_log_record = new LogRecordRoom((int)((cSQLSelect)oQuery).FieldGetByName("log_id"), oProject, "log_room", cLogName);
			if (o_log_record.Load(oQuery))
			{
				o_log_record.Editable = this.oProject.User.HasPermission(PermissionEntryType.EROOM, global::Classes.Functions.ePerm_EditOrCreate);
				VulcanRTFuncs.Functions.AAdd(aRes, o_log_record);
			}
		}

		public override string LogTableToGetActionsFrom
		{
			// The WHERE in this fragment limits actions to rows of rooms that are no longer
			// present.
			get { return "log_room log WHERE room NOT IN (SELECT id FROM room)"; }
		}

		public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			__Array a_query;

			var s_select	=	"";
			var s_from		=	"";
			var s_where		=	"";
			__Array a_param;

			var v_nkkn = "";
			v_nkkn = "log.action || CASE WHEN length(field) > 0 THEN ' - ' || field ELSE '' END";

			// Every room column is null except three. room_func_no carries the deleted room's id
			// as text, room_surface_treatment_type_text carries the translated deleted label, and
			// hasanyequipmentlists is 'f'. Quotes in the label are doubled to keep it a valid SQL
			// literal, and a null label becomes ''.
			s_select =	"SELECT null as id, null as name, null as created, null as created_by, null as rfp_created, null as rfp_created_by, null as equipment_created, null as equipment_created_by, " +
				"text(log.room) as room_func_no, null as level, null as no, null as rfp_type, null as rfp_standard_room, null as drawing_no, null as drawing_name, " +
				"null as arcitect_no, null as user_room_no, null as programmed_sqm, null as actual_sqm, null as deleted, null as description, null as room_note, " +
				"null as treatment_circumference, null as treatment_height, null as room_surface_treatment_type, null as room_surface_treatment_created, null as room_surface_treatment_created_by, null as room_surface_treatment_standard_room, " +
				"null as wall_area_deduction, null as room_rfp_type, '" + (Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETED") ?? "").Replace("'", "''") + "' as room_surface_treatment_type_text, null as gross_net_factor, 'f' as hasanyequipmentlists" +
				", 'log_room' as tablename " +
				", log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note ";
			s_select += ", log.change_list, cl.name as cl_name ";
			s_select += ", log.room, '' as flag_no, '' as group_no, '' as group_element_no, '' as field_no, " + v_nkkn + " as field, log.action as action ";

			// The room join is a left join because these rooms are gone, so each row comes from
			// the log alone.
			s_from 	=	"FROM log_room log " +
				"LEFT JOIN room r ON r.id=log.room ";

			s_from  +=	"LEFT JOIN change_list cl ON cl.id = log.change_list ";

			a_param	=	new __Array(new __Usual[0]);

			s_from	+=	oRestriction.FromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.FromParams);

			s_from	+=	oRestriction.LeftFromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.LeftFromParams);

			// Rows are chosen by room id alone and this condition has no parameter, so the
			// restriction's where parameters follow directly after its from parameters.
			s_where += " WHERE log.room NOT IN (SELECT id FROM room)";

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				s_where		+=    " AND " + oRestriction.WherePart;

				global::Library.Functions.AAppend(a_param, oRestriction.WhereParams);
			}

			// Same one-set result shape as the room history query, so both managers' rows can be
			// read the same way.
			a_query   = new __Array(new __Usual[] { new __Array(new __Usual[] { s_select, s_from, s_where, a_param }) });

			return a_query;
		}
	}
}
