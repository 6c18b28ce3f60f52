/*
 * Sums the tender quantities of one tender article within a tender and derives a status from
 * counts over its purchase occurrences. Load either reads the current row of a supplied query or
 * runs its own aggregate query keyed by tender ID, project number and article ID, closing only a
 * query it opened itself. Responsibility and BudgetGroup fall back to "-" when the tender article,
 * its planned article or the value is missing. Save acts only on deletion, removing the purchase
 * occurrence rows for the article in the tender.
 */
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The TenderOccurrenceAccumulated class.
	/// </summary>
	public class TenderOccurrenceAccumulated : PurchaseOccurrenceAccumulated
	{
		protected int nQuantityOption;

		public TenderOccurrenceAccumulated(
				DBItem oItem
			,	DBItem oOccursIn
			,	Project oProject)
			: base(
					oItem
				,	oOccursIn
				,	null
				,	oProject
			)
		{
		}

		public virtual string Responsibility
		{
			get
			{
				// The checks run left to right, so a null TenderArticle or PlannedArticle stops
				// evaluation before Responsibility is read.
				if (TenderArticle != null && TenderArticle.PlannedArticle != null && !VulcanRTFuncs.Functions.Empty(TenderArticle.PlannedArticle.Responsibility))
				{
					return TenderArticle.PlannedArticle.Responsibility;
				}

				return "-";
			}
		}

		public virtual string BudgetGroup
		{
			get
			{
				if (TenderArticle != null && TenderArticle.PlannedArticle != null && !VulcanRTFuncs.Functions.Empty(TenderArticle.PlannedArticle.BudgetGroup))
				{
					return TenderArticle.PlannedArticle.BudgetGroup;
				}

				return "-";
			}
		}

		public override bool Save()
		{
			if (IsDeleted)
			{
				// Deletes every row whose article_id and article_tender_id match, not one row by
				// occurrence ID.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "DELETE FROM purchase_occurrence WHERE article_id=? AND article_tender_id=?", new Vulcan.__Array(new Vulcan.__Usual[] { TenderArticle.ID
					,	oOccursIn.ID
					})
				);

				bool lbResult = oQuery.Success;

				oQuery.Close();

				return lbResult;
			}

			return true;
		}

		public virtual int QuantityOption
		{
			get
			{
				return nQuantityOption;
			}

			set
			{
				nQuantityOption = value;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lbClose = false;

			if (oQuery == null)
			{
				// Building its own query requires oOccursIn to be a Tender; the cast throws for
				// any other item.
				Tender oTender = (Tender) oOccursIn;
				string cSQL = "SELECT a.article_id, a.article_func_no, a.bim_id, sum(tender_quantity) AS quantity, sum(tender_quantity_option) AS quantity_option,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , count(oa.article_id) AS oa_count, count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, count(tender_quantity) as toc_count  , sum(ps.order_count) as order_count, sum(ps.consignation_count) as consignation_count, count(received_quantity) as received_quantity FROM purchase_occurrence('tender',?,?) ps  LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id)  , article a, tender_article ta  WHERE a.article_id=ps.article_id AND ps.article_id = ta.article_id AND ps.tender_id = ta.tender_id  AND ta.article_id = ?  GROUP BY a.article_id, a.article_func_no, a.bim_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion  ORDER BY a.article_func_no";

				// Parameters bind in order: tender ID and project number for
				// purchase_occurrence('tender',?,?), then the article ID for ta.article_id.
				oQuery = new SQLQuery( oProject.Connection
					, cSQL
					, new Vulcan.__Array(new Vulcan.__Usual[] {
						oTender.ID
						, oProject.Number
						, TenderArticle.ID
					})
					, false
				);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				// Marks the query as opened here so it is closed at the end; a caller's query is
				// left open.
				lbClose = true;
			}

			nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			nQuantityOption = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_option"));

			int nOrderCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count"));
			int nConsignationCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"));
			int nReceivedQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity"));

			// Status 2 is the default; the branches below overwrite it, and the first matching
			// condition wins.
			StatusIndex = 2;

			// For example, order_count 3, consignation_count 3 and received_quantity 2 give status
			// 10; consignation_count 1 with the same other values gives 11; with nothing received,
			// the row counts below decide.
			if (nOrderCount == nConsignationCount && nReceivedQuantity > 0)
			{
				StatusIndex = 10;
			}
			else if (nConsignationCount > 0 && nReceivedQuantity > 0)
			{
				StatusIndex = 11;
			}
			else
			{
				int nOrderedCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count"));
				int nAgreementCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count"));
				int nTenderCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("toc_count"));

				if (nOrderedCount > 0)
				{
					// ordered
					StatusIndex = 5;

					// For example, 4 tender rows against 2 ordered rows set SubStatusIndex to 1;
					// nothing here resets it to 0, so an earlier value stays.
					if (nTenderCount > nOrderedCount || nAgreementCount > nOrderedCount)
					{
						SubStatusIndex = 1;
					}
				}
				else if (nAgreementCount > 0)
				{
					// agreement on tender
					StatusIndex = 4;

					if (nTenderCount > nAgreementCount)
					{
						SubStatusIndex = 1;
					}
				}
				else if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) > 0)
				{
					// offered on tender
					StatusIndex = 3;
				}
			}

			if (lbClose)
			{
				oQuery.Close();
			}

			return true;
		}

		public virtual TenderArticle TenderArticle
		{
			get
			{
				return (TenderArticle) oItem;
			}
		}
	}
}
