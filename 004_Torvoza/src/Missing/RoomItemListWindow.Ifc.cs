using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using SWF = System.Windows.Forms;

/// <summary>
/// What the room list (galteNix room schedule, the ROOMLIST page of the room module's tab window)
/// names but its base chain lacks: its constructor (oOwner, oProject, oRoomViewWindow: the room
/// module window it tells of selections, drags and searches — NIL when the list stands alone), the
/// model viewer it is given by its owner (IfcViewer; a plain open then highlights in the viewer),
/// the busy pointer (oPointer), the extra columns that only the room query gives (ShowExtraCols:
/// hidden while model spaces or IFC objects are listed) and pane 2 under the list that holds the
/// room tab window (SetPaneClient/ShowPane/HidePane, as _SwitchRoomCoreTab calls them).
/// </summary>
public partial class RoomItemListWindow
{
    protected IfcViewerWindow oIfcViewer;
    protected bool lShowExtraCols = true;
    protected __Array aHiddenExtraCols = new __Array();
    private SWF.Panel oPane2;
    private SWF.Splitter oPane2Splitter;
    private __Usual uPane2Client = __Usual._NIL;
    // pane 2's share of the window's height: half, until the user moves the splitter
    private double nPane2Share = 0.5;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oRoomViewWindow" })]
    public RoomItemListWindow(params __Usual[] a) : base(a)
    {
        oRoomViewWindow = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as RoomViewWindow : null;
        if (oProject != null)
            oManager = (RoomManager)oProject.RoomManager;
        // The pipes to the CAD plug-ins (a room shown in the model: ShowInRevit, ShowRoomInArchiCAD).
        oRevitLink = new Torvoza.Galtenix.WCF.DbToRevitWcfClient();
        oArchiCadLink = new Torvoza.Galtenix.WCF.DbToArchiCadWcfClient();
        lShowDeletedRooms = false;
        // The column layout the user saves is kept under the class name.
        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        oProperties.cUniqueSavedListColumnsKey = Functions.AsString(Functions.ClassName(this));
        SetProperties(oProperties);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), new __Symbol("ROOMFUNCTIONNUMBER"), 10, "C", 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), new __Symbol("ARCITECTNUMBER"), 10, "C", 3);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), new __Symbol("NAME"), 20, "C", 3);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_DESCRIPTION"), new __Symbol("DESCRIPTION"), 20, "C", 3);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_USERROOMNO"), new __Symbol("USERROOMNUMBER"), 10, "C", 4);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROG_SQM"), new __Symbol("PROGRAMMEDSQM"), 8, "N", 3);
        BuildListView();
        MultipleSelect = true;
        // The room menu is built anew each time it opens (MenuInit: _DoBuildMenu, _EnableDisableMenu).
        oListView.ContextMenu = new RoomMenu(new __Usual(oProject), 2);
        if (oProject != null)
            _AddToolBar();
        // In the room module: the room name editor (RoomViewWindow.OpenRoomNameEditor).
        if (oProject != null && oRoomViewWindow != null)
            ((_ToolbarWithIcons)ToolBar).AppendItemParams(new __Symbol("OpenRoomNameEditor"), "", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), new Resource_IDT_TEXT_RICH_MARKED(), 3, 2, 0, (_Menu)Menu);
        _EnableDragDrop(true);
        ((SWF.ListView)oListView.Surface).KeyDown += (s, e) => OnKeyDown(new __Usual(oListView), (int)e.KeyCode);
    }

    /// <summary>The model viewer of the owner view (null when none is shown).</summary>
    public virtual IfcViewerWindow IfcViewer
    {
        get { return oIfcViewer; }
        set { oIfcViewer = value; }
    }

    /// <summary>The mouse pointer of the window (the hourglass while working).</summary>
    protected Pointer oPointer
    {
        set { Pointer = value; }
    }

    /// <summary>Shows or hides the extra columns (DBRecordListColumnExtra) the room query fills.</summary>
    public virtual void ShowExtraCols(bool lShow)
    {
        if (lShowExtraCols == lShow)
            return;
        lShowExtraCols = lShow;
        if (lShow)
        {
            foreach (__Usual uColumn in aHiddenExtraCols)
                Functions.AAdd(aColumns, uColumn);
            aHiddenExtraCols = new __Array();
        }
        else
        {
            __Array aKept = new __Array();
            foreach (__Usual uColumn in aColumns)
            {
                if (__Usual.ToObject(uColumn) is DBRecordListColumnExtra)
                    Functions.AAdd(aHiddenExtraCols, uColumn);
                else
                    Functions.AAdd(aKept, uColumn);
            }
            aColumns = aKept;
        }
        BuildListView();
    }

    /// <summary>Whether oRecord is one of the listed items (a row of its own).</summary>
    public virtual bool Contains(DBRecord oRecord)
    {
        return Functions.AScanExact(aItems, new __Usual(oRecord)) != 0;
    }

    /// <summary>SetPaneClient(oWindow, nPane): pane 2 (under the list) holds oWindow; pane 1 is the list itself.</summary>
    public virtual bool SetPaneClient(params __Usual[] a)
    {
        if (a == null || a.Length < 2 || (int)a[1] != 2)
            return false;
        Window oWindow = __Usual.ToObject(a[0]) as Window;
        if (oPane2 == null)
        {
            oPane2 = new SWF.Panel { Dock = SWF.DockStyle.Bottom, Height = System.Math.Max(200, Form.ClientSize.Height / 2), Visible = false };
            oPane2Splitter = new SWF.Splitter { Dock = SWF.DockStyle.Bottom, Visible = false };
            // The panes share the window's height as it is resized.
            Form.Resize += (s, e) => oPane2.Height = (int)(Form.ClientSize.Height * nPane2Share);
            oPane2Splitter.SplitterMoved += (s, e) => nPane2Share = (double)oPane2.Height / System.Math.Max(1, Form.ClientSize.Height);
            Form.Controls.Add(oPane2Splitter);
            Form.Controls.Add(oPane2);
            // The list (docked to fill) takes what the pane leaves.
            oListView.Surface.BringToFront();
        }
        oPane2.Controls.Clear();
        uPane2Client = a[0];
        if (oWindow != null)
        {
            oWindow.Form.TopLevel = false;
            oWindow.Form.FormBorderStyle = SWF.FormBorderStyle.None;
            oWindow.Form.Dock = SWF.DockStyle.Fill;
            oPane2.Controls.Add(oWindow.Form);
            oWindow.Form.Show();
        }
        return true;
    }

    /// <summary>The window of pane nPane (2: the room tab window; 1: the list).</summary>
    public virtual __Usual GetPaneClient(__Usual nPane)
    {
        return (int)nPane == 1 ? new __Usual(this) : (int)nPane == 2 ? uPane2Client : __Usual._NIL;
    }

    public virtual bool ShowPane(params __Usual[] a)
    {
        return _ShowPane2(a, true);
    }

    public virtual bool HidePane(params __Usual[] a)
    {
        return _ShowPane2(a, false);
    }

    private bool _ShowPane2(__Usual[] a, bool lShow)
    {
        if (oPane2 == null || a == null || a.Length == 0 || (int)a[0] != 2)
            return false;
        oPane2.Visible = lShow;
        oPane2Splitter.Visible = lShow;
        return true;
    }
}

/// <summary>The room list's context menu (oProject, nPermissionGroup): built anew by the list each time it opens (RoomItemListWindow._DoBuildMenu).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomMenu : DynamicMenu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public RoomMenu(params __Usual[] a) : base(a)
    {
    }
}
