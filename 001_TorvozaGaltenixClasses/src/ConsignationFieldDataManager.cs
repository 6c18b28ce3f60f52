/*
 * Loads consignation field data for the order held in oItem from order_data, joined to its field
 * type and flag. Rows are kept when the flag's placement starts with "consignation" or equals
 * "order", matched case-insensitively by ILIKE.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public partial class ConsignationFieldDataManager : OrderFieldDataManager
	{
		public ConsignationFieldDataManager(Project oProject) : base(oProject)
		{
		}

		public override __Array Get(string cFlagNo) {
			__Array ___Result;

			// oItem must be an Order, because the cast fails otherwise. Its tender, agreement and
			// order IDs fill the three placeholders in that order.
			Order oO = (Order) this.oItem;
			___Result = this._Get(cFlagNo, "SELECT d.*, f.type FROM order_data d NATURAL JOIN purchase_field f JOIN purchase_flag flag USING (flag_no) WHERE (flag.placement ILIKE 'consignation%' OR flag.placement ILIKE 'order') AND tender_id=? AND agreement_id=? AND order_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] {
							oO.TenderId, oO.AgreementId,
			oO.ID}));

			return ___Result;
		}

	}
}
