using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A level tree in a module view window (Torvoza.Galtenix.GUI.AbstractViewWindow, the articles module): each new
/// selection goes to the window's LevelItemChanged with the level (null on a node that is no level, as the
/// temporary search node), the node left and the node selected. In the room module's tree tab
/// (RoomTreeTab) the tab gets the selected level.
/// </summary>
public abstract partial class AbstractLevelItemTreeWindow
{
    [ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        base.TreeViewSelectionChanged(a);
        TreeViewSelectionEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TreeViewSelectionEvent : null;
        TreeViewItem oOldItem = oEvent == null ? null : __Usual.ToObject(oEvent.OldTreeViewItem) as TreeViewItem;
        TreeViewItem oNewItem = GetSelectedItem();
        Torvoza.Galtenix.GUI.AbstractViewWindow oViewWindow = __Usual.ToObject(this.Owner) as Torvoza.Galtenix.GUI.AbstractViewWindow;
        if (oViewWindow != null)
            oViewWindow.LevelItemChanged(GetSelectedLevelItem(), oOldItem, oNewItem);
        else if (__Usual.ToObject(this.Owner) is galteNix.RoomTreeTab && GetSelectedLevelItem() != null)
            ((galteNix.RoomTreeTab)__Usual.ToObject(this.Owner)).LevelItemChanged(GetSelectedLevelItem());
        return __Usual._NIL;
    }
}
