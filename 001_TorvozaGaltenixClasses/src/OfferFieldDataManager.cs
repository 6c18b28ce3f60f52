/*
 * Creates and fetches dynamic field data for the offer held in oItem. Both Create overloads wrap
 * their source in an OfferFieldData and register it through _Append. Get reads the offer's
 * offer_data rows joined with purchase_field to add each field's type, ordered by flag, group,
 * group element and field number.
 */
namespace Torvoza.Galtenix.Classes
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Data;
	using global::System.Linq;
	using global::System.Text;
	using global::Vulcan;
	using global::Vulcan.Internal;
	using global::VulcanRTFuncs;

	public class OfferFieldDataManager : FieldDataManager
	{
		public OfferFieldDataManager(Project oProject) : base(oProject)
		{
		}
		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			var result = _Append(new OfferFieldData(oQuery, oProject, oItem));
			return result;
		}
		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			var result = _Append(new OfferFieldData(oFieldCache, oProject, oItem));
			return result;
		}
		public override __Array Get(string cFlagNo)
		{
			__Array result;
			Offer oOffer;
			oOffer = (Offer)oItem;
			result = _Get(cFlagNo, "SELECT d.*, f.type FROM offer_data d NATURAL JOIN purchase_field f WHERE tender_id=? AND supplier_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(oOffer.TenderID, oOffer.SupplierID));
			return result;
		}
	}
}
