/*
 * Configures the dynamic GUI cache for the tdb tables. It sets the four queries, with every flag
 * enabled, and the relation names. It also sets three dependent data tables for components,
 * standard components and systems. GetCache and InvalidateCache route to AppData's Tida window
 * cache.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	public class TidaCacheManager : DynamicCacheManager
	{
		public TidaCacheManager(params Vulcan.__Usual[] a) : base()
		{
			// The source tables use the tdb_ prefix, while the name, caches and language keys say
			// Tida.
			cQueryFlag                 = "SELECT *, true AS enable FROM tdb_flag ORDER BY flag_no";
			cQueryGroup          = "SELECT * FROM tdb_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM tdb_group_element ORDER BY flag_no, group_no, group_element_no";
			cQueryField            = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type"
                                          + "  FROM tdb_field"
                                          + " ORDER BY flag_no, group_no, group_element_no, field_no";
            cName                        = Language.Language.GetLang("LANG_TIDA");
			// Tabs are drawn and placement is used, as in the function-program manager.
			lDrawTab                     = true;
			lUsePlacement                = true;
			// This is the only manager here that sets lPlacementNotNull.
			lPlacementNotNull            = true;
			cFlagRel                     = "tdb_flag";
			cGroupRel                    = "tdb_group";
			cGroupElementRel	         = "tdb_group_element";
			cFieldRel                    = "tdb_field";

			// Dependent data tables for components, standard components and systems.
			aDataDependantTables		= new Vulcan.__Array(new Vulcan.__Usual[] {
										// Associated tables
										"tdb_data_component",
										"tdb_data_standard_component",
										"tdb_data_system" });
		}

		override public WindowCache GetCache(AppData oAppData)  { return oAppData.TidaWindowCache; }
		public override void InvalidateCache(AppData oAppData)  { oAppData.InvalidateTidaWindowCache(); }
		public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a) { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_TIDA"); }
	}
}
