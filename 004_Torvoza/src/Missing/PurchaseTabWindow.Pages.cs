using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The fixed pages of the purchase tab window (the part of PurchaseTabWindow the code lost): the
/// item's occurrences on the first page, OCCURRENCES — a tender's in a TenderOccurrenceSplitWindow
/// (TenderMainAOWin above, TenderOIRWin below; TenderMainAOWin sends NOTIFY to its owner's owner,
/// which is this window), a tender group's in a TenderGroupOccurrenceSplitWindow, an order's in an
/// OrderOccurrenceSplitWindow, an addition order's in an
/// AdditionOrderArticleSplitWindow (their constructors take this owner, the project and a list type).
/// Other items have no such page. A tender also has the page ANNOUNCEMENT (TenderAnnouncmentWindow:
/// its announcements and the suppliers it was sent to; its Load takes a tender), a tender group the
/// page SUPPLIERS (TenderGroupSupplierListWindowNew; its Load takes a tender group).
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

    /// <summary>The item's fixed pages: its occurrence page, a tender's announcement page and a tender group's supplier page (dropped for other items).</summary>
    protected virtual bool _LoadPurchasePages(DBItem oItem, __Usual lForceReload)
    {
        bool lSuccess = _LoadOccurrencePage(oItem, lForceReload);
        lSuccess = _LoadSupplierPage(oItem, lForceReload) && lSuccess;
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
