using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The purchase tab window's pages of statistics, values and details: a tender group's STATISTICS
/// (TenderMainGroupStatisticsWindow for a main group, Type 3, else TenderGroupStatisticsWindow; both
/// Loads take a tender group); a tender's BUDGET (TenderGroupValueDetailWindow), CONTACTS
/// (galteNix.SupplierTenderContactsListWindow) and OFFEREDPRICES (TenderOfferedArticlesOverviewWindow);
/// a tender article's DETAILS (TenderArticleDetailWindow: its evaluation matrix); an agreement's COSTSUM
/// (AgreementCostSumWindow). Each page is dropped for other items.
/// </summary>
public partial class PurchaseTabWindow
{
    protected ListWindow oStatisticsWindow;
    protected TenderGroupValueDetailWindow oBudgetWindow;
    protected galteNix.SupplierTenderContactsListWindow oContactsWindow;
    protected TenderOfferedArticlesOverviewWindow oOfferedPricesWindow;
    protected TenderArticleDetailWindow oTenderArticleDetailWindow;
    protected AgreementCostSumWindow oCostSumWindow;

    /// <summary>Drops the page cPage (its window oPage) when there is one; gives null.</summary>
    protected virtual T _DropPage<T>(T oPage, string cPage) where T : Window
    {
        if (oPage != null)
        {
            oTabControl.DeleteTab(new __Symbol(cPage));
            oPage.Destroy();
        }
        return null;
    }

    /// <summary>Adds the page cPage at the end of the tabs.</summary>
    protected virtual T _AddPage<T>(T oPage, string cPage, string cCaption) where T : Window
    {
        oTabControl.AppendTab(new __Symbol(cPage), Language.GetLang(cCaption), new __Usual(oPage), 0);
        return oPage;
    }

    /// <summary>The pages of statistics, values and details of the item (dropped for items of another kind).</summary>
    protected virtual bool _LoadValuePages(DBItem oItem, __Usual lForceReload)
    {
        bool lForce = !lForceReload.IsNil && (bool)lForceReload, lSuccess = true;
        TenderGroup oGroup = oItem as TenderGroup;
        System.Type oStatisticsType = oGroup == null ? null : oGroup.Type == 3 ? typeof(TenderMainGroupStatisticsWindow) : typeof(TenderGroupStatisticsWindow);
        if (oStatisticsWindow != null && oStatisticsWindow.GetType() != oStatisticsType)
            oStatisticsWindow = _DropPage(oStatisticsWindow, "STATISTICS");
        if (oGroup != null)
        {
            if (oStatisticsWindow == null)
                oStatisticsWindow = _AddPage(oGroup.Type == 3 ? (ListWindow)new TenderMainGroupStatisticsWindow(this, new __Usual(oProject)) : new TenderGroupStatisticsWindow(this, new __Usual(oProject)), "STATISTICS", "LANG_COUNT_ARTICLES");
            lSuccess = oStatisticsWindow is TenderMainGroupStatisticsWindow oMain ? oMain.Load(oGroup, lForce) : ((TenderGroupStatisticsWindow)oStatisticsWindow).Load(oGroup, lForce);
        }
        Tender oTender = oItem as Tender;
        if (oTender == null)
        {
            oBudgetWindow = _DropPage(oBudgetWindow, "BUDGET");
            oContactsWindow = _DropPage(oContactsWindow, "CONTACTS");
            oOfferedPricesWindow = _DropPage(oOfferedPricesWindow, "OFFEREDPRICES");
        }
        else
        {
            if (oBudgetWindow == null)
            {
                oBudgetWindow = _AddPage(new TenderGroupValueDetailWindow(this, new __Usual(oProject)), "BUDGET", "LANG_BUDGET");
                oContactsWindow = _AddPage(new galteNix.SupplierTenderContactsListWindow(this, new __Usual(oProject)), "CONTACTS", "LANG_CONTACT_PERSON");
                oOfferedPricesWindow = _AddPage(new TenderOfferedArticlesOverviewWindow(this, new __Usual(oProject)), "OFFEREDPRICES", "LANG_OFFERED_ARTICLES");
            }
            lSuccess = oBudgetWindow.Load(oTender, lForce) & oContactsWindow.Load(oTender, lForce) & oOfferedPricesWindow.Load(oTender, lForce) && lSuccess;
        }
        if (!(oItem is TenderArticle))
            oTenderArticleDetailWindow = _DropPage(oTenderArticleDetailWindow, "DETAILS");
        else
        {
            if (oTenderArticleDetailWindow == null)
                oTenderArticleDetailWindow = _AddPage(new TenderArticleDetailWindow(this, new __Usual(oProject)), "DETAILS", "LANG_DETAILS");
            lSuccess = oTenderArticleDetailWindow.Load((DBRecord)oItem, lForce) && lSuccess;
        }
        if (!(oItem is Agreement))
            oCostSumWindow = _DropPage(oCostSumWindow, "COSTSUM");
        else
        {
            if (oCostSumWindow == null)
                oCostSumWindow = _AddPage(new AgreementCostSumWindow(this, new __Usual(oProject)), "COSTSUM", "LANG_SUM");
            lSuccess = oCostSumWindow.Load((DBRecord)oItem, lForce) && lSuccess;
        }
        return lSuccess;
    }
}
