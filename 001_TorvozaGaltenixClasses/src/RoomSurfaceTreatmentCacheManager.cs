/*
 * Configures the dynamic GUI cache for room surface treatments. It sets the four queries, the
 * relation names and the room and standard-room data tables. The enable column for each flag comes
 * from a database function. The field query turns the stored function reference into a function
 * name before the base class reads it. GetCache and InvalidateCache use AppData's
 * room-surface-treatment window cache.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	public class RoomSurfaceTreatmentCacheManager : DynamicCacheManager
	{
		public RoomSurfaceTreatmentCacheManager(params Vulcan.__Usual[] a) : base()
		{
			// The enable column comes from can_access_this_room_surface_treatment_flag(flag_no).
			cQueryFlag				   = "SELECT *, can_access_this_room_surface_treatment_flag(flag_no) AS enable FROM room_surface_treatment_flag ORDER BY flag_no";
			cQueryGroup    		   = "SELECT * FROM room_surface_treatment_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM room_surface_treatment_group_element ORDER BY flag_no, group_no, group_element_no";
			// calculate_func holds a pg_proc oid. The LEFT JOIN replaces it with the function's
			// proname under the same column name, so a field with no function gets NULL and is
			// still returned. width, height and owner_alignment come after field_no in the sort,
			// as extra tie-breakers.
			cQueryField		       = "SELECT field_no, group_element_no, group_no, flag_no, description, type, default_num, default_logic, default_char, data_enum, disabled_by, gui_num, gui_logic, gui_char, is_gui, field_label, field_position, field_label_show, read_only, calculate_field, proname as calculate_func, ifc_propertyset_name, ifc_property_name, width, height, owner_alignment, guid, data_type"
		                                                             + " FROM room_surface_treatment_field"
		                                                             + " LEFT JOIN pg_proc c ON (c.oid = calculate_func) "
		                                                             + " ORDER BY flag_no, group_no, group_element_no, field_no, width, height, owner_alignment";
            cName       	  	       = Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT");
            lDrawTab				   = true;
			cFlagRel			       = "room_surface_treatment_flag";
			cGroupRel		  	       = "room_surface_treatment_group";
			cGroupElementRel   = "room_surface_treatment_group_element";
			cFieldRel			       = "room_surface_treatment_field";

			// Two dependent tables: room data and standard-room data.
			aDataDependantTables		= new Vulcan.__Array(new Vulcan.__Usual[] {
												"room_surface_treatment_data_room",
												"room_surface_treatment_data_std_room" });
		}
		override public WindowCache GetCache(AppData oAppData) { return oAppData.RoomSurfaceTreatmentWindowCache; }
		public override void					InvalidateCache(AppData oAppData) { oAppData.InvalidateRoomSurfaceTreatmentWindowCache(); }
		/// <summary>
		/// The confirmation text uses the LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_COVERING key.
		/// </summary>
		public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a) { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_COVERING"); }
	}
}
