/*
 * Configures the dynamic GUI cache for reports. It sets the four queries and the relation names,
 * turns tab drawing off and marks every flag enabled. Unlike the other managers here it sets
 * neither dependent data tables nor placement. GetCache and InvalidateCache use AppData's report
 * window cache.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{ 
	public class ReportCacheManager : DynamicCacheManager
	 {
		public ReportCacheManager(params Vulcan.__Usual[] a) : base()
		{
			// TRUE AS enable makes all report flags enabled.
			cQueryFlag                 = "SELECT *, TRUE AS enable FROM report_flag ORDER BY flag_no";
			cQueryGroup          = "SELECT * FROM report_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM report_group_element ORDER BY flag_no, group_no, group_element_no";
			// The field query uses the same column list and sort order as the function-program and
			// RFP field queries.
			cQueryField            = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type"
                                          + "  FROM report_field"
                                          + " ORDER BY flag_no, group_no, group_element_no, field_no";
            cName                        = Language.Language.GetLang("LANG_REPORTS");
			
			// Reports are shown without tabs, as purchase data is.
			lDrawTab                     = false;
            cFlagRel                     = "report_flag";
			cGroupRel                    = "report_group";
			cGroupElementRel	         = "report_group_element";
			cFieldRel                    = "report_field";
		}
		
		/// <summary>
		/// Returns the report window cache held by AppData.
		/// </summary>
		override public WindowCache GetCache(AppData oAppData)  { return oAppData.ReportWindowCache; }
		public override void InvalidateCache(AppData oAppData)  { oAppData.InvalidateReportWindowCache(); }
		public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a) { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_REPORT"); }
	}
}
