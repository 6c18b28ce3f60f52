/*
 * Builds the same priority-and-owner statistics as the single-group view, but also splits the rows
 * by the tender group taken from each article's tender structure. Results are sorted by group
 * name, then by priority. Load always re-queries and returns true.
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
public partial class TenderMainGroupStatisticsWindow : ListWindow
{
	protected Project oProject;

    public virtual bool Load(TenderGroup oItem, bool lForce)
    {
        bool RetVal = false;
		SQLQuery oAnalyzeSQL;
		String cSQL = "";
		// Joining article and article_tender_structure on tender_id = level_id drops occurrences
		// that have no article or no matching structure row. tendergroup_id turns level, type and
		// parent into the grouping key, and tendergroup_name displays it. Unlike the single-group
		// query, offered_article_id counts any article that has offered_article rows, whether or
		// not it has a tender_id.
		cSQL = "SELECT tendergroup_name(tender_group), " +
				" planned_priority, owner,  " +
				" count(DISTINCT article_id) as count_article, " +
				" count(DISTINCT tender_article_id) as count_tender_article, " +
				" count(DISTINCT offered_article_id) as count_offer_article, " +
				" count(DISTINCT agreement_article_id) as count_agreement_article, " +
				" sum(net_quantity) as net, " +
				" sum(planned_net_price) as net_price " +
				" FROM ( " +
				" SELECT " +
				" planned_priority, owner, article_id, net_quantity, planned_net_price, tendergroup_id(tg.level_id, tg.type, tg.parent) as tender_group,  " +
				" CASE WHEN po.tender_id IS NOT NULL THEN article_id ELSE NULL END as tender_article_id,  " +
				" CASE WHEN agreement_id IS NOT NULL THEN article_id ELSE NULL END as agreement_article_id,  " +
				" CASE WHEN ( " +
				"	SELECT count(*)  " +
				"	FROM offered_article " +
				"	WHERE article_id=po.article_id " +
				" ) > 0 THEN article_id ELSE NULL END as offered_article_id " +
				" FROM purchase_occurrence('tender-group',?,?) po " +
				" JOIN article a USING (article_id) JOIN article_tender_structure tg ON (a.tender_id=tg.level_id)" +
				" ) base GROUP BY planned_priority, owner, tender_group ORDER BY 1,2";
		// The parameter order, tender group ID then project number, matches the placeholders of
		// purchase_occurrence.
		oAnalyzeSQL = new SQLQuery(oProject.Connection, cSQL,new Vulcan.__Array(oItem.ID,oProject.Number));
		this.FillListView(new Vulcan.__Usual(oAnalyzeSQL));
		oAnalyzeSQL.Close();
        RetVal = true;
        return RetVal;
    }

}
