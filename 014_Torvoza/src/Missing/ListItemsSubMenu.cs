using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The items of a ListItemsMenu (oProject, nPermissionGroup): the rows of the list a next/previous
/// window steps through, before the current row (NextItems false, the back button's) or after it
/// (NextItems true, the forward button's), nearest first, skipping the rows the window does not
/// step to (its CheckListItemDesc), as its NextPrevContainer finds them. Each item's id is 50000 +
/// the row's position (from 1): the window's container turns to that row when it is chosen.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListItemsSubMenu : _Menu
{
    /// <summary>Offset of the items' ids (NextPrevContainer.MenuCommand takes ids above it as rows).</summary>
    protected const int ROW_ID_BASE = 50000;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ListItemsSubMenu(params __Usual[] a) : base(a)
    {
    }

    /// <summary>True: the rows after the current one; false: those before it.</summary>
    public virtual bool NextItems { get; set; }

    /// <summary>
    /// Lists the rows of oWin's list (its ListWindow) on the side NextItems names, from the row
    /// selected in the list (the row the window shows); no list, no items.
    /// </summary>
    public virtual void ReadItems(Window oWin)
    {
        ClearMenu();
        if (oWin == null || !Functions.IsAccess(oWin, "ListWindow"))
            return;
        ListWindowCommon oListWindow = __Usual.ToObject(Functions.IVarGet(oWin, "ListWindow")) as ListWindowCommon;
        if (oListWindow == null || oListWindow.ListView == null)
            return;
        ListViewItem oSelected = __Usual.ToObject(oListWindow.ListView.GetSelectedItem()) as ListViewItem;
        int nCurrent = oSelected == null ? 0 : (int)oSelected.ItemIndex;
        while (true)
        {
            __Array aNext = oListWindow.GetNextListItems(NextItems, 1, nCurrent);
            if (Functions.Empty(aNext))
                return;
            ListItemDesc oLID = __Usual.ToObject(aNext.__GetElement(0)) as ListItemDesc;
            if (oLID == null)
                return;
            nCurrent = oLID.Index;
            if (Functions.IsMethod(oWin, "CheckListItemDesc") && !(bool)Functions.Send(new __Usual(oWin), new __Symbol("CHECKLISTITEMDESC"), new __Usual(oLID)))
                continue;
            AppendItem(ROW_ID_BASE + oLID.Index, oLID.TextValue);
        }
    }
}
