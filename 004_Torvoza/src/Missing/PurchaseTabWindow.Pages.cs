using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The fixed page of the purchase tab window (the part of PurchaseTabWindow the code lost): a
/// tender shows its occurrences on the first page, OCCURRENCES (a TenderOccurrenceSplitWindow:
/// TenderMainAOWin above, TenderOIRWin below; TenderMainAOWin sends NOTIFY to its owner's owner,
/// which is this window). Other items have no such page.
/// </summary>
public partial class PurchaseTabWindow
{
    protected PurchaseOccurrenceSplitWindow oOccurrenceSplitWindow;

    /// <summary>The occurrence page of the item shown (null when the item has none).</summary>
    public virtual PurchaseOccurrenceSplitWindow OccurrenceSplitWindow
    {
        get { return oOccurrenceSplitWindow; }
    }

    /// <summary>Builds, turns to and loads the item's occurrence page, or drops it for an item without one.</summary>
    protected virtual bool _LoadOccurrencePage(DBItem oItem, __Usual lForceReload)
    {
        bool lForce = !lForceReload.IsNil && (bool)lForceReload;
        if (!(oItem is Tender))
        {
            if (oOccurrenceSplitWindow != null)
            {
                oTabControl.DeleteTab(new __Symbol("OCCURRENCES"));
                oOccurrenceSplitWindow.Destroy();
                oOccurrenceSplitWindow = null;
            }
            return true;
        }
        if (oOccurrenceSplitWindow == null)
        {
            oOccurrenceSplitWindow = new TenderOccurrenceSplitWindow(this, oProject, null);
            oTabControl.InsertTab(1, new __Symbol("OCCURRENCES"), Language.GetLang("LANG_OCCURRENCES"), new __Usual(oOccurrenceSplitWindow), 0);
            oTabControl.SelectTab(new __Symbol("OCCURRENCES"));
        }
        return oOccurrenceSplitWindow.Load((LevelItem)oItem, lForce);
    }
}
