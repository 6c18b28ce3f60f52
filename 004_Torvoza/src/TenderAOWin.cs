/*
 * Two occurrence windows and a chooser dialog that together let a user add purchase occurrences to
 * a tender. TenderAOWin opens TenderChooseOccurrencsDialog, which holds a checkbox list of
 * accumulated occurrences (TenderChooseAOWin) and a per-room list (TenderChooseOIRWin). Each
 * filter control in the dialog (priority radio buttons, advanced room search, owner combo box)
 * first writes a field on the shared Tender object. It then force-reloads the accumulated list
 * from oTender.OccurrencesToPurchase and selects the first row, or clears the room list when
 * nothing is left. When the dialog closes with OK, every accumulated item is saved for purchase,
 * and the tender's room filter is reset either way.
 */
using Library;
using Torvoza.Galtenix.Classes;
using System;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using VulcanVOGUIClasses;


/// <summary>
/// Lists a tender's purchase occurrences; adding goes through the chooser dialog, and deletion is
/// refused while the tender is locked.
/// </summary>
public class TenderAOWin : PurchaseArticleOccurrenceWindow
{

    /// <summary>
    /// Opens the chooser modally and, only on result 1 (set by OK), saves every accumulated
    /// occurrence in the chooser's list while a progress dialog advances.
    /// </summary>
    [ClipperCallingConvention(new string[] {})]
    public override void AddMenuCommand(params __Usual[] a)
    {
        Tender oTender = (Torvoza.Galtenix.Classes.Tender)this.oItem;

        TenderChooseOccurrencsDialog oD = new TenderChooseOccurrencsDialog(
            this, this.oProject, oTender);

        oD.Show(3);

        if (oD.Result == 1)
        {
            // Occurrences returns the whole item array of the chooser's article list, checked or
            // not, so each entry is passed to SaveForPurchase.
            __Array aArticles = oD.Occurrences;
            uint n = VulcanRTFuncs.Functions.ALen(aArticles);

            ProgressBarDialog oPB = new ProgressBarDialog(this);
            // The range runs from 0 to n and Position is set to i after each save, so with 3 items
            // the bar goes 1, 2, 3 and is full after the last save.
            oPB.Range = new Range(0, n);
            oPB.Caption = Language.GetLang("LANG_ADDING");
            oPB.Show(3);

            VulcanVOGUIClasses.Functions.ApplicationExec(1);

            TenderOccurrenceForPurchaseAccumulated oO;
            for (uint i = 1; i <= n; i++)
            {
                // The loop counts from 1 like the runtime's ALen, while the array indexer is
                // zero-based, hence i - 1.
                oO = (TenderOccurrenceForPurchaseAccumulated)__Usual.ToObject(aArticles[(int)(i - 1)]);

                oPB.AppendProgress(((DBRecord)oO.Item).Name);

                oO.SaveForPurchase();

                oPB.Position = i;
            }

            // The list is refreshed before the progress dialog is closed, so the newly saved
            // occurrences show up at once.
            Refresh();

            oPB.EndDialog(1);
        }

        // The room filter chosen inside the dialog is cleared on both OK and cancel, so it does
        // not stay on the tender afterwards.
        oTender.RoomFilter = null;
    }

    [ClipperCallingConvention(new string[] {})]
    public override void Delete(params __Usual[] a)
    {
        Tender oTender = (Torvoza.Galtenix.Classes.Tender)this.oItem;

        // A locked tender returns before base.Delete, so nothing is removed; the same text is used
        // for both the message and the title.
        if (oTender.Locked)
        {
            Library.Functions.InformationBox(Language.GetLang("LANG_TENDER_IS_LOCKED"),
                Language.GetLang("LANG_TENDER_IS_LOCKED"), this);

            return;
        }

        base.Delete();
    }


    public TenderAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
    {
        // The four column arrays are parallel and each has 8 entries, so entry k of each describes
        // the same column; the first four fields use the nested form with ITEM, the rest are plain
        // field names.
        this.aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "ArticleNumber"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "Name"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "_BimId"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "Price"}),
            "BudgetGroup", "Responsibility",
            "Quantity", "QuantityOption"});

        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ARTICLE_NO") + ":",
            Language.GetLang("LANG_NAME") + ":",
            Language.GetLang("LANG_BIM_ID") + ":",
            Language.GetLang("LANG_BUDGET_PRICE") + ":",
            Language.GetLang("LANG_BUDGETGROUP") + ":",
            Language.GetLang("LANG_RESPONSIBILITY") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_QUANTITY_OPTION") + ":"});

        this.aListViewColumWidth = new __Array(new __Usual[] {8,20,8,10,10,8,9,9});
        // Column types mark the budget price column as "Price" and the two quantity columns as
        // "I".
        this.aListViewColumType = new __Array(new __Usual[] {"", "", "", "Price", "", "", "I", "I"});

        // BuildListView is called last because it depends on the column arrays assigned above.
        this.BuildListView();
    }

}

/// <summary>
/// Checkbox list of accumulated occurrences inside the chooser dialog; its Delete override does
/// nothing.
/// </summary>
public class TenderChooseAOWin : PurchaseArticleOccurrenceWindow
{
    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a)
    {
        //kan ikke sletting
    }


    public TenderChooseAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
    {

        this.aListViewColumFields = new __Array(new __Usual[] {
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "ArticleNumber"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "Name"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "_BimId"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "Price"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "BudgetGroup"}),
            new __Array(new __Usual[]{2, new __Symbol("ITEM"), "Responsibility"}),
            "Quantity", 
            "QuantityOption"});

        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ARTICLE_NO") + ":",
            Language.GetLang("LANG_NAME") + ":",
            Language.GetLang("LANG_BIM_ID") + ":",
            Language.GetLang("LANG_BUDGET_PRICE") + ":",
            Language.GetLang("LANG_BUDGETGROUP") + ":",
            Language.GetLang("LANG_RESPONSIBILITY") + ":",
            Language.GetLang("LANG_QUANTITY") + ":",
            Language.GetLang("LANG_OPTION") + ":"});

        

        this.aListViewColumWidth = new __Array(new __Usual[] { 12, 20, 8, 8, 8, 8, 6, 6});
        this.aListViewColumType = new __Array(new __Usual[] {"", "", "", "Price", "", "", "I", "I"});

        // Checkbox state is bound to each item's Include field.
        this.EnableCheckBoxes();
        this.cCheckBoxValueField = "Include";
        this.oListView.SetExStyle(512u, true);

        this.BuildListView();
    }

    /// <summary>
    /// Copies a changed checkbox into the occurrence's Include field and tells the owner when the
    /// changed row is the selected one.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewItemChanged(params __Usual[] a)
    {
        __Usual uEvent = a != null && a.Length > 0 ? a[0] : default(__Usual);

        base.ListViewItemChanged(uEvent);

        ListViewItem p1 = (ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(uEvent), "ListViewItem"));
        // The occurrence object is read through the symbol of column 1, which is the same for
        // every row.
        ListViewColumn oCol = (ListViewColumn)__Usual.ToObject(this.oListView.GetColumn(1));

        if (!VulcanRTFuncs.Functions.Empty(p1))
        {
            TenderOccurrenceForPurchaseAccumulated o = (TenderOccurrenceForPurchaseAccumulated)__Usual.ToObject(p1.GetValue(oCol.NameSym));
            // Include is written only when it differs from the checkbox, so events that do not
            // change the check state leave the object untouched.
            if ((__Usual)o.Include != p1.Checked)
            {
                o.Include = p1.Checked;

                if (p1.Selected)
                {
                    // Send dispatches by name, so when the owner is the chooser dialog this runs
                    // its AggregatedOccurrenceChanged and the room list follows the selected row.
                    VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("AGGREGATEDOCCURRENCECHANGED"), new __Usual(o));
                }
            }
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Returns early when the same item is already loaded and no reload is forced; the dialog
    /// always passes true so that filter changes take effect.
    /// </summary>
    public override bool Load(DBItem oItem, bool lForceReload)
    {
        if (!VulcanRTFuncs.Functions.Empty(this.oItem) && !lForceReload && this.oItem == oItem)
            return true;

        this.Pointer = new Vulcan.VO.Pointer(5);
        this.oItem = oItem;

        Tender oTender = (Torvoza.Galtenix.Classes.Tender)oItem;
        // The item array is replaced with the tender's OccurrencesToPurchase, which is also what
        // the dialog's Occurrences property later returns.
        this.aItems = oTender.OccurrencesToPurchase;
        
        this.Caption = Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oItem).Name;
        this.RefreshListView();

        this.Pointer = new Vulcan.VO.Pointer(6);

        return true;
    }

}


public partial class TenderChooseOccurrencsDialog : ResizableDialog
{
    protected Project oProject;

    protected TenderChooseAOWin oArticleWin;

    protected TenderChooseOIRWin oOccurrenceWin;

    protected Tender oTender;

    /// <summary>
    /// One radio element per project article priority, in the same order as
    /// oProject.ArticlePriorities.
    /// </summary>
    protected __Array aGUIElementRadio;

    protected OKCancelButtonDrawer oBD;

    protected GUIElementComboBox oGEOwner;

    /// <summary>
    /// Shows method results such as the "set" marker for the advanced room search.
    /// </summary>
    protected GUIElementCollection oGEC;

    /// <summary>
    /// Loads the room list for the given accumulated occurrence; the filter handlers pass null when
    /// the filtered list is empty.
    /// </summary>
    public virtual void AggregatedOccurrenceChanged(Occurrence oO)
    {
        if (!VulcanRTFuncs.Functions.Empty(this.oOccurrenceWin))
            this.oOccurrenceWin.Load(oO, false);

    }

    /// <summary>
    /// A click on any radio button rebuilds the tender's priority list from all radio values and
    /// then reloads the article list.
    /// </summary>
    [ClipperCallingConvention(new string[] {"oBCE"})]
    public override __Usual ButtonClick(params __Usual[] a)
    {
        __Usual oBCE = a != null && a.Length > 0 ? a[0] : default(__Usual);
        __Usual o1 = base.ButtonClick(oBCE);

        if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oBCE), "Control")), "RADIOBUTTON"))
        {
            // en radioknapp for prioritet ble trykket
            uint n = VulcanRTFuncs.Functions.ALen(this.aGUIElementRadio);
            __Array a2 = this.oProject.ArticlePriorities;

            __Array aPriorities = new __Array(new __Usual[0]);
            System.String sTemp = "";

            uint i;
            for (i = 1; i <= n; i++)
            {
                sTemp = (System.String)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.aGUIElementRadio[(int)(i - 1)]), "Control")), "Value");
                // Each pair is the second element of the i-th project priority row with the radio
                // value, where "N" becomes an empty string; radios "A" and "N" give
                // {{p1,"A"},{p2,""}}. More radios than priority rows would index past the project
                // array.
                VulcanRTFuncs.Functions.AAdd(aPriorities, new __Array(new __Usual[] {a2.__GetElement(new int[] {(int)(i - 1), 1}), 
                    (__Usual)(sTemp == "N" ? "" : sTemp)}));
            }

            this.oTender.Priorities = aPriorities;

            // Reload is forced, since the tender object is unchanged and only its priorities
            // differ.
            this.oArticleWin.Load(this.oTender, true);

            // Selecting the first row raises the item-changed event that refills the room list;
            // with no rows the room list is emptied directly.
            if (this.oArticleWin.ListView.ItemCount > 0)
                this.oArticleWin.ListView.SelectItem(1);
            else
                this.AggregatedOccurrenceChanged(null);
        }

        return o1;
    }

    /// <summary>
    /// On a confirmed room search, the search result becomes the tender's room filter, the method
    /// is marked as set and the list is reloaded.
    /// </summary>
    [ClipperCallingConvention(new string[] {})]
    public virtual void SearchRoomAdvanced(params __Usual[] a)
    {
        RoomSearchViewWindow oSB = new RoomSearchViewWindow(this, this.oProject);

        oSB.Show(3);

        if (oSB.Result == 1)
        {
            this.oTender.RoomFilter = oSB.SearchBuilderResult;

            this.oGEC.SetMethodResult(new __Symbol("SEARCHROOMADVANCED"), Language.GetLang("LANG_SET"), "");

            this.oArticleWin.Load(this.oTender, true);

            if (this.oArticleWin.ListView.ItemCount > 0)
                this.oArticleWin.ListView.SelectItem(1);
            else
                this.AggregatedOccurrenceChanged(null);
        }
    }

    [ClipperCallingConvention(new string[] {})]
    public virtual __Usual Cancel(params __Usual[] a)
    {
        // Result 0 makes the caller skip saving.
        this.EndDialog(0);


        return __Usual._NIL;
    }

    /// <summary>
    /// Removes the room filter and its marker, then reloads the same way as the other filters.
    /// </summary>
    [ClipperCallingConvention(new string[] {})]
    public virtual void ClearSearchRoomAdvanced(params __Usual[] a)
    {
        this.oGEC.SetMethodResult(new __Symbol("SEARCHROOMADVANCED"), "", "");

        this.oTender.RoomFilter = null;

        this.oArticleWin.Load(this.oTender, true);

        if (this.oArticleWin.ListView.ItemCount > 0)
            this.oArticleWin.ListView.SelectItem(1);
        else
            this.AggregatedOccurrenceChanged(null);

    }

    [ClipperCallingConvention(new string[] {})]
    public virtual __Usual OK(params __Usual[] a)
    {
        // Result 1 is the value AddMenuCommand checks before saving.
        this.EndDialog(1);

        return __Usual._NIL;
    }

    public virtual __Array Occurrences
    {
        get
        {
            return this.oArticleWin.Items;
        }
    }

    /// <summary>
    /// Reacts only when the event comes from the owner combo box; the "no restriction" entry is
    /// stored as an empty string, any other value as the owner name.
    /// </summary>
    [ClipperCallingConvention(new string[] {"oControlEvent"})]
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        __Usual oControlEvent = a != null && a.Length > 0 ? a[0] : default(__Usual);
        
        base.ListBoxSelect(oControlEvent);

        if (!VulcanRTFuncs.Functions.Empty(this.oGEOwner) && !VulcanRTFuncs.Functions.Empty(oControlEvent) &&
            new __Usual(this.oGEOwner.Control) == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
        {
            this.oTender.RestrictToOwner = this.oGEOwner.Value == (__Usual)Language.GetLang("LANG_NO_RESTRICTION")
                ? "" : (string)this.oGEOwner.Value;

            this.oArticleWin.Load(this.oTender, true);

            if (this.oArticleWin.ListView.ItemCount > 0)
                this.oArticleWin.ListView.SelectItem(1);
            else
                this.AggregatedOccurrenceChanged(null);

        }

        return __Usual._NIL;
    }

}

/// <summary>
/// Per-room occurrences of the selected accumulated occurrence, with checkboxes and a context menu
/// for swapping quantity and option.
/// </summary>
public class TenderChooseOIRWin : TenderOIRWin
{
    /// <summary>
    /// Set through AccumulatedWin so swaps can refresh the matching accumulated row.
    /// </summary>
    protected TenderChooseAOWin oAccumulatedWin;

    public virtual TenderChooseAOWin AccumulatedWin
    {
        set
        {
            this.oAccumulatedWin = value;
        }
    }

    /// <summary>
    /// Swaps quantity and option on each selected room row and moves the difference into its
    /// accumulated occurrence.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void SwapBuyOptionValues(params __Usual[] a)
    {
        __Array aSelRecords = this.GetSelectedDBRecords();

        uint i;
        uint n = VulcanRTFuncs.Functions.ALen(aSelRecords);

        for (i = 1; i <= n; i++)
        {
            TenderOccurrenceForPurchase oO = (TenderOccurrenceForPurchase)__Usual.ToObject(aSelRecords[(int)(i - 1)]);
            TenderOccurrenceForPurchaseAccumulated oA = (TenderOccurrenceForPurchaseAccumulated)oO.Item;
            
            // Oppdater totalsum
            oA.Quantity = oA.Quantity + oO.QuantityOption - oO.Quantity;
            // With accumulated Q=10, QO=2 and room Q=4, QO=1, the accumulated values become
            // Q=10+1-4=7 and QO=2-1+4=5; the sum of 12 is kept, and the room row becomes Q=1,
            // QO=4.
            oA.QuantityOption = oA.QuantityOption - oO.QuantityOption + oO.Quantity;

            // Oppdater denne
            int iTemp = oO.QuantityOption;

            oO.QuantityOption = oO.Quantity;
            oO.Quantity = iTemp;

            // Both windows must be updated, otherwise the accumulated row would show stale totals;
            // oAccumulatedWin has to be assigned before this runs.
            this._UpdateItem(oO, new __Symbol("UPDATE"));
            this.oAccumulatedWin._UpdateItem(oA, new __Symbol("UPDATE"));
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a)
    {
    }

    public override void DoOpen(DBRecord oItem)
    {
    }

    /// <summary>
    /// Rows come from the RoomOccurrences array of the accumulated occurrence passed to Load.
    /// </summary>
    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        TenderOccurrenceForPurchaseAccumulated oO = (TenderOccurrenceForPurchaseAccumulated)oItem;

        __Array aArray = oO.RoomOccurrences;

        return aArray;
    }

    public TenderChooseOIRWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, oListType)
    {
        // Include is the checkbox field here as well, so room rows can be included one by one.
        this.cCheckBoxValueField = "Include";
        this.oListView.SetExStyle(512u, true);
        this.EnableCheckBoxes();

        // Lager en kontekstmenu og definerer actions.
        ContextMenu oM = new ContextMenu(new __Array(new __Usual[] {1241, 1242}), oProject, 4, 1);

        oM.AddItem(Language.GetLang("LANG_SWAP_BUY_OPTION_VALUES"),
            new __Symbol("SWAPBUYOPTIONVALUES"), 1, true);

        this.oListView.ContextMenu = oM;
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewItemChanged(params __Usual[] a)
    {
        __Usual oEvent = a != null && a.Length > 0 ? a[0] : default(__Usual);

        // The column is fetched before the base handler runs, and Include is then set to the
        // checkbox state on every change, without a comparison.
        ListViewColumn oCol = (ListViewColumn)__Usual.ToObject(this.oListView.GetColumn(1));
        __Usual o1 = base.ListViewItemChanged(oEvent);

        ListViewItem p1 = (ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem"));

        if (!VulcanRTFuncs.Functions.Empty(p1))
        {
            TenderOccurrenceForPurchase o = (TenderOccurrenceForPurchase)__Usual.ToObject(p1.GetValue(oCol.NameSym));
            o.Include = p1.Checked;
        }

        return o1;
    }

}
