/*
 * Lists the room occurrences of one accumulated article occurrence, with checkboxes bound to each
 * occurrence's Include field, beside an AgreementChooseAOWin whose totals depend on them. A user
 * tick writes Include and makes that article window redraw all its rows. While the article window
 * is itself updating, this window ignores its own item changes by reading that window's public
 * lListUpdating flag. AccumulatedWin must be assigned before any item change is raised.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza;

public class AgreementChooseOIRWin : AgreementOIRWin {

    /// <summary>
    /// Set through the write-only AccumulatedWin property; ListViewItemChanged reads it on every
    /// event, so it must be assigned first.
    /// </summary>
    protected AgreementChooseAOWin oAccumulatedWin;
    public virtual AgreementChooseAOWin AccumulatedWin {
        set { oAccumulatedWin = value; }
    }



    public AgreementChooseOIRWin(Vulcan.__Usual oOwner, Vulcan.__Usual oProject, EquipmentListType oListType) :
      base(oOwner, oProject, oListType) {
        this.cCheckBoxValueField = "Include";
        ((Vulcan.VO.Control)this.oListView).SetExStyle(512u, true);
        this.EnableCheckBoxes();
        // The context menu gets an array of two ids, the project and two further numbers, and
        // replaces whatever menu the list view had.
        ContextMenu oCM = new ContextMenu((Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { 1241, 1242 }), oProject, 4, 1);
        this.oListView.ContextMenu = oCM;
    }


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void Delete(params Vulcan.__Usual[] acs) {
        // this window may not be closed by the user
        return;
    }

    /// <summary>
    /// Left empty, so opening a row's record does nothing here.
    /// </summary>
    public override void DoOpen(DBRecord oDBRecord) {
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override Vulcan.__Usual ListViewItemChanged(params Vulcan.__Usual[] a) {
        Vulcan.__Usual oEvent = (a != null && a.Length >= 1) ? a[0] : Vulcan.__Usual._NIL;
        {
            // Stops feedback: the article window raises this flag while its UpdateAllItems, called
            // below, and its other programmatic passes run.
            if (oAccumulatedWin.lListUpdating)
                return new Vulcan.__Usual();
            // Fetched before the base call; the first column's name symbol is the key to the row's
            // object.
            Vulcan.VO.ListViewColumn oObjectColumn = (Vulcan.VO.ListViewColumn)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)oListView).GetColumn(1));
            Vulcan.__Usual uRetVal = base.ListViewItemChanged(oEvent);
            Vulcan.VO.ListViewItem item = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ListViewItem"));
            if (!(VulcanRTFuncs.Functions.Empty(item))) {
                AgreementOccurrenceForPurchase oOccurrence = (AgreementOccurrenceForPurchase)Vulcan.__Usual.ToObject(item.GetValue(oObjectColumn.NameSym));
                // Only a changed tick counts. Example: Include is true and the user clears the
                // box, so Checked is false, Include becomes false and the article window redraws
                // its accumulated rows.
                if ((Vulcan.__Usual)oOccurrence.Include != item.Checked) {
                    oOccurrence.Include = item.Checked;
                    oAccumulatedWin.UpdateAllItems();
                }
            }
            return uRetVal;
        }
    }

    /// <summary>
    /// This window's rows come from the RoomOccurrences of the item passed in; anything other than
    /// an AgreementOccurrenceAccumulatedToInclude fails the cast.
    /// </summary>
    public override Vulcan.__Array GetOccurrenceObjectsFromItem(DBItem oItem) {
        {
            AgreementOccurrenceAccumulatedToInclude oAgreementOccurrence = (AgreementOccurrenceAccumulatedToInclude)oItem;
            return oAgreementOccurrence.RoomOccurrences;
        }
    }
}
