using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// What the room list (RoomItemListWindow) and the room tab window (RoomViewTabWindow) ask of the
/// room module window they sit in: searches to load, drags to start, the IFC status of the tree's
/// levels (the tree tab: room levels and zones), the model viewer to highlight in, focus and Tab
/// keys to pass on.
/// </summary>
public partial class RoomViewWindow
{
    /// <summary>Lists the rooms the search finds (the quick search of the list or a saved / advanced one): the tab window shows the room list alone with the search as heading.</summary>
    public virtual void LoadSearch(SearchViewWindowResult oSearch)
    {
        if (oSearch == null)
            return;
        oCurrentLevel = null;
        oTabWindow.Load(new __Usual(oSearch), true);
    }

    /// <summary>
    /// A drag starts in oWindow (the room list) with aObjects (its selected records): this window
    /// keeps them and the mouse until the drop (the tree takes rooms moved to another level).
    /// </summary>
    public virtual unsafe void DoStartDrag(Window oWindow, __Array aObjects)
    {
        lDragFirst = true;
        oDragWindow = oWindow;
        aDragObjects = aObjects;
        VulcanVOWin32APILibrary.Functions.SetCapture(this.Handle());
    }

    /// <summary>The drag ends: let go over the tree tab, its page takes the dragged records (RoomTreeTab.DoMouseButtonUp).</summary>
    public override __Usual MouseButtonUp(params __Usual[] a)
    {
        __Usual uRet = base.MouseButtonUp(a);
        MouseEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as MouseEvent : null;
        __Array aObjects = aDragObjects;
        oDragWindow = null;
        aDragObjects = null;
        VulcanVOWin32APILibrary.Functions.ReleaseCapture();
        if (oEvent != null && aObjects != null && new BoundingBox(oTreeTab.Origin, oTreeTab.Size).PointInside(oEvent.Position))
        {
            oTreeTab.DoMouseButtonUp(oEvent, aObjects, 0);
            oRoomListWindow.RefreshListView();
        }
        return uRet;
    }

    /// <summary>The rooms' links to model spaces changed: the tree shows the IFC status of the selected level and its parents again.</summary>
    public virtual void UpdateIfcStatusForSelectedAndParentLevels()
    {
        if (oTreeTab != null)
            oTreeTab.UpdateIfcStatusForSelectedAndParentLevels();
    }

    /// <summary>Highlights the selected rooms' model spaces in the model viewer (nothing without one).</summary>
    public virtual void IFCHighliteDetail()
    {
        if (oIfcViewer == null || oRoomListWindow == null)
            return;
        SelectedObjectsChanged(oRoomListWindow.GetSelectedRooms(), oRoomListWindow.GetSelectedIfcSpaces(false), oRoomListWindow, System.Drawing.Color.Empty);
    }

    /// <summary>Model articles chosen in the room's equipment (passed up by the room list): they are marked as the selection in the model view.</summary>
    public virtual void SelectIfcArticles(__Array aIfcArticles)
    {
        if (aIfcArticles != null)
            SelectedObjectsChanged(aIfcArticles, aIfcArticles, oRoomListWindow, System.Drawing.Color.Empty);
    }

    /// <summary>A child (the list, a tab page) got the focus: the tree no longer has it.</summary>
    public virtual void ChildGotFocus(__Symbol symChildInFocus, object oSelectedObject)
    {
    }

    /// <summary>Tab in a child moves the focus to the other pane (lNext: forward).</summary>
    public virtual void OnTabKey(__Usual oControl, __Usual lNext)
    {
        Window oFrom = __Usual.ToObject(oControl) as Window;
        if (oFrom == oTreeWindow || oFrom == oTreeTab || oFrom == null)
            oRoomListWindow.ListView.SetFocus();
        else
            oTreeWindow.TreeView.SetFocus();
    }

    /// <summary>The standard room is taken out of the zone shown (the zone's standard rooms, zone_std_room_map).</summary>
    public virtual void RemoveStandardRoomFromGroup(StandardRoom oRoom)
    {
        Zone oZone = oCurrentLevel as Zone;
        if (oZone == null || oRoom == null)
            return;
        if (oZone.RemoveRoom(oRoom))
            LevelItemChanged(oZone);
    }
}
