/*
 * Configures the dynamic GUI cache for RFP data. It sets the flag, group, group element and field
 * queries, the relation names and three dependent data tables. GetCache and InvalidateCache go to
 * AppData's RFP window cache.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	public class RFPCacheManager : DynamicCacheManager
	{
		public RFPCacheManager(params Vulcan.__Usual[] a) : base()
		{
			// The enable column is computed per flag by the database function
			// can_access_this_rfp_flag, so some flags may come back disabled.
			cQueryFlag				   = "SELECT *, can_access_this_rfp_flag(flag_no) AS enable FROM rfp_flag ORDER BY flag_no";
			cQueryGroup    		   = "SELECT * FROM rfp_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM rfp_group_element ORDER BY flag_no, group_no, group_element_no";
			cQueryField		       = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type"
                                         + "  FROM rfp_field"
                                         + " ORDER BY flag_no, group_no, group_element_no, field_no";
            cName 		  	       = Language.Language.GetLang("LANG_RFP");
            // Tabs are drawn, and lUsePlacement is not set here, unlike the function-program and
            // purchase managers.
            lDrawTab				   = true;
			cFlagRel		     	       = "rfp_flag";
			cGroupRel		  	       = "rfp_group";
			cGroupElementRel   = "rfp_group_element";
			cFieldRel	         	   = "rfp_field";

			// RFP data lives in three tables, for rooms, standard rooms and zones.
			aDataDependantTables		= new Vulcan.__Array(new Vulcan.__Usual[] {
											    "rfp_data_room",
											    "rfp_data_std_room",
											    "rfp_data_zone" });
		}
		override public WindowCache GetCache(AppData oAppData) { return oAppData.RFPWindowCache; }
		/// <summary>
		/// Clears the RFP window cache in AppData.
		/// </summary>
		public override void		InvalidateCache(AppData oAppData) { oAppData.InvalidateRFPWindowCache(); }
		public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a) { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_RFP"); }
     }
}
