/*
 * Fills a list view with statistics for one tender group's purchase occurrences, grouped by
 * planned priority and owner and ordered by priority. Load runs a single query on every call,
 * ignores lForce and always returns true.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;


using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
public partial class TenderGroupStatisticsWindow : ListWindow
{
	protected Project oProject;

    public virtual bool Load(TenderGroup oItem, bool lForce)
    {
        bool RetVal = false;
		SQLQuery oAnalyzeSQL;

		String cSQL = "";
		// Each CASE column holds article_id only when its condition holds, and count(DISTINCT)
		// skips NULLs. For example, an article with a tender_id but no offered_article rows counts
		// toward count_tender_article but not count_offer_article. Rows without an article are
		// dropped before grouping.
		cSQL = "SELECT planned_priority, owner, count(DISTINCT article_id) as count_article, " +
				" count(DISTINCT tender_article_id) as count_tender_article, " +
				" count(DISTINCT offered_article_id) as count_offer_article, " +
				" count(DISTINCT agreement_article_id) as count_agreement_article, " +
				" sum(net_quantity) as net, " +
				" sum(planned_net_price) as net_price " +
				" FROM ( " +
				" SELECT " +
			    " planned_priority, owner, article_id, net_quantity, planned_net_price,  " +
				" CASE WHEN tender_id IS NOT NULL THEN article_id ELSE NULL END as tender_article_id,  " +
				" CASE WHEN agreement_id IS NOT NULL THEN article_id ELSE NULL END as agreement_article_id,  " +
				" CASE WHEN ( " +
				"	SELECT count(*)  " +
				"	FROM offered_article " +
				"	WHERE article_id=po.article_id " +
				" ) > 0 AND po.tender_id IS NOT NULL THEN article_id ELSE NULL END as offered_article_id " +
				" FROM purchase_occurrence('tender-group',?,?) po " +
				" WHERE article_id IS NOT NULL " +
				" ) base GROUP BY planned_priority, owner ORDER BY planned_priority";
		// The two parameters fill the two placeholders of purchase_occurrence in order: the tender
		// group ID, then the project number.
		oAnalyzeSQL = new SQLQuery(oProject.Connection, cSQL,new Vulcan.__Array(oItem.ID,oProject.Number));
		this.FillListView(new Vulcan.__Usual(oAnalyzeSQL));
		// The query is closed only after the list view has been filled from it.
		oAnalyzeSQL.Close();
        RetVal = true;
        return RetVal;
    }

}
