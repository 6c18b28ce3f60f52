using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderGroupStatisticsWindow (the purchase tab window's statistics page of a
/// tender group): the window's own project (it redeclares oProject) and the columns of the fields its
/// Load reads (per priority and owner: the articles, those in a tender, offered, in an agreement, the
/// net quantity and price). (oOwner, oProject)
/// </summary>
public partial class TenderGroupStatisticsWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderGroupStatisticsWindow(params __Usual[] a) : base(a)
    {
        this.oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        aListViewColumFields = new __Array(new __Usual[] { "planned_priority", "owner", "count_article", "count_tender_article", "count_offer_article", "count_agreement_article", "net", "net_price" });
        aListViewColumNames = TenderMainGroupStatisticsWindow.StatisticsColumnNames(false);
        aListViewColumWidth = new __Array(new __Usual[] { 8, 12, 10, 8, 8, 8, 10, 12 });
        BuildListView();
    }
}

/// <summary>
/// The lost constructor of TenderMainGroupStatisticsWindow (the statistics page of a main group): as
/// TenderGroupStatisticsWindow's, with the sub group's name first. (oOwner, oProject)
/// </summary>
public partial class TenderMainGroupStatisticsWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderMainGroupStatisticsWindow(params __Usual[] a) : base(a)
    {
        this.oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        aListViewColumFields = new __Array(new __Usual[] { "tendergroup_name", "planned_priority", "owner", "count_article", "count_tender_article", "count_offer_article", "count_agreement_article", "net", "net_price" });
        aListViewColumNames = StatisticsColumnNames(true);
        aListViewColumWidth = new __Array(new __Usual[] { 20, 8, 12, 10, 8, 8, 8, 10, 12 });
        BuildListView();
    }

    /// <summary>The headings of the statistics columns both windows share (lGroup: the sub group's first).</summary>
    internal static __Array StatisticsColumnNames(bool lGroup)
    {
        __Array aNames = new __Array(new __Usual[] { Language.GetLang("LANG_PRIORITY") + ":", Language.GetLang("LANG_OWNER") + ":", Language.GetLang("LANG_COUNT_ARTICLES") + ":",
            Language.GetLang("LANG_TENDER") + ":", Language.GetLang("LANG_OFFER") + ":", Language.GetLang("LANG_AGREEMENT") + ":",
            Language.GetLang("LANG_QUANTITY_NET") + ":", Language.GetLang("LANG_NET_PRICE") + ":" });
        return lGroup ? new __Array(new __Usual[] { Language.GetLang("LANG_TENDER_GROUP") + ":" }.Concat(aNames)) : aNames;
    }
}
