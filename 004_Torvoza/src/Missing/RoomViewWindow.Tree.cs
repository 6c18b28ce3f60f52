using Torvoza.Galtenix.Classes;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// What the room tree tab (galteNix.RoomTreeTab, the left pane) asks of the room module window:
/// the tab window on the right (RoomViewTabWindow), the model equipment check of the selected
/// rooms, keys pressed in the trees, and a change of the tree page (room levels / zones).
/// </summary>
public partial class RoomViewWindow
{
    /// <summary>The left pane: the room level and zone trees.</summary>
    public virtual galteNix.RoomTreeTab TreeTab
    {
        get { return oTreeTab; }
    }

    /// <summary>The right pane (as the tree tab names it): the room list and the level's pages.</summary>
    public virtual Torvoza.Galtenix.RoomViewTabWindow RoomViewTabWindow
    {
        get { return oTabWindow; }
    }

    /// <summary>Checks the selected rooms' equipment against their model spaces (the room list shows the result).</summary>
    public virtual void IFCCheckEquipment()
    {
        oRoomListWindow.IFCCheckEquipment();
    }

    /// <summary>A key in a tree: F3 (114) goes to the room list's quick search when it has one.</summary>
    public virtual void OnKey(__Usual oControl, __Usual wKeyCode)
    {
        if (wKeyCode.IsNumeric && (int)wKeyCode == 114 && Functions.IsMethod(oRoomListWindow, "SETFOCUSINQUICKSEARCH"))
            Functions.Send(new __Usual(oRoomListWindow), new __Symbol("SETFOCUSINQUICKSEARCH"));
    }

    /// <summary>The tree tab turned to another tree: the right pane shows that tree's selected level (a zone, a room level).</summary>
    public virtual void RoomTabChanged(LevelItemTreeWindow oTree)
    {
        LevelItem oLI = oTree == null ? null : oTree.GetSelectedLevelItem();
        if (oLI != null)
            LevelItemChanged(oLI);
    }
}
