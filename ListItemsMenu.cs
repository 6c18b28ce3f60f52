using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using SWF = System.Windows.Forms;

/// <summary>
/// The drop-down of a previous or next button (NextPrevDBRecordListWindow._DrawNextPrevMenus):
/// when it opens, its SubMenu lists the rows before (NextItems false) or after the current row of
/// the list the window steps through; choosing one sends the window the menu command 50000 + the
/// row's position, which its NextPrevContainer turns to. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListItemsMenu : ContextMenu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ListItemsMenu(params __Usual[] a)
        : base(new __Usual[] { new __Usual(new ListItemsSubMenu(a)), a != null && a.Length > 0 ? a[0] : __Usual._NIL, a != null && a.Length > 1 ? a[1] : __Usual._NIL, 0 })
    {
        oDrop.Opening += (s, e) =>
        {
            SubMenu.FillItems();
            Items.Clear();
            foreach (SWF.ToolStripItem oItem in SubMenu.Items.Cast<SWF.ToolStripItem>().ToArray())
                Items.Add(oItem);
        };
    }

    public virtual ListItemsSubMenu SubMenu
    {
        get { return (ListItemsSubMenu)oSubMenu; }
    }
}

/// <summary>
/// The rows of a ListItemsMenu: up to MaxItems rows before or after (NextItems) the selected row of
/// the list its owner window steps through (the window's ListWindow), those the window accepts
/// (CheckListItemDesc), nearest first; item 50000 + the row's position. (oProject, nPermissionGroup)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListItemsSubMenu : _Menu
{
    public const int ItemIdOffset = 50000;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ListItemsSubMenu(params __Usual[] a) : base(a)
    {
        MaxItems = 15;
    }

    /// <summary>True: the rows after the current one; false: the rows before it.</summary>
    public virtual bool NextItems { get; set; }

    public virtual int MaxItems { get; set; }

    /// <summary>Lists the rows again from the owner window's list (none when it has no list).</summary>
    public virtual void FillItems()
    {
        ClearMenu();
        object oWin = __Usual.ToObject(Owner);
        if (oWin == null || !Functions.IsAccess(oWin, "LISTWINDOW"))
            return;
        ListWindowCommon oList = __Usual.ToObject(Functions.IVarGet(oWin, "LISTWINDOW")) as ListWindowCommon;
        if (oList == null)
            return;
        ListViewItem oSelected = __Usual.ToObject(oList.ListView.GetSelectedItem()) as ListViewItem;
        int nCurrent = oSelected == null ? (NextItems ? 0 : oList.ListView.ItemCount + 1) : oSelected.ItemIndex;
        for (int nCount = 0; nCount < MaxItems; )
        {
            __Array aNext = oList.GetNextListItems(NextItems, 1, nCurrent);
            ListItemDesc oLID = Functions.ALen(aNext) == 0 ? null : __Usual.ToObject(aNext[0]) as ListItemDesc;
            if (oLID == null)
                break;
            nCurrent = oLID.Index;
            if (Functions.IsMethod(oWin, "CHECKLISTITEMDESC") && !(bool)Functions.Send(new __Usual(oWin), new __Symbol("CHECKLISTITEMDESC"), new __Usual(oLID)))
                continue;
            AppendItem(ItemIdOffset + oLID.Index, oLID.TextValue);
            nCount++;
        }
    }
}
