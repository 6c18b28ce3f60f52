/*
 * Pairs an article list with an occurrence list in a split window: Load puts a level item into the
 * article list and clears the occurrence list. AggregatedOccurrenceChanged then loads the
 * occurrence list with the item behind a given occurrence. Both child windows must be set before
 * Load runs. Destroy takes the children down before the split window itself.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The PurchaseOccurrenceSplitWindow class.
/// </summary>
public class PurchaseOccurrenceSplitWindow : PurchaseExportSplitWindow
{
    protected PurchaseArticleOccurrenceWindow oArticleWin;
    protected PurchaseOccurrenceInRoomWindow oOccurrenceWin;
    protected Project oProject;
    protected LevelItem oItem;
    protected Vulcan.VO.Window oRealOwner;

    /// <summary>(oOwner): the kinds put their article list and occurrence list in the panes.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
    public PurchaseOccurrenceSplitWindow(params __Usual[] a) : base(a)
    {
    }

    public virtual void AggregatedOccurrenceChanged(Occurrence oO)
    {
        if (oOccurrenceWin != null)
        {
            // A null occurrence forces the list empty, and an occurrence without an item leaves
            // the list as it is.
            if (oO == null)
            {
                oOccurrenceWin.Load((DBItem)null, true);
            }
            else
            {
                DBItem oItem = oO.Item;
                if (oItem == null)
                {
                    return;
                }
                oOccurrenceWin.Load(oItem, false);
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override __Usual Destroy(params __Usual[] args)
    {
        if (oOccurrenceWin != null)
        {
            oOccurrenceWin.Destroy();
        }
        if (oArticleWin != null)
        {
            oArticleWin.Destroy();
        }
        base.Destroy();
        return __Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Reload(params __Usual[] args)
    {
        Load(oItem, true);
    }

    public virtual bool Load(LevelItem oLI, bool lForceReload)
    {
        bool lRes;
        // Unless the reload is forced, asking for the item already shown returns true at once; a
        // different item, or the first one, goes through.
        if (oItem != null && !lForceReload)
        {
            if (oItem == oLI)
            {
                return true;
            }
        }
        oItem = oLI;

        lRes = oArticleWin.Load((DBItem)oLI, lForceReload);
        if (lRes)
        {
            // The occurrence list is cleared only after the article list loaded successfully.
            lRes = oOccurrenceWin.Load((DBItem)null, lForceReload);
        }
        return lRes;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent" })]
    public override __Usual Notify(params __Usual[] args)
    {
        // Returns NIL for every event and does nothing else.
        return __Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "lNext" })]
    public virtual __Usual OnTabKey(params __Usual[] args)
    {
        __Usual oControl = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oControl = args[0];
        }
        // Tab toggles focus between the two lists: from the article window it moves to the
        // occurrence list, and from any other control it moves to the article list.
        if (oControl == oArticleWin)
        {
            oOccurrenceWin.ListView.SetFocus();
        }
        else
        {
            oArticleWin.ListView.SetFocus();
        }
        return __Usual._NIL;
    }
}
