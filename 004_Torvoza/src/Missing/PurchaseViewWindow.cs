using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The purchase module window (ProjectWindow.OpenPurchaseWindow, module PURCHASE): the purchase
/// tree in the left pane — a PurchaseItem named after the project, the tender groups
/// (article_tender_structure) below it, the project's tenders under their groups, their offers and
/// agreements, the agreements' orders — and the selected tender group, tender, offer, agreement or order in a
/// PurchaseTabWindow in the right pane.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class PurchaseViewWindow : FixedSplitWindow
{
    protected Project oProject;
    protected PurchaseViewTreeWindow oTreeWindow;
    protected PurchaseTabWindow oTabWindow;
    protected LevelItem oRootLevel;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public PurchaseViewWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_PURCHASE");
        this.EnableStatusBar(true);
        this.Layout = new Dimension(new __Usual[] { 2, 1 });
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 260, 0 }), 1 });

        oTreeWindow = new PurchaseViewTreeWindow(this, new __Usual(oProject));
        oTabWindow = new PurchaseTabWindow(this, new __Usual(oProject));
        this.SetPaneClient(oTreeWindow, 1);
        this.SetPaneClient(oTabWindow, 2);

        BuildPurchaseTree();
    }

    public virtual PurchaseViewTreeWindow TreeWindow
    {
        get { return oTreeWindow; }
    }

    public virtual PurchaseTabWindow TabWindow
    {
        get { return oTabWindow; }
    }

    /// <summary>
    /// Reads the tender groups and the project's tenders (their factories' queries) and shows
    /// them under the purchase top item. False when a query fails.
    /// </summary>
    public virtual bool BuildPurchaseTree()
    {
        __Array aGroups = _ReadLevelItems(new TenderGroupLevelItemFactory(), null);
        __Array aTenders = _ReadLevelItems(new TenderLevelItemFactory(), new __Array(new __Usual[] { oProject.Number }));
        if (aGroups == null || aTenders == null)
            return false;
        oRootLevel = new PurchaseItem(oProject);
        LevelItem.BuildParentChildRelations(aGroups, oRootLevel);
        // Tenders hang below their tender group; group and tender ids are counted apart, so they
        // are joined here rather than in one BuildParentChildRelations.
        Dictionary<int, LevelItem> oGroups = new Dictionary<int, LevelItem>();
        foreach (__Usual uGroup in aGroups)
        {
            LevelItem oGroup = (LevelItem)__Usual.ToObject(uGroup);
            oGroups[oGroup.ID] = oGroup;
        }
        foreach (__Usual uTender in aTenders)
        {
            LevelItem oTender = (LevelItem)__Usual.ToObject(uTender);
            LevelItem oGroup;
            (oGroups.TryGetValue(oTender.ParentID, out oGroup) ? oGroup : oRootLevel).AppendChild(oTender);
        }
        _AddPurchaseItems(aTenders);
        oTreeWindow.TreeView.DeleteAll();
        oTreeWindow.AddTopItemWithChilds(oRootLevel);
        return true;
    }

    /// <summary>
    /// The project's offers and agreements below their tender, its orders and addition orders
    /// below their agreement (each item's ParentStrId names its parent's StrId); a level whose
    /// query fails is left out, and so is an agreement without its offer.
    /// </summary>
    private void _AddPurchaseItems(__Array aTenders)
    {
        Dictionary<string, LevelItem> oByStrId = new Dictionary<string, LevelItem>();
        foreach (__Usual uTender in aTenders)
        {
            LevelItem oTender = (LevelItem)__Usual.ToObject(uTender);
            oByStrId[oTender.StrId] = oTender;
        }
        foreach (LevelItemFactory oFactory in new LevelItemFactory[] { new OfferLevelItemFactory(), new AgreementLevelItemFactory(), new OrderLevelItemFactory(), new AdditionOrderLevelItemFactory() })
        {
            __Array aItems = _ReadLevelItems(oFactory, new __Array(new __Usual[] { oProject.Number }));
            if (aItems == null)
                continue;
            foreach (__Usual uItem in aItems)
            {
                LevelItem oItem = (LevelItem)__Usual.ToObject(uItem);
                LevelItem oParent;
                if (oItem is Agreement)
                {
                    // An agreement is made on its supplier's offer of the tender, which gives it
                    // its supplier (its label names the supplier); one without that offer is left out.
                    Agreement oAgreement = (Agreement)oItem;
                    LevelItem oOffer;
                    if (!oByStrId.TryGetValue("Offer" + oAgreement.ParentID + "Supplier" + oAgreement.SupplierId, out oOffer))
                        continue;
                    oAgreement.Offer = (Offer)oOffer;
                }
                if (oByStrId.TryGetValue(oItem.ParentStrId, out oParent))
                {
                    oParent.AppendChild(oItem);
                    oByStrId[oItem.StrId] = oItem;
                }
            }
        }
    }

    private __Array _ReadLevelItems(LevelItemFactory oFactory, __Array aParams)
    {
        SQLQuery oQuery = aParams == null ? new SQLQuery(oProject.Connection, oFactory.Query) : new SQLQuery(oProject.Connection, oFactory.Query, aParams);
        __Array aItems = null;
        if (oQuery.Success)
        {
            aItems = new __Array();
            while (!oQuery.EOF)
            {
                Functions.AAdd(aItems, oFactory.Create(oQuery, oProject));
                oQuery.Skip(1);
            }
        }
        oQuery.Close();
        return aItems;
    }

    /// <summary>A tender group, tender, offer, agreement or order was selected in the tree: the tab window shows it.</summary>
    public virtual void LevelItemChanged(LevelItem oLI)
    {
        if (oLI is TenderGroup || oLI is Tender || oLI is Offer || oLI is Agreement || oLI is Order)
        {
            oTabWindow.Load(new __Usual(oLI), false);
        }
    }
}

/// <summary>The purchase tree of the purchase module window: a selection goes to the window's LevelItemChanged.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PurchaseViewTreeWindow : LevelItemTreeWindow
{
    protected PurchaseViewWindow oViewWindow;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public PurchaseViewTreeWindow(params __Usual[] a) : base(a)
    {
        oViewWindow = __Usual.ToObject(a[0]) as PurchaseViewWindow;
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        base.TreeViewSelectionChanged(a);
        LevelItem oLI = GetSelectedLevelItem();
        if (oLI != null && oViewWindow != null)
            oViewWindow.LevelItemChanged(oLI);
        return __Usual._NIL;
    }
}
