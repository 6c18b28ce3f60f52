/*
 * Purchase cache manager that skips every flag whose placement starts with "consignation", in any
 * letter case. Groups, group elements and fields are filtered by joining to purchase_flag on
 * flag_no.
 */
namespace Torvoza.Galtenix.Classes
{
	public class PurchaseOnlyCacheManager : PurchaseCommonCacheManager
	{
		public PurchaseOnlyCacheManager(params Vulcan.__Usual[] a) : base()
		{						
			// A flag whose placement is NULL also drops out, because NOT ILIKE on NULL is not true
			// in SQL.
			cQueryFlag  				  = "SELECT *, TRUE AS enable FROM purchase_flag WHERE placement NOT ILIKE 'consignation%' ORDER BY flag_no";
			// SELECT * over the join also returns the purchase_flag columns in each row.
			cQueryGroup   				= "SELECT * FROM purchase_group JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no";
			cQueryGroupElement = "SELECT * FROM purchase_group_element JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no";
			cQueryField    			   = cQueryFieldSelectPart + " FROM purchase_field JOIN purchase_flag flag USING (flag_no) WHERE flag.placement NOT ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no, field_no";
		}
	}
}
