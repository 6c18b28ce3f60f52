/*
 * Purchase cache manager that loads every purchase flag with no placement filter.
 * PurchaseOnlyCacheManager runs the same queries but drops the consignation placements.
 */
namespace Torvoza.Galtenix.Classes
{
	public class PurchaseAndConsignationCacheManager : PurchaseCommonCacheManager
	{
		public PurchaseAndConsignationCacheManager(params Vulcan.__Usual[] a) : base()
		{
			cQueryFlag  					= "SELECT *, TRUE AS enable FROM purchase_flag ORDER BY flag_no";
			cQueryGroup   				= "SELECT * FROM purchase_group ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM purchase_group_element ORDER BY flag_no, group_no, group_element_no";
			// Uses cQueryFieldSelectPart, which the base constructor has already set; its trailing
			// space separates it from "FROM".
			cQueryField    			   = cQueryFieldSelectPart + "FROM purchase_field ORDER BY flag_no, group_no, group_element_no, field_no";
		}
	}
}
