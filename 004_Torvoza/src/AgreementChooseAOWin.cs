/*
 * Shows an agreement's accumulated occurrences per offered article as a checkbox list, where each
 * row's tick mirrors the row object's Include field. Load fills the list from the agreement's
 * OccurrencesToAgreement. A user tick updates Include, moves the selection to that row and
 * notifies the owner window through the symbol AGGREGATEDOCCURRENCECHANGED. The public
 * lListUpdating flag is raised around programmatic refreshes and selection passes, so item-change
 * events raised meanwhile are not taken for user ticks. The paired room-occurrence window reads
 * the same flag to mute its own handler.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza;

public class AgreementChooseAOWin : PurchaseArticleOccurrenceWindow {
    /// <summary>
    /// Public so the paired room-occurrence window can read it. It is true only while _SelectAll,
    /// UpdateAllItems, ListViewSelectionChanged or the refresh in Load runs, and each of these sets
    /// it back to false afterwards.
    /// </summary>
    public bool lListUpdating = false;


    public AgreementChooseAOWin(Vulcan.__Usual oOwner, Vulcan.__Usual oProject, EquipmentListType oListType) :
      base(oOwner, oProject, "", false, oListType) {
        // Each entry is a triple: 2, the OFFEREDARTICLE symbol and a field name. The four column
        // arrays set here line up by position and have 13 entries each, so adding or removing a
        // column means changing all four before BuildListView runs.
        aListViewColumFields = new Vulcan.__Array(new Vulcan.__Usual[] {
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "TenderArticleNumber" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "TenderArticleName" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "TenderArticleBimId" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "ModelNo" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "Name" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "ModelName" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "Fabricate" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "TenderArticlePrice" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "Price" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "Currency" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "CurrencyCalculatedPrice" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "CorrectedPrice" }),
          (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 2, (Vulcan.__Usual)new Vulcan.__Symbol("OFFEREDARTICLE"), "LifeTimeCostPrice" }) });

        // The eleventh header appends the project's default currency in parentheses, so a default
        // currency of EUR gives the unit-price label followed by "(EUR):".
        aListViewColumNames = new Vulcan.__Array(new Vulcan.__Usual[] {
          Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURE") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_BUDGET_PRICE") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_UNIT_PRICE") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_CURRENCY") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_UNIT_PRICE") + "(" + this.oProject.AppData.DefaultCurrency + "):",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_CORRECTED_UNIT_PRICE") + ":",
          Torvoza.Galtenix.Language.Language.GetLang("LANG_LIFETIME_COST") + ":" });

        aListViewColumWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 12, 20, 8, 8, 20, 10, 8, 12, 8, 7, 11, 11, 11 });
        // "Price" marks the budget, unit, currency-calculated, corrected and lifetime-cost
        // columns; the currency column stays untyped.
        aListViewColumType = new Vulcan.__Array(new Vulcan.__Usual[] { "", "", "", "", "", "", "", "Price", "Price", "", "Price", "Price", "Price" });

        this.EnableCheckBoxes();
        // Ties each row's checkbox to its object's Include field, which ListViewItemChanged
        // compares with the tick.
        this.cCheckBoxValueField = "Include";
        ((Vulcan.VO.Control)this.oListView).SetExStyle(512u, true);
        // Runs last because it relies on the column arrays and checkbox settings made above.
        this.BuildListView();
    }


    public override void _SelectAll(bool l) {
        // The base pass can raise item-change events for many rows; the flag keeps
        // ListViewItemChanged from treating each of them as a user tick and notifying the owner.
        lListUpdating = true;
        base._SelectAll(l);
        lListUpdating = false;
    }


    /// <summary>
    /// With an empty body the base Delete never runs, whatever arguments are passed.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void Delete(params Vulcan.__Usual[] acs) {
        // this window may not be closed by the user
        return;
    }


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override Vulcan.__Usual ListViewItemChanged(params Vulcan.__Usual[] a) {
        // The event arrives as the first Clipper-style argument, or as NIL when none is passed.
        Vulcan.__Usual oEvent = (a != null && a.Length >= 1) ? a[0] : Vulcan.__Usual._NIL;
        {
            // The base handler runs first and for every event, programmatic ones included.
            base.ListViewItemChanged(oEvent);
            Vulcan.VO.ListViewItem item = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ListViewItem"));
            // The row's object is stored under the name symbol of the first column, so that symbol
            // is the key used to read it back.
            Vulcan.VO.ListViewColumn oObjectColumn = (Vulcan.VO.ListViewColumn)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)oListView).GetColumn(1));
            if (!(VulcanRTFuncs.Functions.Empty(item)) && !(lListUpdating)) { // an item, changed by the user and not programmatically
                AgreementOccurrenceAccumulatedToInclude oAggregatedO = (AgreementOccurrenceAccumulatedToInclude)Vulcan.__Usual.ToObject(item.GetValue(oObjectColumn.NameSym));


                // Only a real change of tick state gets past here; events that alter other item
                // attributes, or repeat the current tick, leave Include and the owner untouched.
                // Example: Include is false and the user ticks the row, so Checked is true, the
                // two differ and Include becomes true.
                if ((Vulcan.__Usual)oAggregatedO.Include != item.Checked) {
                    oAggregatedO.Include = item.Checked;
                    Vulcan.VO.ListViewItem oSelectedItem = this.GetSelectedItem();
                    // Keeps the highlighted row the same as the one whose occurrences the owner is
                    // about to show. If the ticked row is already selected, or nothing is
                    // selected, the selection is left alone; writing both items back makes the
                    // list view show the change.
                    if (oSelectedItem != item && !(VulcanRTFuncs.Functions.Empty(oSelectedItem))) {
                        // select the changed checkbox item
                        oSelectedItem.Selected = false;
                        item.Selected = true;
                        ((Vulcan.VO.ListView)oListView).SetItemAttributes(oSelectedItem);
                        ((Vulcan.VO.ListView)oListView).SetItemAttributes(item);
                    }
                    // Send calls the owner's method of that name by late binding; in
                    // AgreementChooseOccurrencesDialog that is AggregatedOccurrenceChanged, which
                    // loads this object into the room-occurrence window.
                    VulcanRTFuncs.Functions.Send(this.Owner, (Vulcan.__Usual)new Vulcan.__Symbol("AGGREGATEDOCCURRENCECHANGED"), new Vulcan.__Usual(oAggregatedO));
                }
            }
            return new Vulcan.__Usual();
        }
    }


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void UpdateAllItems(params Vulcan.__Usual[] acs) {
        // The room-occurrence window calls this after a room tick changes a total; the raised flag
        // silences both windows' item-change handlers during the redraw.
        lListUpdating = true;
        base.UpdateAllItems();
        lListUpdating = false;
    }



    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a) {
        Vulcan.__Usual oItem = (a != null && a.Length >= 1) ? a[0] : Vulcan.__Usual._NIL;
        {
            // The base selection handling can touch items; the flag keeps those touches from
            // counting as user ticks.
            lListUpdating = true;
            base.ListViewSelectionChanged(oItem);
            lListUpdating = false;
            return new Vulcan.__Usual();
        }
    }


    public override bool Load(DBItem oItem, bool lForceReload) {
        {
            // The pointer is swapped for the duration of the load and replaced at the end.
            this.Pointer = new Vulcan.VO.Pointer(5);
            this.oItem = oItem;
            Agreement oAgreement = (Agreement)oItem;
            // Rows come from the agreement's OccurrencesToAgreement; oItem must be an Agreement or
            // the cast above fails.
            this.aItems = oAgreement.OccurrencesToAgreement;
            this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCES") + " - " + ((DBRecord)oAgreement).Name;
            // Filling the list sets each checkbox from Include; without the flag every row would
            // look like a user tick and send a notification.
            lListUpdating = true;
            this.RefreshListView();
            lListUpdating = false;
            this.Pointer = new Vulcan.VO.Pointer(6);
            // Always reports success.
            return true;
        }
    }

}
