using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The surface treatment (finishes) of one room, opened by RoomManager.EditRoomSurfaceTreatment:
/// an info panel (pane 1) over the kind's flat window (pane 2, set by the kind's constructor
/// through SetFlatWindow), a tool bar with previous/next (stepping through the room list's rows
/// that CheckListItemDesc accepts), save (1053), print (1090) and a date picker
/// (DateTimeSelectionChanged) for the history. Kinds: RoomSurfaceTreatmentWindow,
/// StandardRoomSurfaceTreatmentWindow.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SurfaceTreatmentWindow : NextPrevSplitWindow
{
    protected RoomManager oRoomManager;
    protected AbstractRoom oRoom;
    protected SurfaceTreatmentFlatWindow oFlatWindow;
    protected DialogWindow oInfoDialog;
    protected InfoWindowDrawer oInfoWindow;
    protected DateTimePicker oDateTimePicker;

    public SurfaceTreatmentWindow(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
    {
        oRoomManager = (RoomManager)oProject.RoomManager;
        _Menu oMenu = new ProgramMenu(oProject, 2);
        this.Menu = oMenu;
        _ToolbarWithIcons oToolBar = new _ToolbarWithIcons(oProject, 2);
        VulcanRTFuncs.Functions.IVarPut(oMenu, "Toolbar", new __Usual(oToolBar));
        this.ToolBar = new __Usual(oToolBar);
        oToolBar.AppendItemAID(IDM_PREVIOUS, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
        oToolBar.AppendItemAID(IDM_NEXT, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
        oToolBar.AppendSeperator();
        oToolBar.AppendItemAID(1053, new Resource_IDT_DISC_BLUE(), oMenu);
        oToolBar.AppendSeperator();
        oToolBar.AppendItemAID(1090, new Resource_IDT_PRINTER(), null);
        oDateTimePicker = new DateTimePicker(oToolBar, 4711, new Point(0, 0), new Dimension(30L, 30L), 1073741828);
        oDateTimePicker.Format = Library.Functions.DateTimePickerPattern();
        VulcanRTFuncs.Functions.Send(oToolBar, new __Symbol("ADDBAND"), new __Symbol("FFIND"), new __Usual(oDateTimePicker), -1, 90, 25, "");
        oInfoDialog = new DialogWindow(this, "IDD_DEFDLG", false);
        oInfoDialog.Size = new Dimension(600, 45);
        oInfoWindow = new InfoWindowDrawer(new __Usual(oInfoDialog), new __Usual(new Point(0, 5)));
        this.SetPaneClient(oInfoDialog, 1);
        this.EnableAccelerators();
    }

    /// <summary>Puts the kind's flat window into pane 2, giving it this window's menu, info panel and date picker.</summary>
    protected virtual void SetFlatWindow(SurfaceTreatmentFlatWindow oFlat)
    {
        oFlatWindow = oFlat;
        oFlat.oOwnerMenu = (_Menu)__Usual.ToObject(this.Menu);
        oFlat.oInfoWindow = oInfoWindow;
        if (oFlat is RoomSurfaceFlatWindow oRoomFlat)
            oRoomFlat.oDateTimePicker = oDateTimePicker;
        this.SetPaneClient(oFlat, 2);
    }

    /// <summary>The room (of the kind) with id nId, for stepping through the list.</summary>
    public virtual AbstractRoom CreateDbItemFromId(int nId)
    {
        return null;
    }

    /// <summary>The container steps to the row xin (its id, or a record list's room): that room is shown, unsaved edits offered for saving first.</summary>
    public override bool FillDataSavingFirst(__Usual xin)
    {
        AbstractRoom oNext = VulcanRTFuncs.Functions.IsNumeric(xin) ? CreateDbItemFromId((int)xin) : __Usual.ToObject(xin) as AbstractRoom;
        return oNext != null && Load(oNext, true);
    }

    public virtual bool Load(AbstractRoom oRoom, bool lSavingFirst)
    {
        if (oFlatWindow == null || !oFlatWindow.Load(oRoom, lSavingFirst))
            return false;
        this.oRoom = oRoom;
        this.Caption = oFlatWindow.Caption;
        DisableEnableToolBarItems();
        return true;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] o)
    {
        return oFlatWindow.Save();
    }

    /// <summary>Deletes the room's surface treatment (after RoomManager's confirmation) and closes the window.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteRoomSurfaceTreatment(params __Usual[] o)
    {
        if (oRoomManager.DeleteRoomSurfaceTreatment(new __Usual(oRoom)))
            this.EndWindow();
    }

    /// <summary>
    /// The date picker's date changed: unsaved edits of the shown data are offered for saving
    /// first (the kinds then load the data as of the chosen date).
    /// </summary>
    [ClipperCallingConvention(new string[] { "oDE" })]
    public override __Usual DateTimeSelectionChanged(params __Usual[] o)
    {
        if (oFlatWindow != null)
            oFlatWindow._QuerySave();
        return __Usual._NIL;
    }

    /// <summary>Closing asks the flat window too (unsaved edits: save them?), as the split windows ask their panes.</summary>
    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        return (bool)base.QueryClose(a) && (oFlatWindow == null || (bool)oFlatWindow.QueryClose(a));
    }

    /// <summary>Prints the surface treatment report (item 1090); the kinds name their report.</summary>
    public virtual void PrintReport()
    {
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        int nID = a != null && a.Length > 0 && !a[0].IsNil ? (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(a[0]), "ItemID") : 0;
        // Save (1053) reaches the window by its command's name in the base; the report item has none.
        if (nID == 1090)
            PrintReport();
        return base.MenuCommand(a);
    }
}

/// <summary>The surface treatment of a standard room (StandardRoomSurfaceFlatWindow). (oOwner, oProject)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class StandardRoomSurfaceTreatmentWindow : SurfaceTreatmentWindow
{
    public StandardRoomSurfaceTreatmentWindow(Window oOwner, Project oProject) : base(oOwner, oProject)
    {
        SetFlatWindow(new StandardRoomSurfaceFlatWindow(this, oProject));
        // a standard room's treatment has no history
        oDateTimePicker.Disable();
    }

    public override bool CheckListItemDesc(ListItemDesc oLID)
    {
        return oLID.IncludeItem(4);
    }

    public override AbstractRoom CreateDbItemFromId(int nId)
    {
        return new StandardRoom(nId, oProject);
    }
}
