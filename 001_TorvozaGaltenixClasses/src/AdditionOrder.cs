/*
 * An Order subtype for addition orders, whose item rows live in addition_order_occurrence. Both
 * constructors pass their arguments to the base and set that relation name. Its properties query
 * the project's connection. ConsignationOccurrences uses the consignation manager's accumulated
 * query, keyed by this order's ID. Value sums base-currency prices times addition order
 * quantities. Save writes the base order first and then a linking row in tender_addition_order.
 * Deletions and edits go to the base class alone.
 */
using Vulcan;
using Npgsql;
using VulcanRT;
using Library;

namespace Torvoza.Galtenix.Classes {
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public class AdditionOrder : Order {
		public AdditionOrder(Vulcan.__Usual nId, Vulcan.__Usual cNo, Vulcan.__Usual cName, Vulcan.__Usual nAgreementId, Vulcan.__Usual nTenderId, Project oProject)
			: base(nId, cNo, cName, nAgreementId, nTenderId, oProject) {
			this.cOccurrenceRelation = "addition_order_occurrence";
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cNo", "cName", "nAgreementId", "nTenderId", "oProject" })]
		public AdditionOrder(params Vulcan.__Usual[] a) : base(a) {
			this.cOccurrenceRelation = "addition_order_occurrence";
		}

		public override __Array ConsignationOccurrences {
			get {
				var consignationOccurrences = new __Array { };
				var cManager = (ConsignationManager)oProject.ConsignationManager;
				var oQuery = new SQLQuery(oProject.Connection, cManager.AdditionOrderAccumulatedQuery, new __Array { nID });

				if (!oQuery.Success) {
					oQuery.Close();
					// A failed query yields null, not an empty array, so callers must check for
					// null before use.
					return null;
				}

				consignationOccurrences = cManager.BuildAccumulated(oQuery, this);
				oQuery.Close();
				return consignationOccurrences;
			}
		}

		public override string StrId {
			get {
				return "ADDITIONORDER" + nID;
			}
		}

		public override string TypeText {
			get {
				return Language.Language.GetLang("LANG_ADDTION_ORDER");
			}
		}

		/*
		 * Save
		 * No params
		 * Saves object (if new, deleted or changed)
		 */
		public override bool Save() {
			if (lNew) {
				// Standard save:
				if (base.Save()) {
					// Save covering object:
					var oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tender_addition_order (order_id, agreement_id, tender_id) VALUES (?,?,?)",
						new __Array { nID, nParentID, nTenderID });

					if (!oQuery.Success) {
						// Keeps the order flagged as new, so a later Save takes the insert path
						// again.
						lNew = true;
						oQuery.Close();
						return false;
					}
					oQuery.Close();
				} else {
					return false;
				}
			} else if (lDeleted || lHasChanged) {
				// Deleting & changes handled by parent class
				return base.Save();
			}

			return true;
		}



		public override int TreeImageIndex => 8;

    public override __VOFloat Value {
			get {
				var sum = (__VOFloat)0;
        // Each purchase occurrence adds its offered article's price, converted to base currency,
        // times its addition order quantity. For example, a price of 10 and a quantity of 3 adds
        // 30.
        var oQuery = new SQLQuery(oProject.Connection, 
					"select sum(value_to_base_currency(oa.price, oa.currency)*po.addition_order_quantity) FROM purchase_occurrence('order',?,?) po JOIN offered_article oa USING (offered_article_id)",
					new __Array { nID, oProject.Number }, false);
				// When the query fails, the value stays 0 and no error is signalled.
				if (oQuery.Success) {
					sum = (__VOFloat)(Functions.FromDBToFloat(oQuery.FieldGet(1)));
				}
				oQuery.Close();
				return sum;
			}
		}
	}
}
