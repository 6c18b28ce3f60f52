/*
 * Aggregates, for one offered article within one addition order, all of its occurrences. Load
 * takes quantity and counts from a supplied row. When none is supplied, it runs its own grouped
 * query keyed by the order's tender, agreement and order IDs and the article ID. It then derives
 * StatusIndex from those counts. Save, for an entry marked deleted, removes every occurrence row
 * of that article in that order; otherwise it writes nothing. The constructor unpacks three usual
 * arguments as item, container and project.
 */
using Vulcan;
using Library;

namespace Torvoza.Galtenix.Classes {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class AdditionOrderOccurrenceAccumulated : OrderOccurrenceAccumulated {
        /// <summary>
        /// The argument array needs at least three elements, or indexing throws.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "oOccursIn", "oProject" })]
        public AdditionOrderOccurrenceAccumulated(params Vulcan.__Usual[] a)
            : base((DBItem)Vulcan.__Usual.ToObject(a[0]), (DBItem)Vulcan.__Usual.ToObject(a[1]), (Project)Vulcan.__Usual.ToObject(a[2]))
        {
        }

		public override bool Load(SQLQuery oQuery) {
			// Records whether this method opened the query, so only its own query is closed and a
			// caller's stays open.
			bool queryFromDB = false;
			if (VulcanRTFuncs.Functions.Empty(oQuery)) {
				// When the query is built here, the container must be an AdditionOrder.
				var oOrder = (AdditionOrder)oOccursIn;
				// quantity sums the occurrence quantities. individual_count counts
				// article_individual rows linked to any addition order occurrence of this article
				// in the tender. order_count counts this order's occurrences of the article, and
				// the left join counts an occurrence once per individual, or once if it has none.
				// received_count counts consignation_equipment rows for those occurrences.
				oQuery = new SQLQuery(oProject.Connection,
					"SELECT a.article_func_no,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
					", ta.article_id AS ta_article_id, sum(ooc.quantity) AS quantity, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no " +
					", evaluation_sum(oa.offered_article_id) AS evaluation_sum " +
					", offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections " +
					", value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price " +
					", present_value(oa.offered_article_id) AS present_value " +

					", (SELECT count(*) FROM article_individual ai, addition_order_occurrence poo WHERE ai.occurrence_id=poo.occurrence_id AND " +
					" ai.tender_id=oa.tender_id AND poo.offered_article_id=oa.offered_article_id) AS individual_count " +

					", (SELECT count(*)  " +
					"FROM  addition_order_occurrence sub_ooc " +
					"LEFT JOIN article_individual ai USING (occurrence_id) " +
					" " +
					"WHERE offered_article_id=oa.offered_article_id AND order_id=ooc.order_id " +
					") AS order_count, " +
					"(SELECT count(*)  " +
					"FROM consignation_equipment ce JOIN addition_order_occurrence sub_ooc USING (occurrence_id) " +
					"WHERE offered_article_id=oa.offered_article_id AND order_id=ooc.order_id " +
					") AS received_count " +



					"FROM addition_order_occurrence ooc " +
					"JOIN purchase_occurrence p USING (occurrence_id) " +
					"JOIN offered_article oa ON ooc.offered_article_id=oa.offered_article_id " +
					"LEFT JOIN article a ON a.article_id=p.article_id " +
					"LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.article_tender_id = ta.tender_id " +
					"LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) " +

					"LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " +
					"WHERE ooc.tender_id=? AND ooc.agreement_id=? AND ooc.order_id=?  AND oa.offered_article_id =? GROUP BY a.article_func_no, ooc.order_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
					", ta.article_id, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY a.article_func_no",
					new __Array { oOrder.TenderId, oOrder.AgreementId, oOrder.ID, OfferedArticle.ID });
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				queryFromDB = true;
			}

			// Columns are read by name, so a supplied row must carry quantity, individual_count,
			// order_count and received_count.
			nQuantity = Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));

			nIndividualCount = Functions.FromDBToInt(oQuery.FieldGetByName("individual_count"));
			nEquipmentOrdered = Functions.FromDBToInt(oQuery.FieldGetByName("order_count"));
			nEquipmentConsignation = Functions.FromDBToInt(oQuery.FieldGetByName("received_count"));

			// kuinka monta yksilöä on tilattu, ja montako on saapunut.
			if (nEquipmentOrdered == nIndividualCount && nEquipmentConsignation > 0) {
				StatusIndex = 10; // received
			} else if(nIndividualCount > 0 && nEquipmentConsignation > 0) {
				StatusIndex = 11; // partly
			} else {
				StatusIndex = 5; // ordered
			}

			if (queryFromDB) {
				oQuery.Close();
			}
			return true;
		}

		public override OfferedArticle OfferedArticle {
			get {
				var oOA = (OfferedArticle)oItem;
				return oOA;
			}
		}

		public override bool Save() {
			// Deletes by article and order keys, not by occurrence ID, so all rows aggregated into
			// this entry go together.
			if (IsDeleted) {
				var oOA = (OfferedArticle)oItem;
				var oOrder = (Order)oOccursIn;
				var oQuery = new SQLQuery(oProject.Connection, "DELETE FROM addition_order_occurrence WHERE offered_article_id=? AND tender_id=? AND agreement_id=? AND order_id=?",
					new __Array { oOA.ID, oOrder.TenderId, oOrder.AgreementId, oOrder.ID });
				var success = oQuery.Success;
				oQuery.Close();

				return success;
			} else {
				return true;
			}
		}
	}
}
