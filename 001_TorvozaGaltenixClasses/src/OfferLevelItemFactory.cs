/*
 * Builds an offer tree item for each row that Query returns. Query lists every offer of the
 * project's tenders together with its supplier's columns, ordered by offer number and then
 * supplier name. Create turns one row into an Offer marked as already stored and builds its
 * Supplier from the same row, so the Supplier getter has nothing left to load.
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
	using LibFunctions = global::Library.Functions;

	public class OfferLevelItemFactory : LevelItemFactory
	{
		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			if (Functions.Empty(oQuery))
			{
				return null;
			}
			var oOffer = new Offer(oQuery.FieldGetByName("supplier_id"), oQuery.FieldGetByName("tender_id"), oQuery.FieldGetByName("name"), oProject, false);
			oOffer.Supplier = new Supplier(new Vulcan.__Usual(oProject), __Usual._NIL, new Vulcan.__Usual(oQuery));
			oOffer.No = LibFunctions.FromDBToInt(oQuery.FieldGetByName("no"));
			return oOffer;
		}
		public override string Query
		{
			get
			{
				var result = "SELECT o.tender_id, o.no, s.* FROM supplier s JOIN offer o USING (supplier_id) JOIN tender USING (tender_id) WHERE project_id=? ORDER BY o.no, s.name";
				return result;
			}
		}
	}
}
