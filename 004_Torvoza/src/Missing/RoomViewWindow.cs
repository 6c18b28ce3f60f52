using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The room module window (ProjectWindow.OpenRoomViewWindow, module ROOMVIEW): the room tree tab
/// (galteNix.RoomTreeTab: the project's room levels, room_function_structure, and the zones) in the
/// left pane, the room list (the room schedule, RoomItemListWindow) of the selected level in the
/// right pane. The tab tells the window of a new selection (LevelItemChanged); the status bar shows
/// how many rooms are listed or selected and their programmed area (UpdateRoomStatusBarInfo, as
/// the room lists call it). An IFC module window (SplitWindowWithIfcPane): the list asks it to
/// load searches, start drags and follow the selection.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class RoomViewWindow : SplitWindowWithIfcPane
{
    protected galteNix.RoomTreeTab oTreeTab;
    protected RoomLevelTreeWindow oTreeWindow;
    protected RoomItemListWindow oRoomListWindow;
    protected Torvoza.Galtenix.RoomViewTabWindow oTabWindow;
    protected LevelItem oRootLevel;
    protected LevelItem oCurrentLevel;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RoomViewWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMS");
        this.EnableStatusBar(true);
        this.Layout = new Dimension(new __Usual[] { 2, 1 });
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 260, 0 }), 1 });

        oTreeTab = new galteNix.RoomTreeTab(this, new __Usual(oProject), this);
        oTreeWindow = oTreeTab.RoomLevelTreeWindow;
        // The tree pane first: showing it selects the top level before the right pane exists (LevelItemChanged only keeps it).
        this.SetPaneClient(oTreeTab, 1);
        oTabWindow = new Torvoza.Galtenix.RoomViewTabWindow(this, new __Usual(oProject), this);
        oRoomListWindow = oTabWindow.RoomListWindow;
        this.SetPaneClient(oTabWindow, 2);

        oRootLevel = oTreeWindow.TopLevelItem;
    }

    /// <summary>Closing asks the panes and the room list (its room tab window asks about unsaved edits; Cancel keeps the module open).</summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        return (bool)base.QueryClose(a) && (bool)oRoomListWindow.QueryClose(a);
    }

    public virtual Project Project
    {
        get { return oProject; }
    }

    /// <summary>The room level tree (page ROOMLEVELS of the tree tab).</summary>
    public virtual RoomLevelTreeWindow TreeWindow
    {
        get { return oTreeWindow; }
    }

    /// <summary>The right pane: the room list and, for a room level, its function program, pictures and area pages.</summary>
    public virtual Torvoza.Galtenix.RoomViewTabWindow TabWindow
    {
        get { return oTabWindow; }
    }

    public virtual RoomItemListWindow RoomListWindow
    {
        get { return oRoomListWindow; }
    }

    public virtual LevelItem CurrentLevel
    {
        get { return oCurrentLevel; }
    }

    /// <summary>
    /// Reads the project's room levels again (RoomLevelTreeWindow.BuildTreeView: rooms counted per
    /// level, under a top item named after the project). False when no top item was shown.
    /// </summary>
    public virtual bool BuildLevelTree()
    {
        oTreeWindow.BuildTreeView();
        oRootLevel = oTreeWindow.TopLevelItem;
        return !oTreeWindow.TreeView.GetItemAttributes(Functions.String2Symbol(oRootLevel.StrId)).IsNil;
    }

    /// <summary>
    /// A level was selected in the tree: the tab window loads it, its room list the rooms below that
    /// level (not those marked deleted, unless the list shows them), with the level's own pages.
    /// </summary>
    public virtual void LevelItemChanged(LevelItem oLI)
    {
        oCurrentLevel = oLI;
        if (oTabWindow != null)
            oTabWindow.Load(new __Usual(oLI), true);
    }

    /// <summary>
    /// Shows in the status bar the number of rooms given (the listed ones, or with lSelected the
    /// selected ones) and the sum of their programmed area; no rooms empties the text.
    /// </summary>
    public virtual void UpdateRoomStatusBarInfo(__Array aRooms, bool lSelected)
    {
        if (aRooms == null || Functions.ALen(aRooms) == 0)
        {
            this.StatusBar.SetText("", new __Symbol("ROOMINFO"));
            return;
        }
        float nSqm = 0;
        foreach (__Usual uRoom in aRooms)
        {
            Room oRoom = __Usual.ToObject(uRoom) as Room;
            if (oRoom != null)
                nSqm += (float)oRoom.ProgrammedSqm;
        }
        string cText = Functions.ALen(aRooms).ToString() + " " + Torvoza.Galtenix.Language.Language.GetLang(lSelected ? "LANG_SELECTED" : "LANG_ROOMS") + ", " + nSqm.ToString("0.##") + " m²";
        this.StatusBar.SetText(cText, new __Symbol("ROOMINFO"));
    }

    /// <summary>The room names and descriptions of all projects and their rooms (RoomNameEditorViewWindow), beside the module.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void OpenRoomNameEditor(params __Usual[] a)
    {
        new RoomNameEditorViewWindow(this.Owner, new __Usual(oProject)).Show();
    }

    /// <summary>Switches the IFC data view and hands it on to the tree tab (the model's levels) and the tab window's pages (the room list with the spaces).</summary>
    public override bool SwitchIfcDataView()
    {
        if (!base.SwitchIfcDataView())
            return false;
        oTreeTab.ShowIfcData(lShowIfcDataView);
        oTabWindow.ShowIfcData(lShowIfcDataView);
        return true;
    }

    /// <summary>1210 from the tree: the room list's command connects and shows the IFC data, or hides it again.</summary>
    public override void ReconnectIfc(params __Usual[] args)
    {
        oRoomListWindow.ReconnectIfc();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void TreeWindowGotFocus(params __Usual[] a)
    {
    }
}
