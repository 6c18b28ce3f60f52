/*
 * Shared setup for the purchase cache managers: the name, flags, relation names, dependent data
 * tables and the common field column list. It leaves the four queries to its subclasses. Both
 * subclasses use the tender window cache and the same confirmation text.
 */
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	public class PurchaseCommonCacheManager : DynamicCacheManager
	{
		/// <summary>
		/// Field column list ending in a space. The base constructor fills it before any subclass
		/// constructor body runs, so subclasses can append their own FROM clause.
		/// </summary>
		protected string      cQueryFieldSelectPart             = "";
		public PurchaseCommonCacheManager(params Vulcan.__Usual[] a) : base() 
		{
			cName                        = Language.Language.GetLang("LANG_PURCHASE");
			// Tab drawing is off for purchase, while placement is on.
			lDrawTab                  = false;
			lUsePlacement              = true;
			cQueryFieldSelectPart      = "SELECT field_no,group_element_no,group_no,flag_no,description,type,default_num,default_logic,default_char,data_enum,disabled_by,gui_num,gui_logic,gui_char,is_gui,field_label,field_position,field_label_show,read_only,calculate_func,calculate_field,ifc_propertyset_name,ifc_property_name,width,height,owner_alignment,guid,data_type ";

			cFlagRel				  = "purchase_flag";
			cGroupRel			  = "purchase_group";
			cGroupElementRel = "purchase_group_element";
			cFieldRel				  = "purchase_field";

			// The five purchase data tables are the dependent tables for both subclasses.
			aDataDependantTables		= new Vulcan.__Array(new Vulcan.__Usual[] {
												"agreement_data",
												"offer_data",
												"order_data",
												"tender_data",
												"tender_group_data" });
		}
		
		override public WindowCache GetCache(AppData oAppData)  { return oAppData.TenderWindowCache; }
		public override void InvalidateCache(AppData oAppData)  { oAppData.InvalidateTenderWindowCache(); }
		public override string GetConfirmSavingCacheString(params Vulcan.__Usual[] a) { return Language.Language.GetLang("LANG_CONFIRM_SAVING_DYNAMIC_GUI_FOR_PURCHASE"); }
}
}
