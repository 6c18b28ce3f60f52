using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The list of occurrences (equipment of a room, a room template or an article) inside the window
/// that knows them: a row's description comes from the owner's DoGetListItemDesc(occurrence,
/// default name) and its icon from the owner's GetImageIndex(occurrence) when the owner has them;
/// a double click edits the selected occurrence (the owner's EditOccurrence).
/// (The article quantity windows, the equipment tabs of the room window.)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class OccurrenceListWindow : DBRecordListWindow2
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public OccurrenceListWindow(params __Usual[] a) : base(a)
    {
    }

    protected virtual bool _OwnerHas(string cMethod)
    {
        object oOwner = __Usual.ToObject(this.Owner);
        return oOwner != null && Functions.IsMethod(oOwner, cMethod);
    }

    [ClipperCallingConvention(new string[] { "oRecord", "cDefaultName" })]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        if (a != null && a.Length > 0 && __Usual.ToObject(a[0]) is ArticleOccurrence && _OwnerHas("DOGETLISTITEMDESC"))
            return Functions.Send(this.Owner, new __Symbol("DOGETLISTITEMDESC"), a[0], a.Length > 1 ? a[1] : (__Usual)"");
        return base.GetListItemDesc(a);
    }

    public override int GetImageIndex(DBRecord oItem)
    {
        if (oItem != null && _OwnerHas("GETIMAGEINDEX"))
            return (int)Functions.Send(this.Owner, new __Symbol("GETIMAGEINDEX"), new __Usual(oItem));
        return base.GetImageIndex(oItem);
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
    {
        if (GetSelectedDBRecord() != null && _OwnerHas("EDITOCCURRENCE"))
        {
            Functions.Send(this.Owner, new __Symbol("EDITOCCURRENCE"));
            return __Usual._NIL;
        }
        return base.ListViewMouseButtonDoubleClick(a);
    }

    /// <summary>Before the list's context menu opens, the owner's DoMenuInit(menu) enables its items.</summary>
    [ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        if (a != null && a.Length > 0 && __Usual.ToObject(a[0]) is MenuInitEvent && _OwnerHas("DOMENUINIT"))
            Functions.Send(this.Owner, new __Symbol("DOMENUINIT"), ((MenuInitEvent)__Usual.ToObject(a[0])).Menu);
        return base.MenuInit(a);
    }

    /// <summary>A command of the list's menu the list has no method for goes to the owner's MenuCommand (e.g. an article of the "switch article" sub menu, its label's cargo).</summary>
    [ClipperCallingConvention(new string[] { "oMenuCommandEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        MenuCommandEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as MenuCommandEvent : null;
        if (oEvent != null && _OwnerHas("MENUCOMMAND") && !Functions.IsMethod(this, oEvent.NameSym.ToString()))
            return Functions.Send(this.Owner, new __Symbol("MENUCOMMAND"), a[0]);
        return base.MenuCommand(a);
    }

    /// <summary>Drops a sort by a column: the rows keep the order they are loaded in (RefreshListView redraws them).</summary>
    public virtual void ClearSort()
    {
        System.Windows.Forms.ListView oLV = ListView == null ? null : ListView.Surface as System.Windows.Forms.ListView;
        if (oLV != null)
        {
            oLV.ListViewItemSorter = null;
            oLV.Sorting = System.Windows.Forms.SortOrder.None;
        }
    }
}
