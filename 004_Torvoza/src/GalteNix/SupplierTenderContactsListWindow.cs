/*
 * Fills a list with each supplier that has an offer on a tender, plus the contact chosen on that
 * offer, by passing one query's result set straight to the list view.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;
using static Vulcan.__Usual;
using Array = Vulcan.__Array;

namespace galteNix
{
	public partial class SupplierTenderContactsListWindow : ListWindow
	{
		protected Project oProject;
		public virtual bool Load(Tender oTender, bool lForceReload)
		{
			bool lResult;

			if (Empty(oTender))
			{
				lResult = false;
			}
			else
			{
				// The LEFT JOIN keeps offers that have no matching contact, and coalesce turns a
				// missing name part into an empty string, so contact_name is at least a single
				// space.
				SQLQuery r = new SQLQuery(oProject.Connection,
					"SELECT s.name, s.address, s.address2, s.phone_1, s.fax_1, s.email, coalesce(sc.first_name,'')||' '||coalesce(sc.last_name,'') AS contact_name, " +
						"sc.phone_work, sc.phone_cell, sc.email as contact_email " +
					"FROM offer o JOIN supplier s ON (o.supplier_id=s.supplier_id) " +
						"LEFT JOIN supplier_contact sc ON (o.supplier_contact_id=sc.id AND o.supplier_id=sc.supplier_id) " +
					" WHERE o.tender_id=?",
					new Array(oTender.ID));
				if (r.Success)
				{
					FillListView(new Vulcan.__Usual(r));
				}
				r.Close();
				// True even if the query failed; only an empty tender gives false.
				lResult = true;
			}
			return lResult;
		}
	}
}
