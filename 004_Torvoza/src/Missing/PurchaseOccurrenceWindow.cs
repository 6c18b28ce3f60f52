using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The purchase occurrence lists of the purchase windows (tender, offer, agreement, order,
/// consignment): Load(oItem) lists the occurrences GetOccurrenceObjectsFromItem gives for the item
/// (by default the item's own Occurrences; the kinds list those of a room, an offered article,
/// individuals …). The kinds pair an aggregated list per article with a list per room and keep
/// each other up to date (ReloadSelectedItem). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PurchaseOccurrenceWindow : DBRecordListWindow
{
    protected DBItem oItem;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public PurchaseOccurrenceWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>The item whose occurrences are listed.</summary>
    public virtual DBItem Item
    {
        get { return oItem; }
    }

    /// <summary>No occurrence listed.</summary>
    public virtual bool Empty
    {
        get { return Functions.ALen(aItems) == 0; }
    }

    /// <summary>The occurrences listed for oItem.</summary>
    public virtual __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        return oItem == null ? new __Array() : (oItem.Occurrences ?? new __Array());
    }

    /// <summary>Lists the occurrences of oItem (none for null); the same item is read again only with lForceReload.</summary>
    public virtual bool Load(DBItem oItem, bool lForceReload)
    {
        if (oItem != null && oItem == this.oItem && !lForceReload)
            return true;
        this.oItem = oItem;
        aItems = GetOccurrenceObjectsFromItem(oItem);
        this.RefreshListView();
        return true;
    }

    /// <summary>Reads the selected occurrence again and shows it (another list changed it).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ReloadSelectedItem(params __Usual[] a)
    {
        DBRecord oRecord = this.GetSelectedDBRecord();
        if (oRecord == null)
            return;
        oRecord.Load(null);
        this._UpdateItem(oRecord, new __Symbol("UPDATE"));
    }
}
