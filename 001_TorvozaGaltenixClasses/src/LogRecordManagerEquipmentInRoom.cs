/*
 * Shows the room equipment quantity log for one equipment list. One instance can exist per list,
 * all reading log_article_room_quantity. Each tags its rows with its LogTableUnique, so
 * BuildLogRecord of one instance skips rows queried by another. GetLogQuery limits rows to the
 * current project and to this list, and BuildLogRecord turns the matching rows into LogRecordRoom
 * objects.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerEquipmentInRoom : LogRecordManagerRoomLogs
	{
		/// <summary>
		/// Taken from the second constructor argument; it is null when that argument is missing or
		/// is not an EquipmentListType.
		/// </summary>
		protected EquipmentListType oListType;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "oListType" })]
		public LogRecordManagerEquipmentInRoom(params __Usual[] aArgs) : base(aArgs)
		{
			// The room's equipment of one equipment list; the list's id keeps the rows of managers
			// of other lists apart (LogTableUnique).
			oListType = aArgs != null && aArgs.Length > 1 ? __Usual.ToObject(aArgs[1]) as EquipmentListType : null;
			cLogName = Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT");
			cLogTable = "log_article_room_quantity";
			// For list id 12, the unique id is '12', LogTableUnique becomes
			// 'log_article_room_quantity_12' and the sub type becomes
			// 'ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT12'.
			cLogUniqueId = oListType == null ? "" : oListType.Id.ToString();
			cLogViewSubType = "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT" + cLogUniqueId;
		}

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
			// Comparing with LogTableUnique rather than cLogTable keeps out the rows of managers
			// for other lists that share the same log table.
			if (cLogTable != LogTableUnique)
			{
				return;
			}

			var o_log_record = new LogRecordRoom((int)((cSQLSelect)oQuery).FieldGetByName("log_id"), oProject, this.cLogTable, cLogName);
			if (o_log_record.Load(oQuery))
			{
				o_log_record.Editable = this.oProject.User.HasPermission(PermissionEntryType.EEQUIPMENTINROOM, global::Classes.Functions.ePerm_EditOrCreate);
				VulcanRTFuncs.Functions.AAdd(aRes, o_log_record);
			}
		}

		public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			var a_query =	new __Array(new __Usual[0]);

			var s_select	=	"";
			var s_from		=	"";
			var s_where		=	"";
			__Array a_param;

			var v_nkkn = "";
			// The field is the log field plus ' - ', followed by the action, with a null part
			// replaced by ''. For example, field 'qty' with a null action gives 'qty - ', and both
			// null give ''.
			v_nkkn = "coalesce(log.field || ' - ', '') || coalesce(log.action, '')";

			s_select =	"SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, " +
				"r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, " +
				"room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
				" , '%1' as tablename " +
				" , log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note ";
			s_select += ", log.change_list, cl.name as cl_name ";
			// The flag, group, element and field numbers are empty strings because this log has no
			// dynamic field structure; the columns keep the row in line with the other room
			// managers' column list.
			s_select += ", log.room_id as room, '' as flag_no, '' as group_no, '' as group_element_no, '' as field_no, " + v_nkkn + " as field, log.action as action ";

			// Inner joins drop log rows whose room or room level no longer exists.
			s_from 	=	"FROM log_article_room_quantity log " +
				"JOIN room r ON r.id=log.room_id " +
				"JOIN room_function_structure f ON r.level=f.id ";

			s_from  +=	" LEFT JOIN change_list cl ON cl.id = log.change_list ";

			a_param	=	new __Array(new __Usual[0]);

			s_from	+=	oRestriction.FromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.FromParams);

			s_from	+=	oRestriction.LeftFromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.LeftFromParams);

			// The fixed condition takes two parameters, added right after the restriction's from
			// parameters so the order matches the placeholders.
			s_where = " WHERE f.project_id = ? AND log.equipment_list_type_id = ? ";

			VulcanRTFuncs.Functions.AAdd(a_param, oProject.Number);
			VulcanRTFuncs.Functions.AAdd(a_param, oListType.Id);

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				s_where		+=    " AND " + oRestriction.WherePart;

				global::Library.Functions.AAppend(a_param, oRestriction.WhereParams);
			}

			// The select's '%1' tablename goes through StringMerge together with LogTableUnique,
			// the value that BuildLogRecord later compares against.
			VulcanRTFuncs.Functions.AAdd(a_query, new __Array(new __Usual[] { global::Library.Functions.StringMerge(s_select, LogTableUnique), s_from, s_where, a_param }));

			return a_query;
		}

		/// <summary>
		/// Actions for the filter are read from a separate actions table rather than from the log
		/// table.
		/// </summary>
		public override string LogTableToGetActionsFrom
		{
			get { return "log_article_room_quantity_actions"; }
		}
	}
}
