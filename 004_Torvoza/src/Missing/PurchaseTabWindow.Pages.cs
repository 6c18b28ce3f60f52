using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The fixed pages of the purchase tab window (the part of PurchaseTabWindow the code lost): the
/// item's occurrences on the first page, OCCURRENCES — a tender's in a TenderOccurrenceSplitWindow
/// (TenderMainAOWin above, TenderOIRWin below; TenderMainAOWin sends NOTIFY to its owner's owner,
/// which is this window), a tender group's in a TenderGroupOccurrenceSplitWindow, an order's in an
/// OrderOccurrenceSplitWindow, an agreement's in an AgreementArticleSplitWindow, an addition order's in an
/// AdditionOrderArticleSplitWindow (their constructors take this owner, the project and a list type).
/// Other items have no such page. A tender also has the page ANNOUNCEMENT (TenderAnnouncmentWindow:
/// its announcements and the suppliers it was sent to; its Load takes a tender), a tender group the
/// page SUPPLIERS (TenderGroupSupplierListWindowNew; its Load takes a tender group). An agreement and
/// an order also have the page INDIVIDUALS (IndividualSplitWindow); an offer has the pages
/// OFFEREDARTICLES (OfferedArticleListWindow) and OFFER (OfferDetailWindow) instead of the
/// occurrence page, a tender article the page EVALUATION (TenderArticleOfferedArticlesEvaluationWindow).
/// </summary>
public partial class PurchaseTabWindow
{
    protected PurchaseOccurrenceSplitWindow oOccurrenceSplitWindow;

    /// <summary>The occurrence page of the item shown (null when the item has none).</summary>
    public virtual PurchaseOccurrenceSplitWindow OccurrenceSplitWindow
    {
        get { return oOccurrenceSplitWindow; }
    }

    /// <summary>The kind of occurrence page an item has (null: none).</summary>
    protected virtual System.Type _OccurrencePageType(DBItem oItem)
    {
        if (oItem is Tender)
            return typeof(TenderOccurrenceSplitWindow);
        if (oItem is TenderGroup)
            return typeof(TenderGroupOccurrenceSplitWindow);
        if (oItem is Agreement)
            return typeof(Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow);
        if (oItem is AdditionOrder)
            return typeof(Torvoza.Galtenix.AdditionOrderArticleSplitWindow);
        if (oItem is Order)
            return typeof(OrderOccurrenceSplitWindow);
        return null;
    }

    /// <summary>Builds (or replaces, for another kind of item), turns to and loads the item's occurrence page, or drops it for an item without one.</summary>
    protected virtual bool _LoadOccurrencePage(DBItem oItem, __Usual lForceReload)
    {
        bool lForce = !lForceReload.IsNil && (bool)lForceReload;
        System.Type oType = _OccurrencePageType(oItem);
        if (oOccurrenceSplitWindow != null && oOccurrenceSplitWindow.GetType() != oType)
        {
            oTabControl.DeleteTab(new __Symbol("OCCURRENCES"));
            oOccurrenceSplitWindow.Destroy();
            oOccurrenceSplitWindow = null;
        }
        if (oType == null)
            return true;
        if (oOccurrenceSplitWindow == null)
        {
            if (oType == typeof(TenderOccurrenceSplitWindow))
                oOccurrenceSplitWindow = new TenderOccurrenceSplitWindow(this, oProject, null);
            else if (oType == typeof(TenderGroupOccurrenceSplitWindow))
                oOccurrenceSplitWindow = new TenderGroupOccurrenceSplitWindow(this, oProject, null);
            else if (oType == typeof(OrderOccurrenceSplitWindow))
                oOccurrenceSplitWindow = new OrderOccurrenceSplitWindow(this, oProject, null);
            else if (oType == typeof(Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow))
                oOccurrenceSplitWindow = new Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow(this, oProject, null);
            else
                oOccurrenceSplitWindow = new Torvoza.Galtenix.AdditionOrderArticleSplitWindow(this, oProject, null);
            oTabControl.InsertTab(1, new __Symbol("OCCURRENCES"), Language.GetLang("LANG_OCCURRENCES"), new __Usual(oOccurrenceSplitWindow), 0);
            oTabControl.SelectTab(new __Symbol("OCCURRENCES"));
        }
        return oOccurrenceSplitWindow.Load((LevelItem)oItem, lForce);
    }

    protected galteNix.TenderAnnouncmentWindow oAnnouncementWindow;

    /// <summary>The announcement page of the tender shown (null for other items).</summary>
    public virtual galteNix.TenderAnnouncmentWindow AnnouncementWindow
    {
        get { return oAnnouncementWindow; }
    }

    protected TenderGroupSupplierListWindowNew oSupplierWindow;

    /// <summary>The supplier page of the tender group shown (null for other items).</summary>
    public virtual TenderGroupSupplierListWindowNew SupplierWindow
    {
        get { return oSupplierWindow; }
    }

    /// <summary>A tender group's supplier page (dropped for other items).</summary>
    protected virtual bool _LoadSupplierPage(DBItem oItem, __Usual lForceReload)
    {
        if (!(oItem is TenderGroup))
        {
            if (oSupplierWindow != null)
            {
                oTabControl.DeleteTab(new __Symbol("SUPPLIERS"));
                oSupplierWindow.Destroy();
                oSupplierWindow = null;
            }
            return true;
        }
        if (oSupplierWindow == null)
        {
            oSupplierWindow = new TenderGroupSupplierListWindowNew(this, new __Usual(oProject));
            oTabControl.InsertTab(2, new __Symbol("SUPPLIERS"), Language.GetLang("LANG_POSSIBLE_SUPPLIERS"), new __Usual(oSupplierWindow), 0);
        }
        return oSupplierWindow.Load((TenderGroup)oItem, !lForceReload.IsNil && (bool)lForceReload);
    }

    protected IndividualSplitWindow oIndividualWindow;
    protected bool lAgreementIndividuals;

    /// <summary>The individuals page of the agreement or order shown (null for other items).</summary>
    public virtual IndividualSplitWindow IndividualWindow
    {
        get { return oIndividualWindow; }
    }

    /// <summary>An agreement's or an order's individuals page (dropped for other items, and rebuilt for the other of the two).</summary>
    protected virtual bool _LoadIndividualPage(DBItem oItem, __Usual lForceReload)
    {
        bool lAgreement = oItem is Agreement;
        bool lHasPage = lAgreement || (oItem is Order && !(oItem is AdditionOrder));
        if (oIndividualWindow != null && (!lHasPage || lAgreement != lAgreementIndividuals))
        {
            oTabControl.DeleteTab(new __Symbol("INDIVIDUALS"));
            oIndividualWindow.Destroy();
            oIndividualWindow = null;
        }
        if (!lHasPage)
            return true;
        if (oIndividualWindow == null)
        {
            oIndividualWindow = new IndividualSplitWindow(this, oProject, null, lAgreement);
            lAgreementIndividuals = lAgreement;
            oTabControl.InsertTab(2, new __Symbol("INDIVIDUALS"), Language.GetLang("LANG_INDIVIDUALS"), new __Usual(oIndividualWindow), 0);
        }
        return oIndividualWindow.Load((LevelItem)oItem, true);
    }

    /// <summary>The individuals page, turned to, lists the item's occurrences anew (its occurrence page adds them: 1204, 1205); not
    /// while another item's pages give way to the item's (a page dropped turns to it before it is rebuilt for the item).</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlNotifyEvent" })]
    public override __Usual TabSelect(params __Usual[] a)
    {
        if (oIndividualWindow != null && __Usual.ToObject(oTabControl.SelectedTabPage) == (object)oIndividualWindow && (lAgreementIndividuals ? oItem is Agreement : oItem is Order && !(oItem is AdditionOrder)))
            oIndividualWindow.Load((LevelItem)oItem, true);
        return base.TabSelect(a);
    }

    protected OfferedArticleListWindow oOfferedArticleWindow;
    protected OfferDetailWindow oOfferDetailWindow;

    /// <summary>The offered articles of the offer shown (null for other items).</summary>
    public virtual OfferedArticleListWindow OfferedArticleWindow
    {
        get { return oOfferedArticleWindow; }
    }

    /// <summary>An offer's pages: its offered articles and its details (dropped for other items).</summary>
    protected virtual bool _LoadOfferPages(DBItem oItem, __Usual lForceReload)
    {
        if (!(oItem is Offer))
        {
            if (oOfferedArticleWindow != null)
            {
                oTabControl.DeleteTab(new __Symbol("OFFEREDARTICLES"));
                oTabControl.DeleteTab(new __Symbol("OFFER"));
                oOfferedArticleWindow.Destroy();
                oOfferDetailWindow.Destroy();
                oOfferedArticleWindow = null;
                oOfferDetailWindow = null;
            }
            return true;
        }
        if (oOfferedArticleWindow == null)
        {
            oOfferedArticleWindow = new OfferedArticleListWindow(new __Usual(this), new __Usual(oProject), false, null);
            oTabControl.InsertTab(1, new __Symbol("OFFEREDARTICLES"), Language.GetLang("LANG_OFFERED_ARTICLES"), new __Usual(oOfferedArticleWindow), 0);
            oOfferDetailWindow = new OfferDetailWindow(this, new __Usual(oProject));
            oTabControl.InsertTab(2, new __Symbol("OFFER"), Language.GetLang("LANG_OFFER"), new __Usual(oOfferDetailWindow), 0);
            oTabControl.SelectTab(new __Symbol("OFFEREDARTICLES"));
        }
        bool lForce = !lForceReload.IsNil && (bool)lForceReload;
        return oOfferedArticleWindow.Load(oItem, lForce) & oOfferDetailWindow.Load((DBRecord)oItem, lForce);
    }

    protected TenderArticleOfferedArticlesEvaluationWindow oEvaluationWindow;

    /// <summary>The evaluation page of the tender article shown (null for other items).</summary>
    public virtual TenderArticleOfferedArticlesEvaluationWindow EvaluationWindow
    {
        get { return oEvaluationWindow; }
    }

    /// <summary>Closing, or leaving the item (FillDataSavingFirst), asks the evaluation page first (its unsaved values); false keeps it.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        return oEvaluationWindow == null || (bool)oEvaluationWindow.QueryClose(a);
    }

    /// <summary>A tender article's evaluation page: its offered articles and their evaluation matrix (dropped for other items).</summary>
    protected virtual bool _LoadEvaluationPage(DBItem oItem, __Usual lForceReload)
    {
        if (!(oItem is TenderArticle))
        {
            if (oEvaluationWindow != null)
            {
                oTabControl.DeleteTab(new __Symbol("EVALUATION"));
                oEvaluationWindow.Destroy();
                oEvaluationWindow = null;
            }
            return true;
        }
        if (oEvaluationWindow == null)
        {
            oEvaluationWindow = new TenderArticleOfferedArticlesEvaluationWindow(this, oProject);
            oTabControl.InsertTab(1, new __Symbol("EVALUATION"), Language.GetLang("LANG_EVALUATION"), new __Usual(oEvaluationWindow), 0);
        }
        return oEvaluationWindow.Load(oItem, !lForceReload.IsNil && (bool)lForceReload);
    }

    /// <summary>The item's fixed pages: its occurrence page, an offer's, an agreement's or order's and a tender article's pages, a tender's announcement page, a tender group's supplier page and the pages of statistics, values and details (dropped for other items).</summary>
    protected virtual bool _LoadPurchasePages(DBItem oItem, __Usual lForceReload)
    {
        bool lSuccess = _LoadOccurrencePage(oItem, lForceReload);
        lSuccess = _LoadOfferPages(oItem, lForceReload) && lSuccess;
        lSuccess = _LoadIndividualPage(oItem, lForceReload) && lSuccess;
        lSuccess = _LoadEvaluationPage(oItem, lForceReload) && lSuccess;
        lSuccess = _LoadSupplierPage(oItem, lForceReload) && lSuccess;
        lSuccess = _LoadValuePages(oItem, lForceReload) && lSuccess;
        if (!(oItem is Tender))
        {
            if (oAnnouncementWindow != null)
            {
                oTabControl.DeleteTab(new __Symbol("ANNOUNCEMENT"));
                oAnnouncementWindow.Destroy();
                oAnnouncementWindow = null;
            }
            return lSuccess;
        }
        if (oAnnouncementWindow == null)
        {
            oAnnouncementWindow = new galteNix.TenderAnnouncmentWindow(this, new __Usual(oProject));
            oTabControl.InsertTab(2, new __Symbol("ANNOUNCEMENT"), Language.GetLang("LANG_SENDT"), new __Usual(oAnnouncementWindow), 0);
        }
        return oAnnouncementWindow.Load((Tender)oItem, !lForceReload.IsNil && (bool)lForceReload) && lSuccess;
    }
}
