/*
 * Narrows the purchase cache to flags whose placement begins with "consignation" in any letter
 * case, reusing the base class's field column list.
 */
using Vulcan;


namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ConsignationOnlyCacheManager : PurchaseCommonCacheManager
    {
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
        public ConsignationOnlyCacheManager(params Vulcan.__Usual[] a)
                :
                base(new Vulcan.__Usual[0])
        {
            // The base constructor has already run with an empty argument list, so these four
            // assignments replace whatever queries it set. TRUE AS enable marks every flag as
            // enabled.
            this.cQueryFlag = "SELECT *, TRUE AS enable FROM purchase_flag WHERE placement ILIKE 'consignation%' ORDER BY flag_no";
            this.cQueryGroup = "SELECT * FROM purchase_group JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no";
            this.cQueryGroupElement = "SELECT * FROM purchase_group_element JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no";
            // The joined children reuse the same placement filter.
            this.cQueryField = this.cQueryFieldSelectPart + " FROM purchase_field JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no, field_no";
        }
    }
}
