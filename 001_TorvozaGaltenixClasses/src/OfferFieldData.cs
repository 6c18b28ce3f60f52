/*
 * Holds an offer's dynamic field values stored in offer_data. InitializeSettings returns early
 * unless _CheckItem accepts the item for the OFFER symbol. Otherwise it tells the base class that
 * rows are keyed by tender_id and supplier_id, with values taken from the offer. The query
 * constructor also passes in the project's tender window cache.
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

	public class OfferFieldData : DynamicFieldData
	{
		public OfferFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.TenderWindowCache)
		{
		}
		public OfferFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
		{
		}
		public override void InitializeSettings(DBItem oItem)
		{
			if (!(_CheckItem(oItem, new __Symbol("OFFER"))))
			{
				return;
			}
			Offer oOffer;
			oOffer = (Offer)oItem;
			aIdParams = new __Array("tender_id", "supplier_id");
			aIdValues = new __Array(oOffer.TenderID, oOffer.SupplierID);
			cDataTable = "offer_data";
		}
	}
}
