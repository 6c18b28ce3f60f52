/*
 * Configures the dynamic GUI cache for function programs. It sets the four queries that read the
 * flag, group, group element and field tables, the matching relation names and the dependent data
 * tables. GetCache and InvalidateCache route to the function-program window cache in AppData. Each
 * query sorts by the key chain down to its own level, so rows arrive grouped under their parent
 * keys.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	public class FunctionProgramCacheManager : DynamicCacheManager
	{
		public FunctionProgramCacheManager(params Vulcan.__Usual[] a) : base() 
		{
			// "true AS enable" marks every flag as enabled, unlike the RFP and surface-treatment
			// managers, which ask a database function for each flag.
			cQueryFlag  				= "SELECT *, true AS enable FROM function_program_flag ORDER BY flag_no";
			cQueryGroup   				= "SELECT * FROM function_program_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM function_program_group_element ORDER BY flag_no, group_no, group_element_no";
			// The field columns are listed explicitly, and the sort runs flag_no, group_no,
			// group_element_no, field_no.
			cQueryField    		 		= "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type"
                                          + " FROM function_program_field"
                                          + " ORDER BY flag_no, group_no, group_element_no, field_no";
            cName                       = Language.Language.GetLang("LANG_FUNCTION_PROGRAM");
            lDrawTab                    = true;
			// Unlike the RFP and report managers, this one switches placement on.
			lUsePlacement				= true;

			cFlagRel			 		= "function_program_flag";
			cGroupRel			         = "function_program_group";
			cGroupElementRel	  = "function_program_group_element";
			cFieldRel			         = "function_program_field";

			// Only these two tables go to the base class as data-dependent tables.
			aDataDependantTables		= new Vulcan.__Array(new Vulcan.__Usual[] {
												"function_program_data_function_structure",
                                                "function_program_data_project" });
		}

		override public WindowCache GetCache(AppData oAppData)  { return oAppData.FunctionProgramWindowCache; }
		public override void InvalidateCache(AppData oAppData)  { oAppData.InvalidateFunctionProgramWindowCache(); }
		public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a) { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_FUNCTION_PROGRAM"); }
	}
}
