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

    /// <summary>The equipment list the occurrences belong to (given by the kinds' constructors).</summary>
    protected EquipmentListType oListType;

    /// <summary>
    /// With check boxes (EnableCheckBoxes): the variable of the row's record that its check box
    /// shows and sets (e.g. "Include"); empty = the boxes start as DefaultCheckBoxValue.
    /// </summary>
    protected string cCheckBoxValueField = "";

    /// <summary>Whether a row's check box starts ticked when no cCheckBoxValueField is given.</summary>
    public virtual bool DefaultCheckBoxValue { get; set; }

    /// <summary>Reads the item's occurrences again and lists them (after occurrences were added).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Refresh(params __Usual[] a)
    {
        Load(oItem, true);
    }

    protected override void _FillRow(ListViewItem oLVI, ListItemDesc oLID)
    {
        base._FillRow(oLVI, oLID);
        if (((System.Windows.Forms.ListView)oListView.Surface).CheckBoxes)
        {
            object oRecord = _ItemOf(oLVI);
            oLVI.Checked = !string.IsNullOrEmpty(cCheckBoxValueField) && oRecord != null && Functions.IsAccess(oRecord, cCheckBoxValueField)
                ? (bool)Functions.IVarGet(oRecord, cCheckBoxValueField)
                : DefaultCheckBoxValue;
        }
    }

    /// <summary>Ticks (l) or clears every row's check box, and the rows' cCheckBoxValueField with it.</summary>
    public virtual void _SelectAll(bool l)
    {
        for (int i = 1; i <= oListView.ItemCount; i++)
        {
            ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
            if (oLVI == null)
                continue;
            object oRecord = _ItemOf(oLVI);
            if (!string.IsNullOrEmpty(cCheckBoxValueField) && oRecord != null && Functions.IsAccess(oRecord, cCheckBoxValueField))
                Functions.IVarPut(oRecord, cCheckBoxValueField, l);
            oLVI.Checked = l;
            oListView.SetItemAttributes(oLVI);
        }
    }

    /// <summary>Writes every row again from its record (another list changed them).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void UpdateAllItems(params __Usual[] a)
    {
        for (int i = 1; i <= oListView.ItemCount; i++)
        {
            ListViewItem oLVI = __Usual.ToObject(oListView.GetItemAttributes(i)) as ListViewItem;
            DBRecord oRecord = oLVI == null ? null : _ItemOf(oLVI) as DBRecord;
            if (oRecord != null)
                _UpdateItem(oRecord, new __Symbol("UPDATE"));
        }
    }

    /// <summary>
    /// Delete with the caller's warning text: after Yes each selected record is marked deleted and
    /// saved, and a deleted one leaves the list (as Delete does with its own text).
    /// </summary>
    public virtual void _Delete(string cWarning)
    {
        __Array aSelected = GetSelectedDBRecords();
        if (!oProperties.lEnableDelete || Functions.ALen(aSelected) == 0)
            return;
        TextBox oTextBox = new TextBox(new __Usual[] { this, Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE"), cWarning });
        oTextBox.TYPE = BUTTONYESNO + BOXICONQUESTIONMARK;
        if ((int)oTextBox.Show() != BOXREPLYYES)
            return;
        foreach (__Usual uRecord in aSelected)
        {
            DBRecord oRecord = (DBRecord)__Usual.ToObject(uRecord);
            oRecord.Delete();
            if (oRecord.Save())
                Remove(new __Usual(oRecord));
            else
                oRecord.Undelete();
        }
    }

    /// <summary>The window this list lies in (VO's oParent: the owner).</summary>
    protected virtual object oParent
    {
        get { return __Usual.ToObject(Owner); }
    }
}
