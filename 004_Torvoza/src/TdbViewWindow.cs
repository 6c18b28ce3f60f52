/*
 * Builds and runs the three-pane TDB browser: pane 1 holds the navigation trees, pane 2 the list
 * for the chosen node, and pane 3 a detail tab window picked by the type of the selected record.
 * Navigation changes arrive through LevelItemChanged and the NAVIGATIONTABCHANGED notification,
 * which swap the pane 2 and pane 3 clients, set the mode flags and enable or disable menu items.
 * List selections flow through ListSelectionChanged or ListSelectionChangedMultiple into the tab
 * windows and UpdateIfcStatus, which colours the IFC viewer. Search, drag and drop, moving systems
 * between projects, contract defaults and the IFC toolbar state are handled here too.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using up_sync;
using Rt = VulcanRTFuncs.Functions;
using Lib = Library.Functions;
using Gui = VulcanVOGUIClasses.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using Strings = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The TDB View Window for components, systems and standard components.
/// The Window is a splitwindow. The client Windows
/// are oNavWindow, oListWindow and oTabWindow.
/// </summary>
public class TdbViewWindow : SplitWindowWithIfcPane
{
    /// <summary>
    /// Cursor ids for the wait and default pointers; they are set in pairs around slow list loads
    /// so the pointer returns to default when the load ends.
    /// </summary>
    private const int CursorWait = 5;
    private const int CursorDefault = 6;
    /// <summary>
    /// Passed to every dialog's Show call here; DialogResultOk is the Result value that each dialog
    /// is checked against before its choice is used.
    /// </summary>
    private const int ShowCentered = 3;
    private const int DialogResultOk = 1;
    private const int ComboBoxFill = 4;
    private const int UserViewsComboStyle = 2;
    /// <summary>
    /// Item type passed to GetNextListItems when the next or previous system is looked up in the
    /// list.
    /// </summary>
    private const int ListItemTypeSystem = 1;
    private const uint KeyF3 = 114u;

    /// <summary>
    /// Window styles for the quick search edit: the border and want-return styles are cleared and
    /// horizontal auto-scroll is set.
    /// </summary>
    private const uint StyleBorder = 0x00800000u;
    private const uint StyleWantReturn = 0x1000u;
    private const uint StyleAutoHScroll = 0x0080u;

    /// <summary>
    /// Ids shared by menu items and toolbar buttons. ENABLEITEM and DISABLEITEM are sent with these
    /// ids to the menu, and for MenuIdFind also to the toolbar, so each id must match the item that
    /// was appended.
    /// </summary>
    private const int MenuIdAddComponent = 1230;
    private const int MenuIdAddSystem = 1240;
    private const int MenuIdItemSelect = 1239;
    private const int MenuIdFileFolder = 1301;
    private const int MenuIdSupplier = 1154;
    private const int MenuIdFind = 1292;
    private const int MenuIdIfc = 1370;
    private const int MenuIdView3D = 1186;
    private const int MenuIdToolSettings = 1351;
    private const int MenuIdNextTab = 1123;
    private const int MenuIdPrevTab = 1124;
    private const int MenuIdNextSystem = 1091;
    private const int MenuIdPrevSystem = 1092;

    // protected properties
    protected TdbSystemNavigationWindows oNavWindow;
    /// <summary>
    /// Set only by the TREEFILTERCHANGED notification and passed to the classification queries in
    /// FillListFromClassification.
    /// </summary>
    protected string cSystemFilter;     // Value for the system filter
    /// <summary>
    /// Loaded once from tdb_user_view_type; the first element is an empty string, so the combo box
    /// offers a blank choice ahead of the stored types.
    /// </summary>
    protected __Array aViewTypes;       // values for different user viewtypes. this is how a user can filter the lists
    protected bool lViewTypesLoaded;    // have the user view types been loaded?
    protected ComboBox oUserViewsCB;    // control box to change user view written in the aViewTypes

    /// <summary>
    /// Read-once flag: reading FakeDragEvent returns its value and clears it in the same step.
    /// </summary>
    protected bool lFakeDragEvent;      // set when a drag event is faked, reset when read
    protected SearchSingleLineEdit oQuickSearchSLE; // quick search in page header

    /// <summary>
    /// The list currently shown in pane 2; it points to either oCompSysListWindow or
    /// oStandardComponentList, and every Items assignment here goes through it.
    /// </summary>
    protected AbstractTdbListWindow oListWindow;    // the list window
    protected TdbListWindow oCompSysListWindow;     // the components/systems list
    /// <summary>
    /// Always one of the four tab windows below; ListSelectionChanged, ListSelectionChangedMultiple
    /// and NAVIGATIONTABCHANGED swap it and put it into pane nDetailTabPane.
    /// </summary>
    protected TdbTabWindow oTabWindow;              // the tabwindow client at current time.
    // the different tab windows
    protected TdbComponentTabWindow oComponentTabWindow;
    protected TdbSystemTabWindow oSystemTabWindow;
    protected TdbMultipleElementsTabWindow oMultipleComponentTabWindow;
    /// <summary>
    /// Kept when the user leaves the system tree or search tab, so the same detail window can be
    /// restored on return.
    /// </summary>
    protected TdbTabWindow oLastCompSysTabWin;      // the last comp sys tab window. components and systems use the same page

    protected TdbStandardComponentListWindow oStandardComponentList;
    protected TdbStandardComponentTabWindow oStandardComponentTabWindow;
    protected FileRecordListWindow oFileList;
    protected TdbFolderRecordListWindow oFolderList;
    /// <summary>
    /// Either oFileList or oFolderList, whichever was last put into pane 2 for the folder tree;
    /// LevelItemChanged swaps it by whether the folder has children.
    /// </summary>
    protected DBRecordListWindow oCurrentFileFolderList;

    /// <summary>
    /// Mode flags for the navigation tab; NAVIGATIONTABCHANGED clears all three and then sets the
    /// one for the tab chosen. Add, search and list assignment methods return early when their flag
    /// is false.
    /// </summary>
    protected bool lFileListTabSelected;            // is the filelist view selected
    protected bool lStandardComponentListSelected;  // is the standardcomponent view selected
    protected bool lSystemTreeSelected;             // is the systemtree view selected
    /// <summary>
    /// Set by LevelItemChanged and read again by NAVIGATIONTABCHANGED so the Add System item is
    /// re-enabled only if the current tree node allows it.
    /// </summary>
    protected bool lEnableAddSystem;                // enables the addSystem to be enabled

    /// <summary>
    /// Set to 3 in the constructor and used everywhere the detail pane is addressed, so it must
    /// match the pane layout.
    /// </summary>
    private int nDetailTabPane;                     // the window pane number in the splitwindow. used when replacing the tabwindow.
    /// <summary>
    /// The IFC objects coloured by the last UpdateIfcStatus call; ZoomSelectedItem zooms to this
    /// same list.
    /// </summary>
    private __Array aIfcObjectsToHighlight;

    /// <summary>
    /// Ids returned when the zoom buttons are appended; they are only assigned when the toolbar is
    /// built with IFC buttons, and are then used to enable or disable those buttons.
    /// </summary>
    private int nZoomInMenuId;
    private int nZoomOutMenuId;

    /// <summary>
    /// (oOwner, oProject): three panes side by side: the navigation (system tree, standard components, folders), the
    /// list of the chosen node and the details of the chosen item; the window opens on the system tree.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbViewWindow(params __Usual[] a) : base(a)
    {
        // A 3-by-1 layout gives three panes side by side; pane 1 is sized to 260 and pane 3 to 620
        // wide, and pane 2 gets the remaining width.
        this.Caption = "TIDA";
        this.EnableStatusBar(true);
        this.Layout = new Dimension(new __Usual[] { 3, 1 });
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 260, 0 }), 1 });
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 620, 0 }), 3 });
        // Must be set before the first SetPaneClient on the detail pane, since that call and all
        // later swaps use this number.
        nDetailTabPane = 3;
        lSystemTreeSelected = true;

        // Only the ids in this list get menu entries, so only those can be enabled, disabled or
        // fired as menu commands by this window.
        var oMenu = new _Menu(new __Usual(oProject), 6);
        foreach (int nAID in new int[] { MenuIdAddComponent, MenuIdAddSystem, MenuIdItemSelect, MenuIdFind, MenuIdNextTab, MenuIdPrevTab, MenuIdNextSystem, MenuIdPrevSystem })
        {
            oMenu.AppendItem(nAID);
        }
        // Runs ImportSystemsFromIfc when chosen; the symbol is the method name sent to this
        // window.
        oMenu.Add(Strings.GetLang("LANG_IFC_IMPORT"), new __Symbol("IMPORTSYSTEMSFROMIFC"), 2, true, 6);
        // the maintenance routines, as the tool bar's button (1301 is not registered with a menu; the window's menu holds it)
        if (((TdbManager)oProject.TdbManager).EnableDV && oProject.IsShowMaintenanceRoutinesForTida)
        {
            oMenu.AppendItem(MenuIdFileFolder);
        }
        this.Menu = oMenu;

        // Every list and tab window is created up front and kept for the window's lifetime;
        // switching views only changes which instance is placed in a pane, so each keeps its own
        // state between switches.
        oCompSysListWindow = new TdbListWindow(this, new __Usual(oProject));
        oListWindow = oCompSysListWindow;
        oStandardComponentList = new TdbStandardComponentListWindow(this, new __Usual(oProject));
        oFileList = new FileRecordListWindow(this, new __Usual(oProject));
        oFolderList = new TdbFolderRecordListWindow(this, new __Usual(oProject));
        oCurrentFileFolderList = oFileList;

        oComponentTabWindow = new TdbComponentTabWindow(this, new __Usual(oProject));
        oSystemTabWindow = new TdbSystemTabWindow(this, new __Usual(oProject));
        oMultipleComponentTabWindow = new TdbMultipleElementsTabWindow(this, new __Usual(oProject));
        oStandardComponentTabWindow = new TdbStandardComponentTabWindow(this, new __Usual(oProject));
        // The window opens on the system tree, so the system tab window is the first detail client
        // and also the saved comp/sys tab window.
        oTabWindow = oSystemTabWindow;
        oLastCompSysTabWin = oTabWindow;

        oNavWindow = new TdbSystemNavigationWindows(this, new __Usual(oProject));
        // The navigation window gets a back-reference so it can call methods such as
        // LevelItemChanged and SelectLevelItem on this window.
        oNavWindow.TdbViewWindow = this;

        this.SetPaneClient(oNavWindow, 1);
        this.SetPaneClient(oListWindow, 2);
        this.SetPaneClient(oTabWindow, nDetailTabPane);
        // Built without the IFC buttons; SwitchIfcDataView rebuilds the toolbar with them once the
        // IFC data view is turned on.
        _AddTdbCompSysToolbar(oMenu, false);
        // Tree views are built last, after all pane clients exist, so any callbacks they raise
        // into this window find their targets.
        oNavWindow.BuildTreeViews();
    }

    /// <summary>
    /// Rebuilds the comp/sys toolbar from scratch and makes it the toolbar of both the menu and
    /// this window. It runs from the constructor, from SwitchIfcDataView and when leaving the
    /// standard component tab. The flag adds the 3D, zoom and settings buttons.
    /// </summary>
    public virtual void _AddTdbCompSysToolbar(_Menu oMenu, bool lShowIfcButtons)
    {
        SQLQuery oStmnt;

        // The flag is set before the query runs, so a failed load is logged once and never retried
        // for this window.
        if (!lViewTypesLoaded)
        {
            // load from DB
            lViewTypesLoaded = true;
            oStmnt = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_user_view_type ORDER BY type ", new __Array(new __Usual[0]), false);
            if (oStmnt.Success)
            {
                aViewTypes = new __Array(new __Usual[] { "" });
                while (!oStmnt.EOF)
                {
                    Rt.AAdd(aViewTypes, Lib.FromDBToString(oStmnt.FieldGetByName("type")));
                    oStmnt.Skip(1);
                }
            }
            else
            {
                Lib.DebugOutput("ERROR: Unable to build userviews combobox");
            }
            oStmnt.Close();
        }

        // A new toolbar is made on every call, so the quick search box and view filter combo are
        // also recreated and the combo returns to its first item.
        var oToolbar = new _ToolbarWithIcons(oProject, 6);

        // comp/sys buttons
        oToolbar.AppendItemAID(MenuIdAddComponent, new Resource_IDT_COMPONENT(), null);
        oToolbar.AppendItemAID(MenuIdAddSystem, new Resource_IDT_SYSTEM(), null);
        oToolbar.AppendItemAID(MenuIdItemSelect, new Resource_IDT_DISC_BLUE(), null);

        var oManager = (TdbManager)oProject.TdbManager;
        // The file/folder and supplier buttons appear only when the manager's EnableDV is on; the
        // file/folder button also needs maintenance routines to be shown for TIDA, as with the
        // menu item.
        if (oManager.EnableDV)
        {
            // file/folder button to the maintenance window
            if (oProject.IsShowMaintenanceRoutinesForTida)
            {
                oToolbar.AppendItemAID(MenuIdFileFolder, new Resource_IDT_DOCUMENT(), null);
            }
            oToolbar.AppendItemAID(MenuIdSupplier, new Resource_IDT_SUPPLIER(), null);
        }

        oToolbar.AppendItemAID(MenuIdFind, new Resource_IDT_FIND(), null);

        // connect to IFC
        var oConnParams = new EDMModelStoreConnectionParameters((Torvoza.Galtenix.Classes.Item.IProject)oProject);
        // The IFC connect button is shown only when the project's connection parameters allow a
        // reconnect; pressing it runs ReconnectIfc.
        if (oConnParams.CanReconnect)
        {
            oToolbar.AppendItemAID(MenuIdIfc, new Resource_IDT_IFC(), oMenu);
        }

        // show 3d and IFC
        if (lShowIfcButtons)  // controls if we are in ifc mode
        {
            oToolbar.AppendItemAID(MenuIdView3D, new Resource_IDT_VIEW_3D(), oMenu);
            nZoomInMenuId = oToolbar.AppendItemParams(new __Symbol("ZOOMSELECTEDITEM"), "", "Zoom inn", new Resource_IDT_ZOOM_IN(), 3, 6, 0, oMenu);
            nZoomOutMenuId = oToolbar.AppendItemParams(new __Symbol("ZOOMOUT"), "", "Zoom ut", new Resource_IDT_ZOOM_OUT(), 3, 6, 0, oMenu);
            oToolbar.AppendItemAID(MenuIdToolSettings, "", new Resource_IDT_PREFERENC(), oMenu);

            // Both zoom buttons start disabled; SwitchIfcViewer enables zoom out, and
            // UpdateIfcStatus enables zoom in only when there are objects to highlight.
            oToolbar.DisableItem(nZoomOutMenuId);
            oToolbar.DisableItem(nZoomInMenuId);
        }

        // IVarPut returns the toolbar it stored into the menu's Toolbar, so the menu and this
        // window share the same toolbar object.
        this.ToolBar = Rt.IVarPut(__Usual.ToObject(this.Menu), "Toolbar", oToolbar);

        // set menu items for search controls
        oToolbar.EnableButtonDropDown(MenuIdFind, new SearchDropDownMenu(oProject, 3, oManager, oMenu), false);

        // The quick search box; Enter in it starts a search and F3 (OnKey) moves focus here.
        oQuickSearchSLE = new SearchSingleLineEdit(this, -1, new Point(0, 0), new Dimension(20, 150));
        oQuickSearchSLE.SetStyle(StyleBorder, false);
        oQuickSearchSLE.SetStyle(StyleWantReturn, false);
        oQuickSearchSLE.SetStyle(StyleAutoHScroll, true);
        oQuickSearchSLE.ToolTipText = Strings.GetLang("LANG_PRESS_ENTER_TO_SEARCH") + "\r\n" + Strings.GetLang("LANG_SEARCH_IN_NAME_OR_NUMBER");
        oQuickSearchSLE.SetCueBanner(Strings.GetLang("LANG_F3_BRINGS_YOU_HERE"));

        // add searchBand
        oToolbar.AddBand(new __Symbol("SEARCHBAND"), oQuickSearchSLE, -1, 80, 20, Strings.GetLang("LANG_QUICK_SEARCH"));

        // The user view filter; picking an entry is handled in ListBoxSelect, which passes the
        // chosen text to the component tab window and the list window.
        oUserViewsCB = new ComboBox(this, -1, new Point(), new Dimension(200, 20), UserViewsComboStyle);
        oToolbar.AddBand(new __Symbol("USERVIEWSFILTER"), oUserViewsCB, -1, 100, 20, Strings.GetLang("LANG_VIEW_FILTER"));
        oUserViewsCB.FillUsing(aViewTypes);
        oUserViewsCB.CurrentItemNo = 1;
    }

    /// <summary>
    /// Only the standard component list supports Delete here; in the other navigation modes the
    /// call does nothing.
    /// </summary>
    public virtual void Delete(params __Usual[] args)
    {
        if (lStandardComponentListSelected)
        {
            oStandardComponentList.Delete();
        }
    }

    public virtual void MoveSystemsToOtherProject(params __Usual[] args)
    {
        // move systems from oProject to another project
        DoMoveSystemToAnotherProject(true);
    }

    /// <summary>
    /// Toggles the connection: when the IFC data view is shown it disconnects, otherwise it
    /// connects.
    /// </summary>
    public override void ReconnectIfc(params __Usual[] args)
    {
        // (Dis)connect to IfC
        ConnectAndShowIfcData(!ShowIfcDataView);
    }

    public virtual void AddComponent(params __Usual[] args)
    {
        _AddComponent(null);
    }

    /// <summary>
    /// Connect only acts when the project has no EDM model yet; when one exists there is nothing to
    /// do. Disconnect always goes through the connection manager built on the project's connection.
    /// </summary>
    private void ConnectAndShowIfcData(bool lConnect)
    {
        EDMConnectionManager connMgr = EDMConnectionManager.CreateWithExistingProjectConnection(oProject);

        // connect/disconnect
        if (lConnect)
        {
            bool lLoginRequired = Rt.Empty(oProject.EDM);
            if (lLoginRequired)
            {
                // The wait pointer is reset on both the success and the exception path, so the
                // cursor is restored whether Reconnect returns or throws.
                oPointer = new Pointer(CursorWait); // Set pointer while connecting
                bool lSucess = false;
                try
                {
                    lSucess = connMgr.Reconnect();
                    oPointer = new Pointer(CursorDefault);
                }
                catch (ApplicationException e)
                {
                    oPointer = new Pointer(CursorDefault);
                    // Only the two EDM exception types count as a failed reconnect and lead to the
                    // login prompt; any other ApplicationException is rethrown to the caller.
                    if (e.GetType() == typeof(EdmException) || e.GetType() == typeof(EdmManagerException))
                    {
                        lSucess = false;
                    }
                    else
                    {
                        throw e;
                    }
                }

                // then try logging in if not successful
                if (!lSucess)
                {
                    // When the reconnect did not succeed the shell window is asked for an IFC
                    // login instead.
                    Rt.Send(new __Usual(oProject.ShellWindow), new __Symbol("IFCLOGIN"));
                }
            }
        }
        else
        {
            connMgr.Disconnect();
        }
    }

    /// <summary>
    /// Works only in system tree mode. With no system passed it uses the record selected in the
    /// list: a system is taken as is, a component gives its owning system, and anything else or no
    /// selection ends the call with nothing added.
    /// </summary>
    public virtual void _AddComponent(TdbAbstractSystem oSystem)
    {
        TdbComponent oComp;
        DBRecord oTdbRecord;

        if (!lSystemTreeSelected)
        {
            return;
        }

        if (Rt.Empty(oSystem))
        {
            oListWindow.SetFocus();

            // find out which system we are in
            oTdbRecord = oListWindow.GetSelectedDBRecord();
            if (Rt.Empty(oTdbRecord)) { return; }

            if (Rt.IsInstanceOfUsual(new __Usual(oTdbRecord), "TDBSYSTEM"))
            {
                oSystem = (TdbAbstractSystem)oTdbRecord;
            }
            else if (Rt.IsInstanceOfUsual(new __Usual(oTdbRecord), "TDBCOMPONENT"))
            {
                oComp = (TdbComponent)oTdbRecord;
                oSystem = oComp.System;
            }
            else
            {
                return;
            }
        }

        if (Rt.Empty(oSystem))
        {
            Lib.DebugOutput("ERROR: empty system - not adding component");
            return;
        }

        var dialog = new TdbAddComponentDialog(this, oProject, oSystem);
        dialog.Show(ShowCentered);

        // Each selected item from the dialog is added to the list window; the loop counts 1-based
        // while __GetElement is 0-based, hence the minus one.
        if (dialog.Result == DialogResultOk)
        {
            __Array items = dialog.SelectedItems;
            uint nLen = Rt.ALen(items);
            for (uint i = 1; i <= nLen; i++)
            {
                oListWindow.Add((DBRecord)__Usual.ToObject(items.__GetElement((int)i - 1)));
            }
        }
    }

    public virtual void AddLevelItem(TdbLevelItem oLevelItem)
    {
        oNavWindow.AddLevelItem(oLevelItem);
    }

    /// <summary>
    /// Ignored unless the standard component tab is active, because oStandardComponentList is then
    /// the list shown in pane 2.
    /// </summary>
    public virtual void AddStandardComponent(params __Usual[] args)
    {
        if (!lStandardComponentListSelected)
        {
            return;
        }

        // add standard component to standardcomponent list
        oStandardComponentList.AddStandardComponent();
    }

    /// <summary>
    /// The list is refreshed after the base handling so its rows reflect the new connection state.
    /// </summary>
    public override void NotifyIfcDisconnect()
    {
        base.NotifyIfcDisconnect();
        this.oListWindow.RefreshListView();
    }

    public virtual void AddSystem(params __Usual[] args)
    {
        // add system to oProject
        oNavWindow.AddSystem();
    }

    public virtual void GetSystemsFromOtherProject(params __Usual[] args)
    {
        DoMoveSystemToAnotherProject(false);
    }

    /// <summary>
    /// Returns null when there are fewer than two projects, since there is then no other project.
    /// Otherwise it offers every project except the current one as [name, project] pairs and
    /// returns the chosen project, or null when the dialog is cancelled or nothing is chosen.
    /// </summary>
    private Project GetProjectToMoveToOrFrom()
    {
        __Array aProjs = oProject.AppData.Projects;
        uint nLen = Rt.Len(aProjs);

        if (nLen < 2)
        {
            return null;
        }

        // something to copy to or move systems from
        var aProjNames = new __Array(new __Usual[0]);
        for (uint nProj = 1; nProj <= nLen; nProj++)
        {
            var oP = (Project)__Usual.ToObject(aProjs.__GetElement((int)nProj - 1));

            if (oP.Number != oProject.Number)
            {
                Rt.AAdd(aProjNames, new __Array(new __Usual[] { oP.Name, new __Usual(oP) }));
            }
        }

        var oGuide = new DynamicGUIDrawer();
        var oGUIProj = new GUIElementComboBox(aProjNames, ComboBoxFill);
        // Indices 0 and 1 select the project object of the first listed pair, so the first other
        // project is preselected.
        oGUIProj.DefaultVal = aProjNames.__GetElement(new int[] { 0, 1 });
        oGuide.Add(new __Usual[] { Strings.GetLang("LANG_PROJECT"), new __Usual(oGUIProj) });

        var oDl = new DynamicGUIDialog(this, 1, Strings.GetLang("LANG_CHOOSE_PROJECT"), new __Usual(oGuide));
        oDl.Show(ShowCentered);
        if (oDl.Result != DialogResultOk || Rt.Empty(oDl.Values.__GetElement(0)))
        {
            return null;
        }

        return (Project)__Usual.ToObject(oDl.Values.__GetElement(0));
    }

    public virtual void SearchAdvanced(params __Usual[] args)
    {
        _SearchAdvanced(null);
    }

    /// <summary>
    /// Shows the systems of the given project, with the project's name added to the dialog caption,
    /// and returns the selected systems or null when the dialog is cancelled.
    /// </summary>
    private __Array GetSystemsToMove(Project oFromProject)
    {
        var dialog = new TdbChooseSystemDialog(this, oFromProject);

        dialog.Caption = dialog.Caption + " (" + oFromProject.Name + ")";
        dialog.Show(ShowCentered);

        __Array aRet;

        if (dialog.Result != DialogResultOk)
        {
            aRet = null;
        }
        else
        {
            aRet = dialog.SelectedItems;
        }

        return aRet;
    }

    public virtual bool SelectLevelItem(LevelItem oLevelItem)
    {
        bool lRet = oNavWindow.SelectLevelItem(oLevelItem);
        return lRet;
    }

    /// <summary>
    /// With lFromCurrent the user picks systems in the current project, then the target project,
    /// and the target's manager supplies the contracts. Otherwise the user picks the source project
    /// first, then its systems, and the current project is the target. Cancelling any step ends the
    /// call with nothing moved.
    /// </summary>
    private void DoMoveSystemToAnotherProject(bool lFromCurrent)
    {
        Project oToProject;
        __Array aInt;
        TdbManager oManager;

        if (lFromCurrent)
        {
            aInt = this.GetSystemsToMove(oProject);
            if (Rt.Empty(aInt)) { return; }

            oToProject = this.GetProjectToMoveToOrFrom();
            if (Rt.Empty(oToProject)) { return; }

            oManager = new TdbManager(oToProject);
        }
        else
        {
            Project oFromProject = this.GetProjectToMoveToOrFrom();
            if (Rt.Empty(oFromProject)) { return; }

            aInt = this.GetSystemsToMove(oFromProject);
            if (Rt.Empty(aInt)) { return; }

            oManager = (TdbManager)oProject.TdbManager;
            oToProject = oProject;
        }

        // The contract list and default come from the target project's manager, so the chosen
        // contract number belongs to the project receiving the systems.
        __Array aCont = oManager.Contracts;
        string sDef = oManager.DefaultContractNo;

        // choose contract no that is used in new project
        var oDraw = new DrawerProperties();
        oDraw.ColumnWidth = new __Array(new __Usual[] { 300 });
        var oGuide = new DynamicGUIDrawer(oDraw);
        // A fixed explanatory line is shown above the contract combo box, before the user chooses.
        oGuide.Add(new __Usual[] { "Velg hvilken kontrakt systemet og dets komponenter som flyttes skal få. Alle som flyttes får denne uavhengig av tidligere kontrakt." });
        var oGUIContracts = new GUIElementComboBox(aCont, ComboBoxFill);
        oGUIContracts.DefaultVal = sDef;
        oGuide.Add(new __Usual[] { Strings.GetLang("LANG_CONTRACT"), new __Usual(oGUIContracts) });

        var oDl = new DynamicGUIDialog(this, 1, Strings.GetLang("LANG_CHOOSE_CONTRACT"), new __Usual(oGuide));
        oDl.ElementAlignment = new __Array(new __Usual[] { 1 });
        oDl.Show(ShowCentered);
        if (oDl.Result != DialogResultOk || Rt.Empty(oDl.Values))
        {
            return;
        }

        string cNyKontraktNr = (string)oDl.Values.__GetElement(0);
        // Each system is moved by one database call of move_system with the system id, target
        // project number and contract number; every moved item gets the same contract.
        string cSQL = "SELECT move_system(?,?,?) ";
        uint nCnt = Rt.ALen(aInt);

        // open progressbar
        var oPr = new ProgressBarDialog(oProject.ShellWindow);
        oPr.Icon = new Icon(new Resource_IDT_HOUR_GLASS(), __Usual._NIL, 16, 16);
        oPr.Show(ShowCentered);
        // The progress range is 0 to the number of systems with a step of 1, so one AppendProgress
        // per system, labelled with its number, fills the bar.
        oPr.Range = new Range(0, nCnt);
        oPr.UnitSize = 1;
        for (uint n = 1; n <= nCnt; n++)
        {
            var oSys = (TdbSystem)__Usual.ToObject(aInt.__GetElement((int)n - 1));
            oPr.AppendProgress(oSys.Number);
            var oStmnt = new SQLQuery(oProject.Connection, cSQL,
                new __Array(new __Usual[] { oSys.ID, oToProject.Number, cNyKontraktNr }),
                new __Array(new __Usual[] { false, false, true }));
            // The loop stops at the first failed call; systems moved before it stay moved, and the
            // dialog is still closed and the tree reloaded below.
            if (!oStmnt.Success)
            {
                oStmnt.Close();
                break;
            }
            oStmnt.Close();
        }

        oPr.EndDialog(DialogResultOk);

        // reload the system tree
        oNavWindow.RefreshSystemTree();
    }

    /// <summary>
    /// Same as NotifyIfcDisconnect: base handling first, then the list is refreshed for the new
    /// state.
    /// </summary>
    public override void NotifyIfcConnect()
    {
        base.NotifyIfcConnect();
        this.oListWindow.RefreshListView();
    }

    /// <summary>
    /// Lets the user pick a default contract and stores it per project and user in user_preference.
    /// Example: an empty old default with a new value of "12" runs the INSERT; "12" changed to ""
    /// runs the DELETE; "12" changed to "13" runs the UPDATE. An unchanged choice writes nothing.
    /// </summary>
    public virtual void ChooseDefaultContractNo(params __Usual[] args)
    {
        var oManager = (TdbManager)oProject.TdbManager;
        DynamicGUIDialog oDl;
        string cKontraktNr = "";
        string cSQL = "";
        SQLQuery oSqlRes;
        DynamicGUIDrawer oGuide;

        string cDefaultKontraktNr = "";

        __Array aCont = oManager.Contracts;
        cDefaultKontraktNr = oManager.DefaultContractNo;

        // choose contract no that is used in new project
        var oDraw = new DrawerProperties();
        oDraw.ColumnWidth = new __Array(new __Usual[] { 300 });
        oGuide = new DynamicGUIDrawer(oDraw);
        oGuide.Add(new __Usual[] { Strings.GetLang("LANG_CHOOSE_CONTRACT_DESC") });
        var oGUIContracts = new GUIElementComboBox(aCont, ComboBoxFill);
        oGUIContracts.DefaultVal = cDefaultKontraktNr;
        oGuide.Add(new __Usual[] { Strings.GetLang("LANG_CONTRACT"), new __Usual(oGUIContracts) });

        // without a shell window we are called from outside the main application window
        if (Rt.Empty(oProject.ShellWindow))
        {
            oDl = new DynamicGUIDialog(Gui.GetAppObject(), 1, Strings.GetLang("LANG_CHOOSE_CONTRACT"), new __Usual(oGuide));
        }
        else
        {
            oDl = new DynamicGUIDialog(oProject.ShellWindow, 1, Strings.GetLang("LANG_CHOOSE_CONTRACT"), new __Usual(oGuide));
        }

        oDl.ElementAlignment = new __Array(new __Usual[] { 1 });
        oDl.Show(ShowCentered);
        if (oDl.Result == DialogResultOk)
        {
            cKontraktNr = (string)oDl.Values.__GetElement(0);
            if (cKontraktNr != cDefaultKontraktNr)
            {
                // save in user settings
                if (Rt.Empty(cKontraktNr) && !Rt.Empty(cDefaultKontraktNr))
                {
                    // delete value
                    cSQL = "DELETE FROM user_preference WHERE project_id=? and key=? and username=CURRENT_USER";
                    oSqlRes = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { oProject.Number, "tida-default-contract-no" }), false);
                }
                else if (!Rt.Empty(cKontraktNr) && !Rt.Empty(cDefaultKontraktNr))
                {
                    // update value
                    cSQL = "UPDATE user_preference SET value = ? WHERE project_id=? and key =? and username=CURRENT_USER";
                    oSqlRes = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { cKontraktNr, oProject.Number, "tida-default-contract-no" }), false);
                }
                else
                {
                    // create value
                    cSQL = "INSERT INTO user_preference(project_id, key, value, username) VALUES (?,?,?, CURRENT_USER)";
                    oSqlRes = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { oProject.Number, "tida-default-contract-no", cKontraktNr }), false);
                }

                // The manager's default is updated only after the database write succeeds, so
                // memory and stored value stay in step.
                if (!oSqlRes.Success)
                {
                    oSqlRes.Close();
                    return;
                }

                oManager.DefaultContractNo = cKontraktNr;
            }
        }
    }

    /// <summary>
    /// Fills the list for a classification node. If it has no system children and is not recursive
    /// the list is emptied. With components included, each system is followed by its own
    /// components, so the list groups components under their system.
    /// </summary>
    public virtual void FillListFromClassification(TdbSystemClassification oClassification, bool lIncludeComponents, bool lRecursive)
    {
        var aSys = new __Array(new __Usual[0]);
        var oCompSysArr = new __Array(new __Usual[0]);
        var aInt = new __Array(new __Usual[0]);
        TdbSystem oSys;
        TdbManager oManager;
        uint nMaxComp, nMaxSys;

        // Any object that is not a system classification empties the list and resets the pointer
        // rather than querying.
        if (!Rt.IsInstanceOfUsual(new __Usual(oClassification), "TDBSYSTEMCLASSIFICATION"))
        {
            Lib.DebugOutput("ERROR: Object must be of type tdbSystemClassification");
            this.oListWindow.Items = oCompSysArr;
            this.Pointer = new Pointer(CursorDefault);
            return;
        }

        this.Pointer = new Pointer(CursorWait);
        if (!oClassification.HasSystemChildren && !lRecursive)
        {
            this.oListWindow.Items = oCompSysArr;
            this.Pointer = new Pointer(CursorDefault);
            return;
        }
        oManager = (TdbManager)oProject.TdbManager;

        aSys = oManager.GetSystemsByClassification(oClassification.ID, cSystemFilter, lRecursive);
        if (lIncludeComponents && Rt.ALen(aSys) != 0)
        {
            // add components from search result if system is found
            aInt = (__Array)oManager.GetComponentsByClassification(oClassification.ID, cSystemFilter, lRecursive);

            nMaxSys = Rt.ALen(aSys);
            for (uint n = 1; n <= nMaxSys; n++)
            {
                oSys = (TdbSystem)__Usual.ToObject(aSys.__GetElement((int)n - 1));
                oSys.ClearComponents();
                Rt.AAdd(oCompSysArr, oSys);
                nMaxComp = Rt.ALen(aInt);
                // The scan runs backwards so deleting a matched component and shrinking the array
                // does not shift entries still to be checked; matched ones are removed so later
                // systems scan fewer. Example: systems S1, S2 with components C1(S1), C2(S2),
                // C3(S1) give S1, C3, C1, S2, C2.
                for (uint nx = nMaxComp; nx >= 1; nx--)
                {
                    __Usual uComp = aInt.__GetElement((int)nx - 1);
                    if ((__Usual)oSys.ID == Rt.IVarGet(__Usual.ToObject(uComp), "SystemID"))
                    {
                        oSys.AddComponent((TdbComponent)__Usual.ToObject(uComp));
                        Rt.AAdd(oCompSysArr, uComp);
                        Rt.ADel(aInt, nx);
                        Rt.ASize(aInt, Rt.ALen(aInt) - 1);
                    }
                }
            }
        }
        else
        {
            // get all systems
            oCompSysArr = aSys;
        }

        // Only a TdbListWindow carries a Classification, so the node is recorded there only when
        // that list is current.
        if (Rt.IsInstanceOfUsual(oListWindow, "TDBLISTWINDOW"))
        {
            ((TdbListWindow)oListWindow).Classification = oClassification;
        }

        this.oListWindow.Items = oCompSysArr;
        this.Pointer = new Pointer(CursorDefault);
    }

    /// <summary>
    /// Removes a deleted system from the tree; when the list is then empty, the detail tab window
    /// is loaded with NIL and a true flag.
    /// </summary>
    public virtual void RemoveLevelItem(DBItem oItem)
    {
        if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
        {
            oNavWindow.DeleteLevelItem((TdbLevelItem)oItem);
        }

        if (this.oListWindow.ListView.ItemCount == 0)
        {
            oTabWindow.Load(new __Usual[] { __Usual._NIL, true });
        }
    }

    public virtual bool FakeDragEvent
    {
        get
        {
            bool lRet = false;
            if (lFakeDragEvent)
            {
                lRet = true;
                lFakeDragEvent = false;
            }
            return lRet;
        }
        set
        {
            lFakeDragEvent = value;
        }
    }

    /// <summary>
    /// Runs when the IFC viewer reports it is ready: it turns on animated navigation, goes to the
    /// Home view and reapplies the current selection to the viewer.
    /// </summary>
    private void IfcViewerReady()
    {
        TdbViewWindow oSelf = this;
        oIfcViewer.SetAnimateNavigation();
        oIfcViewer.SetView("Home");
        oSelf.UpdateIfcStatus(aObjectsSelected);
    }

    public virtual bool IsStandardComponentView
    {
        get
        {
            return lStandardComponentListSelected;
        }
    }

    /// <summary>
    /// Add System and Add Component both start disabled. A classification with system children
    /// enables both; one with no children at all enables only Add System; one with children but no
    /// system children enables neither. A system enables both, and a folder disables both.
    /// </summary>
    public virtual void LevelItemChanged(LevelItem oLI, TreeViewItem oOldTVI, TreeViewItem oNewTVI)
    {
        TdbSystemClassification oClass = null;
        TdbSystem oSys;
        bool lEnableAddComponent = false;

        this.lEnableAddSystem = lEnableAddComponent;
        if (Rt.IsInstanceOfUsual(new __Usual(oLI), "TDBSYSTEMCLASSIFICATION"))
        {
            oClass = (TdbSystemClassification)oLI;
            if (oClass.HasSystemChildren)
            {
                lEnableAddSystem = true;
                lEnableAddComponent = true;
            }
            else if (Rt.ALen(oClass.Children) == 0)
            {
                lEnableAddSystem = true;
            }
        }

        if (Rt.IsInstanceOfUsual(new __Usual(oLI), "TDBFOLDER"))
        {
            // AddSystem is disabled in folderview.
            lEnableAddSystem = false;
            lEnableAddComponent = false;
            // A folder with subfolders shows the folder list in pane 2, a leaf folder the file
            // list; the pane client is only replaced when the other list is shown, and the old one
            // is hidden first.
            if (oLI.HasChildren)
            {
                // select folderlist
                if (oCurrentFileFolderList != oFolderList)
                {
                    oCurrentFileFolderList.Hide();
                    oCurrentFileFolderList = oFolderList;
                    this.SetPaneClient(oCurrentFileFolderList, 2);
                }
                oFolderList.Load((DBItem)oLI, false);
            }
            else
            {
                // select filelist
                if (oCurrentFileFolderList != oFileList)
                {
                    oCurrentFileFolderList.Hide();
                    oCurrentFileFolderList = oFileList;
                    this.SetPaneClient(oCurrentFileFolderList, 2);
                }
                oFileList.Load((DBItem)oLI, false);
            }
        }

        // Choosing a tree node drops any search level from the system tree and marks the list as
        // not filled from a search before loading it.
        if (Rt.IsInstanceOfUsual(new __Usual(oLI), "TDBSYSTEMCLASSIFICATION"))
        {
            // clear search result.
            oNavWindow.RemoveSearchLevelFromSysTree();
            // load items
            oCompSysListWindow.ListFilledFromSearch = false;
            this.FillListFromClassification(oClass, true, false);
        }
        else if (Rt.IsInstanceOfUsual(new __Usual(oLI), "TDBSYSTEM"))
        {
            // clear search result.
            oNavWindow.RemoveSearchLevelFromSysTree();
            // load items
            oCompSysListWindow.ListFilledFromSearch = false;
            oSys = (TdbSystem)oLI;
            oSys.ClearComponents();
            // The list shows the system itself first, followed by its components; ClearComponents
            // runs first so Components is read afresh.
            var aComp = new __Array(new __Usual[] { new __Usual(oSys) });
            Lib.AAppend(aComp, oSys.Components);
            this.lEnableAddSystem = true;
            lEnableAddComponent = true;
            this.Pointer = new Pointer(CursorWait);
            this.oListWindow.Items = aComp;
            this.Pointer = new Pointer(CursorDefault);
        }

        // The flags worked out above are applied to the menu at the end, so every node type leaves
        // both Add items in a defined state.
        if (this.lEnableAddSystem)
        {
            Rt.Send(this.Menu, new __Symbol("ENABLEITEM"), MenuIdAddSystem);
        }
        else
        {
            Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdAddSystem);
        }

        if (lEnableAddComponent)
        {
            Rt.Send(this.Menu, new __Symbol("ENABLEITEM"), MenuIdAddComponent);
        }
        else
        {
            Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdAddComponent);
        }
    }

    /// <summary>
    /// The TIDA IFC import (009, WPF) over the project's model connection, in a child window of the
    /// shell as the drawing module is; without a connection it connects (or asks for the login) first.
    /// </summary>
    public virtual void ImportSystemsFromIfc(params __Usual[] args)
    {
        if (Rt.Empty(oProject.EDM))
        {
            ConnectAndShowIfcData(true);
        }
        if (Rt.Empty(oProject.EDM) || oProject.EDM.Query == null)
        {
            return;
        }
        var oView = new Torvoza.Galtenix.Tida.IfcImport.View.TidaImportView();
        oView.DataContext = new Torvoza.Galtenix.Tida.IfcImport.ViewModel.TidaImportViewModel(oProject, oProject.EDM.Query);
        new WpfChildWindow(new __Usual[] { oProject.ShellWindow, new __Usual(oView) }).Show();
    }

    public virtual void OpenTdbMaintenanceWindow(params __Usual[] args)
    {
        TdbMaintenanceView oView;
        var oManager = (TdbManager)oProject.TdbManager;

        // When running as the TIDA executable the view belongs to the application object and is
        // centred on the TIDA app window; otherwise its owner is the shell window.
        if (oManager.RunningAsTidaExe)
        {
            oView = new TidaTdbMaintenanceView(Gui.GetAppObject(), oProject);
            Lib.CenterWin(oView, __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, oManager.TidaAppWindow);
        }
        else
        {
            oView = new TdbMaintenanceView(oProject.ShellWindow, oProject);
        }
        oView.Show();
    }

    public override __Usual ListBoxSelect(params __Usual[] args)
    {
        __Usual oControlEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oControlEvent = args[0];
        }

        object oEventObject = __Usual.ToObject(oControlEvent);
        // The control is read from the event's Control field; an empty event leaves it null so the
        // comparison below fails.
        Control oControl = oEventObject == null ? null : (Control)__Usual.ToObject(Rt.IVarGet(oEventObject, "Control"));

        base.ListBoxSelect(oControlEvent);

        // Only the user view filter combo is handled here; other list box selections get only the
        // base handling.
        if (oControl == oUserViewsCB)
        {
            this.Pointer = new Pointer(CursorWait);
            oComponentTabWindow.UserViewTypeChanged((string)oUserViewsCB.CurrentText);
            oListWindow.UserViewTypeChanged((string)oUserViewsCB.CurrentText);
            this.Pointer = new Pointer(CursorDefault);
        }

        return __Usual._NIL;
    }

    public virtual __Usual OnKey(params __Usual[] args)
    {
        __Usual wKeyCode = default(__Usual);
        // The key code is the second argument; with fewer than two arguments it stays empty and
        // nothing happens.
        if (args != null && args.Length > 1)
        {
            wKeyCode = args[1];
        }

        // F3 moves the focus to the quick search
        if (wKeyCode == KeyF3)
        {
            oQuickSearchSLE.SetFocus();
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Assigning a list in any mode other than the system tree is logged and the list is emptied
    /// instead, so comp/sys results never land in another view's list.
    /// </summary>
    public virtual __Array ListItems
    {
        set
        {
            __Array aRest = value;
            this.Pointer = new Pointer(CursorWait);
            if (!lSystemTreeSelected)
            {
                Lib.DebugOutput("ERROR: Assigning components and systems when not in search or tree selected");
                aRest = new __Array(new __Usual[0]);
            }
            this.oListWindow.Items = aRest;
            this.Pointer = new Pointer(CursorDefault);
        }
    }

    // Something is clicked inside the list window, we need to know what to show in the details window
    public virtual void ListSelectionChanged(DBRecord oItem)
    {
        // The focused object is saved first, because swapping the detail window can move the
        // focus; it is restored at the end if it changed.
        object xSender = Gui.GetFocusedObject();
        // tell the tabs to query close
        oTabWindow.QueryClose();

        // shows the correct tabpages whether we are looking at a standardcomponent, system or a component
        if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
        {
            // The detail window is swapped only when its type differs from the selected record's;
            // the old one is hidden and the new one placed in the same detail pane. Any other
            // record type keeps the current window.
            if (!Rt.IsInstanceOfUsual(oTabWindow, "TDBSYSTEMTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oSystemTabWindow; // They share the same client window pane no. so send in the object to switch
                this.SetPaneClient(oTabWindow, nDetailTabPane);
                oTabWindow.Show();
            }
        }
        else if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
        {
            if (!Rt.IsInstanceOfUsual(oTabWindow, "TDBCOMPONENTTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oComponentTabWindow;
                this.SetPaneClient(oTabWindow, nDetailTabPane);
                oTabWindow.Show();
            }
        }
        else if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBSTANDARDCOMPONENT"))
        {
            if (!Rt.IsInstanceOfUsual(oTabWindow, "TDBSTANDARDCOMPONENTTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oStandardComponentTabWindow;
                this.SetPaneClient(oTabWindow, nDetailTabPane);
                oTabWindow.Show();
            }
        }

        oTabWindow.Load(new __Usual[] { new __Usual(oItem), false });

        // Add Component stays enabled only for a system or component with at least one selected
        // record in a non-empty list; every other record type disables it.
        if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM") || Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
        {
            if (oListWindow.ListView.ItemCount > 0 && Rt.ALen(oListWindow.GetSelectedDBRecords()) != 0)
            {
                Rt.Send(this.Menu, new __Symbol("ENABLEITEM"), MenuIdAddComponent);
            }
            else
            {
                Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdAddComponent);
            }
        }
        else
        {
            Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdAddComponent);
        }

        if (!Rt.Empty(oItem))
        {
            Rt.Send(this.Menu, new __Symbol("ENABLEITEM"), MenuIdItemSelect);
        }
        else
        {
            Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdItemSelect);
        }

        // update IFC if connected
        this.UpdateIfcStatus(new __Array(new __Usual[] { new __Usual(oItem) }));

        if (xSender != Gui.GetFocusedObject() && !Rt.Empty(xSender) && Rt.IsMethod(xSender, "SETFOCUS"))
        {
            Rt.Send(new __Usual(xSender), new __Symbol("SETFOCUS"));
        }
    }

    public override void SwitchIfcPropertyWindow()
    {
        base.SwitchIfcPropertyWindow();
        if (lShowIFcPropertyWindow)
        {
            Rt.Send(this.ToolBar, new __Symbol("PRESSITEM"), MenuIdToolSettings);
        }
        else
        {
            Rt.Send(this.ToolBar, new __Symbol("UNPRESSITEM"), MenuIdToolSettings);
        }
    }

    /// <summary>
    /// Acts only in system tree mode and only when two or more of the items are components or
    /// systems; one or none is left to ListSelectionChanged.
    /// </summary>
    public virtual void ListSelectionChangedMultiple(__Array aItems)
    {
        if (!this.lSystemTreeSelected)
        {
            return;
        }

        uint nMax = Rt.ALen(aItems);
        uint nCnt = 0;
        for (uint nX = 1; nX <= nMax; nX++)
        {
            __Usual uItem = aItems.__GetElement((int)nX - 1);
            if (Rt.IsInstanceOfUsual(uItem, "TDBCOMPONENT") || Rt.IsInstanceOfUsual(uItem, "TDBSYSTEM"))
            {
                nCnt += 1;
            }
        }

        if (nCnt <= 1)
        {
            return;
        }

        oTabWindow.QueryClose();
        Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdAddComponent);
        // The multiple-elements window is cleared before it is shown, so stale items are not
        // displayed; it is loaded with the real items further down.
        if (!Rt.IsInstanceOfUsual(oTabWindow, "TDBMULTIPLEELEMENTSTABWINDOW"))
        {
            oTabWindow.Hide();
            oTabWindow = oMultipleComponentTabWindow;
            this.SetPaneClient(oTabWindow, nDetailTabPane);
            oMultipleComponentTabWindow.LoadMultiple(new __Array(new __Usual[0]));
            oTabWindow.Show();
        }

        this.UpdateIfcStatus(aItems);

        // send to single tabwindows so they won't react to the other selected objects
        oSystemTabWindow.Load(new __Usual[] { __Usual._NIL, false });
        oComponentTabWindow.Load(new __Usual[] { __Usual._NIL, false });
        oMultipleComponentTabWindow.LoadMultiple(aItems);
    }

    public override __Usual MenuCommand(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }

        base.MenuCommand(oEvent);

        // the current tab page
        var oTabWin = (DbItemTabWindow)__Usual.ToObject(this.GetPaneClient(nDetailTabPane));
        // menu items created at run time. 2048 is above the resource ids used for other constants
        if (!Rt.Empty(oEvent) && Rt.IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048 && !Rt.Empty(Rt.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
        {
            object oHyperLabel = __Usual.ToObject(Rt.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
            // Run-time menu items named SAVEDSEARCH carry a saved search result as cargo, which
            // reruns that search.
            if (Rt.IVarGet(oHyperLabel, "NameSym") == new __Symbol("SAVEDSEARCH"))
            {
                this._SearchAdvanced((SearchViewWindowResult)((HyperLabelWithCargo)oHyperLabel).Cargo);
            }
        }

        __Usual itemId = Rt.IVarGet(__Usual.ToObject(oEvent), "ItemId");
        if (itemId == MenuIdNextTab)
        {
            oTabWin.SelectNextTab(true);
        }
        else if (itemId == MenuIdPrevTab)
        {
            oTabWin.SelectNextTab(false);
        }
        else if (itemId == MenuIdPrevSystem || itemId == MenuIdNextSystem)
        {
            if (!Rt.IsInstanceOfUsual(this.GetPaneClient(2), "ABSTRACTTDBLISTWINDOW"))
            {
                return __Usual._NIL;
            }
            var oListWindow = (AbstractTdbListWindow)__Usual.ToObject(this.GetPaneClient(2));

            var oItem = (ListViewItem)__Usual.ToObject(oListWindow.ListView.GetSelectedItem());
            if (Rt.Empty(oItem))
            {
                return __Usual._NIL;
            }

            // The direction is forward unless the command is Previous System, and the search
            // starts from the selected row's index.
            __Array aNext = oListWindow.GetNextListItems(itemId != MenuIdPrevSystem, ListItemTypeSystem, (int)oItem.ItemIndex);
            if (Rt.ALen(aNext) == 0)
            {
                return __Usual._NIL;
            }

            var oItemDesc = (ListItemDesc)__Usual.ToObject(aNext.__GetElement(0));
            var oItemSys = (ListViewItem)__Usual.ToObject(oListWindow.ListView.GetItemAttributes(oItemDesc.Index));
            if (Rt.Empty(oItemSys))
            {
                return __Usual._NIL;
            }

            object xSender = Gui.GetFocusedObject();

            // save current item before moving away from it.
            this.Save();

            // unselect in the current listview
            oItem = (ListViewItem)__Usual.ToObject(oListWindow.ListView.GetItemAttributes(oItem.ItemIndex));
            oItem.Selected = false;
            oItem.Focused = false;
            oListWindow.ListView.SetItemAttributes(oItem);

            // select the system we move to
            oItemSys.Selected = true;
            oItemSys.Focused = true;
            oListWindow.ListView.SetItemAttributes(oItemSys);
            oListWindow.ListView.EnsureVisible(oItemSys.ItemIndex, false);

            // set focus back
            if (!Rt.Empty(xSender) && Rt.IsMethod(xSender, "SETFOCUS"))
            {
                Rt.Send(new __Usual(xSender), new __Symbol("SETFOCUS"));
            }
        }
        else
        {
            return __Usual._NIL;
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Ends a drag: the drag image is stopped, then objects are dropped on the tab window if the
    /// pointer is inside it, or passed to the navigation window if inside that. The navigation drag
    /// state and mouse capture are released in all cases.
    /// </summary>
    public override __Usual MouseButtonUp(params __Usual[] args)
    {
        __Usual oE = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oE = args[0];
        }

        __Usual liRet = base.MouseButtonUp(oE);

        if (oDragImageList != null)
        {
            oDragImageList.EndDrag();
        }

        __Usual uPosition = Rt.IVarGet(__Usual.ToObject(oE), "Position");
        if ((bool)new BoundingBox(this.oTabWindow.Origin, this.oTabWindow.Size).PointInside(uPosition))
        {
            this.oTabWindow.DropObjects(aDragObjects);
        }
        else if ((bool)new BoundingBox(this.oNavWindow.Origin, this.oNavWindow.Size).PointInside(Rt.IVarGet(__Usual.ToObject(oE), "Position")))
        {
            this.oNavWindow.MouseButtonUp(oE, aDragObjects);
        }

        this.oNavWindow.EndDragDrop();

        Win32.ReleaseCapture();
        return liRet;
    }

    /// <summary>
    /// Works only in system tree mode. With no saved search it asks via the advanced search dialog;
    /// a cancelled dialog leaves the list untouched. A result adds a search level named after it to
    /// the tree and fills the list from the manager's search.
    /// </summary>
    public virtual void _SearchAdvanced(SearchViewWindowResult oRes)
    {
        if (!lSystemTreeSelected)
        {
            return;
        }

        __Array aComp;

        if (Rt.Empty(oRes))
        {
            var dialog = new TdbSearchAdvancedViewWindow(this, oProject);
            dialog.Show(ShowCentered);
            if (dialog.Result == DialogResultOk)
            {
                oRes = dialog.SearchBuilderResult;
            }
        }

        if (!Rt.Empty(oRes))
        {
            oNavWindow.AddSearchLevelToSysTree(((DBRecord)oRes).Name);
            var oTdbManager = (TdbManager)oProject.TdbManager;
            aComp = oTdbManager.SearchAdvanced(oRes);
            this.oCompSysListWindow.ListFilledFromSearch = true;
            this.oListWindow.Items = aComp;
            this.oListWindow.SetFocus();
        }
    }

    public override __Usual MouseDrag(params __Usual[] args)
    {
        __Usual oEvt = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvt = args[0];
        }

        // Without a drag started by StartDrag the move goes to the base handler.
        if (Rt.Empty(oDragWindow))
        {
            return base.MouseDrag(oEvt);
        }

        this.oDragImageList = (ImageList)__Usual.ToObject(oDragWindow.DragImageList);

        if (oDragImageList != null)
        {
            // On the first move after StartDrag the image is removed and drawn again at the
            // pointer, so it starts from the current position.
            if (lDragFirst)
            {
                oDragImageList.DragLeave();
                oDragImageList.DragEnter(Rt.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
                lDragFirst = false;
            }

            oDragImageList.DragMove(Rt.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
        }

        // The pointer is checked against the tab window, then the navigation window, then the list
        // window; only the first pane that contains it gets the move.
        bool lWin = (bool)new BoundingBox(this.oTabWindow.Origin, this.oTabWindow.Size).PointInside(Rt.IVarGet(__Usual.ToObject(oEvt), "Position"));
        if (lWin)
        {
            this.oTabWindow.MouseDrag(oEvt, aDragObjects);
        }
        else
        {
            lWin = (bool)new BoundingBox(this.oNavWindow.Origin, this.oNavWindow.Size).PointInside(Rt.IVarGet(__Usual.ToObject(oEvt), "Position"));
            if (lWin)
            {
                // The drag image is taken off while the navigation window handles the move and put
                // back at the pointer after it.
                if (oDragImageList != null)
                {
                    oDragImageList.DragLeave();
                }
                this.oNavWindow.MouseDrag(oEvt, aDragObjects);
                if (oDragImageList != null)
                {
                    this.oDragImageList.DragEnter(Rt.IVarGet(__Usual.ToObject(oEvt), "Position"), this);
                }
            }
            else
            {
                lWin = (bool)new BoundingBox(this.oListWindow.Origin, this.oListWindow.Size).PointInside(Rt.IVarGet(__Usual.ToObject(oEvt), "Position"));
                if (lWin)
                {
                    ((Window)this.oListWindow).MouseDrag(oEvt, aDragObjects);
                }
            }
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Dispatches notifications by symbol, with the second argument as payload. SAVE refreshes the
    /// saved item in the list and also in the tree when it is a level item; ADD refreshes the list
    /// item only in standard component mode.
    /// </summary>
    public override unsafe __Usual Notify(params __Usual[] args)
    {
        __Usual sEvent = default(__Usual);
        __Usual uExtra = default(__Usual);
        if (args != null && args.Length > 0)
        {
            sEvent = args[0];
            if (args.Length > 1)
            {
                uExtra = args[1];
            }
        }

        if (sEvent == new __Symbol("SAVE"))
        {
            this.oListWindow.UpdateItem((DBItem)__Usual.ToObject(uExtra));
            if (Rt.IsInstanceOf(__Usual.ToObject(uExtra), "TDBLEVELITEM"))
            {
                this.oNavWindow.UpdateItem((TdbLevelItem)__Usual.ToObject(uExtra));
            }
        }
        else if (sEvent == new __Symbol("ADD"))
        {
            if (lStandardComponentListSelected)
            {
                this.oListWindow.UpdateItem((DBItem)__Usual.ToObject(uExtra));
            }
        }
        else if (sEvent == new __Symbol("NEWSTANDARDCOMPONENTADDED"))
        {
            this.oStandardComponentTabWindow.NewStandardComponentAdded((DBItem)__Usual.ToObject(uExtra));
        }
        else if (sEvent == new __Symbol("TREEFILTERCHANGED"))
        {
            // The new filter is kept for later classification loads, and the list is cleared since
            // its content no longer matches.
            this.cSystemFilter = (string)uExtra;
            this.oListWindow.Clear();
        }
        else if (sEvent == new __Symbol("SPESIFICATIONDATACHANGED"))
        {
            this.oTabWindow.ReloadSpesification();
        }
        else if (sEvent == new __Symbol("STANDARDCOMPONENTCHANGED"))
        {
            this.oTabWindow.ReloadStandardComponentData();
            this.oTabWindow.ReloadSpesification();
        }
        else if (sEvent == new __Symbol("LISTVIEWISEMPTY"))
        {
            this.oTabWindow.Load(new __Usual[] { __Usual._NIL, false });
        }
        else if (sEvent == new __Symbol("NAVIGATIONTABCHANGED"))
        {
            // Records whether the standard component tab was active before the switch, so the
            // comp/sys toolbar is rebuilt only when leaving that tab.
            bool lbefSCLst = lStandardComponentListSelected;

            this.lStandardComponentListSelected = false;
            this.lSystemTreeSelected = false;

            // not useful in the other cases
            this.oCompSysListWindow.ListFilledFromSearch = false;

            // Add System and Find are disabled on every tab change and enabled again only for the
            // system tree, Add System only if the current node allowed it.
            Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdAddSystem);
            Rt.Send(this.Menu, new __Symbol("DISABLEITEM"), MenuIdFind);
            Rt.Send(this.ToolBar, new __Symbol("DISABLEITEM"), MenuIdFind);
            lFileListTabSelected = false;
            // enable menubuttons that belong to the system tree
            if (uExtra == new __Symbol("SYSTEMTREE"))
            {
                lSystemTreeSelected = true;
                if (lEnableAddSystem)
                {
                    Rt.Send(this.Menu, new __Symbol("ENABLEITEM"), MenuIdAddSystem);
                }
                Rt.Send(this.Menu, new __Symbol("ENABLEITEM"), MenuIdFind);
                Rt.Send(this.ToolBar, new __Symbol("ENABLEITEM"), MenuIdFind);
            }

            if (uExtra == new __Symbol("SYSTEMTREE") || uExtra == new __Symbol("SEARCH"))
            {
                // sets system tree items as the current component list if they are not already.
                if (__Usual.ToObject(this.GetPaneClient(2)) != this.oCompSysListWindow)
                {
                    this.SetPaneClient(this.oCompSysListWindow, 2);
                    this.oListWindow = this.oCompSysListWindow;

                    if (!Rt.Empty(this.oLastCompSysTabWin))
                    {
                        this.oTabWindow = this.oLastCompSysTabWin;
                    }
                    this.SetPaneClient(this.oTabWindow, nDetailTabPane);
                }
            }
            else
            {
                // save the last comp/sys tab window so that we can bring it back if the user
                // switch back.
                this.oLastCompSysTabWin = this.oTabWindow;
            }

            if (uExtra == new __Symbol("STANDARDCOMPONENTS"))
            {
                this.lStandardComponentListSelected = true;

                this.oListWindow = this.oStandardComponentList;
                this.SetPaneClient(this.oStandardComponentList, 2);
                this.SetPaneClient(this.oStandardComponentTabWindow, nDetailTabPane);

                // update toolbar to specific items
                // need to lock the toolbar when switching so that it won't render many times
                Win32.LockWindowUpdate(this.Handle());
                this.ToolBar = Rt.IVarPut(__Usual.ToObject(this.Menu), "Toolbar", new TdbViewWindowStdComponentToolbar(oProject, 6));
                Win32.LockWindowUpdate(null);
            }
            else if (lbefSCLst)
            {
                // need to lock the toolbar when switching so that it won't render many times
                Win32.LockWindowUpdate(this.Handle());
                // The comp/sys toolbar is rebuilt with IFC buttons only when the IFC data view is
                // on.
                this._AddTdbCompSysToolbar((_Menu)__Usual.ToObject(this.Menu), lShowIfcDataView);
                Win32.LockWindowUpdate(null);
            }

            if (uExtra == new __Symbol("FOLDERTREE"))
            {
                // The folder tree hides toolbar bands 1 and 2 and the detail pane, and shows the
                // current file or folder list in pane 2; any other tab shows them again.
                Rt.Send(this.ToolBar, new __Symbol("SHOWBAND"), 1, false);
                Rt.Send(this.ToolBar, new __Symbol("SHOWBAND"), 2, false);
                lFileListTabSelected = true;

                this.HidePane(nDetailTabPane);
                this.SetPaneClient(this.oCurrentFileFolderList, 2);
                this.oFileList.RefreshListView();
            }
            else
            {
                Rt.Send(this.ToolBar, new __Symbol("SHOWBAND"), 1, true);
                Rt.Send(this.ToolBar, new __Symbol("SHOWBAND"), 2, true);
                lFileListTabSelected = false;

                this.ShowPane(nDetailTabPane);
            }
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Tab moves focus from the list to the navigation window and back; focus on any other control
    /// is left alone.
    /// </summary>
    public virtual __Usual OnTabKey(params __Usual[] args)
    {
        __Usual oControl = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oControl = args[0];
        }

        if (__Usual.ToObject(oControl) == this.oListWindow)
        {
            this.oNavWindow.SetFocus();
        }
        else if (__Usual.ToObject(oControl) == this.oNavWindow)
        {
            this.oListWindow.SetFocus();
        }

        return __Usual._NIL;
    }

    public override __Usual QueryClose(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }

        // The TDB manager is cleared only when the base allows the window to close.
        bool lRet = (bool)base.QueryClose(oEvent);
        if (lRet)
        {
            ((TdbManager)oProject.TdbManager).Clear();
        }
        return lRet;
    }

    /// <summary>
    /// Saves through the current detail window's SaveAll; returns false when there is no detail
    /// window.
    /// </summary>
    public virtual bool Save(params __Usual[] args)
    {
        if (!Rt.Empty(this.oTabWindow))
        {
            return this.oTabWindow.SaveAll();
        }
        return false;
    }

    public virtual void Search(string cSearch)
    {
        if (!lSystemTreeSelected)
        {
            // do not add a search if not visible.
            return;
        }

        // put cSearch in the systemtree
        this.oNavWindow.AddSearchLevelToSysTree(cSearch);

        __Array aCompSys;
        var oTDBManager = (TdbManager)oProject.TdbManager;
        // The search text is passed as both the first and second criteria; the result is marked as
        // a search fill before the list gets it.
        aCompSys = oTDBManager.SearchComponentsAndSystems(cSearch, cSearch, "", "", 0u, false, true);
        this.oCompSysListWindow.ListFilledFromSearch = true;
        this.oListWindow.Items = aCompSys;
        // move to the list to be able to move through the list with the keyboard
        if (Rt.ALen(aCompSys) != 0)
        {
            this.oListWindow.SetFocus();
        }
        else
        {
            this.oQuickSearchSLE.SetFocus();
        }
    }

    /// <summary>
    /// Zooming out only applies when both the IFC data view and the viewer are shown; it resets to
    /// the Home view.
    /// </summary>
    public virtual void ZoomOut()
    {
        if (lShowIfcDataView && lShowIFcViewer)
        {
            this.oIfcViewer.SetView("Home");
        }
    }

    /// <summary>
    /// When the navigation window finds the standard component, the list is reduced to that one
    /// component and focused.
    /// </summary>
    public virtual bool SelectStandardComponent(TdbStandardComponent oStdComp)
    {
        bool lRet = this.oNavWindow.SelectStandardComponent(oStdComp);
        if (lRet)
        {
            this.oStandardComponentList.Items = new __Array(new __Usual[] { new __Usual(oStdComp) });
            this.oStandardComponentList.SetFocus();
        }

        return lRet;
    }

    public virtual __Usual StartDrag(params __Usual[] args)
    {
        __Usual oWin = default(__Usual);
        __Usual aObjects = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oWin = args[0];
            if (args.Length > 1)
            {
                aObjects = args[1];
            }
        }

        // Drags are accepted only from the comp/sys list or the system tree; the window and
        // objects are kept for MouseDrag and MouseButtonUp, and this window is returned to the
        // caller. Any other source gets NIL.
        if (Rt.IsInstanceOf(__Usual.ToObject(oWin), "TDBLISTWINDOW") || Rt.IsInstanceOf(__Usual.ToObject(oWin), "TDBSYSTEMTREEWINDOW"))
        {
            this.lDragFirst = true;
            this.oDragWindow = (Window)__Usual.ToObject(oWin);
            this.aDragObjects = (__Array)aObjects;
            return this;
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// The standard component counterpart of ListItems: outside that mode the assignment is logged
    /// and the list emptied.
    /// </summary>
    public virtual __Array StdListItems
    {
        set
        {
            __Array aRest = value;
            this.Pointer = new Pointer(CursorWait);
            if (!lStandardComponentListSelected)
            {
                Lib.DebugOutput("ERROR: Trying to assign standard components, but std list is not selected");
                aRest = new __Array(new __Usual[0]);
            }
            this.oListWindow.Items = aRest;
            this.Pointer = new Pointer(CursorDefault);
        }
    }

    public override bool SwitchIfcDataView()
    {
        bool lOk;
        var oMan = (TdbManager)oProject.TdbManager;

        // When the switch succeeds the toolbar is rebuilt for the new state, the manager is told
        // whether to load IFC data into items, and the IFC button is shown pressed while a model
        // is connected. On failure everything is set back to no IFC.
        if (base.SwitchIfcDataView())
        {
            this._AddTdbCompSysToolbar((_Menu)__Usual.ToObject(this.Menu), this.lShowIfcDataView);

            oMan.LoadIfcDataToItems = this.lShowIfcDataView;
            this.oCompSysListWindow.SetIfcStatus(lShowIfcDataView, lShowIFcViewer);
            if (Rt.Empty(oProject.EDM))
            {
                Rt.Send(this.ToolBar, new __Symbol("UNPRESSITEM"), MenuIdIfc);
            }
            else
            {
                Rt.Send(this.ToolBar, new __Symbol("PRESSITEM"), MenuIdIfc);
            }

            lOk = true;
        }
        else
        {
            this._AddTdbCompSysToolbar((_Menu)__Usual.ToObject(this.Menu), false);
            oMan.LoadIfcDataToItems = false;
            this.oCompSysListWindow.SetIfcStatus(false, false);
            lOk = false;
        }
        return lOk;
    }

    public override bool SwitchIfcViewer()
    {
        bool lOk;

        if (base.SwitchIfcViewer())
        {
            // Showing the viewer presses the 3D button, enables zoom out and registers
            // IfcViewerReady; hiding it disables both zoom buttons. Zoom in is left to
            // UpdateIfcStatus, which knows whether anything is selected.
            if (lShowIFcViewer)
            {
                Rt.Send(this.ToolBar, new __Symbol("PRESSITEM"), MenuIdView3D);
                Rt.Send(this.ToolBar, new __Symbol("ENABLEITEM"), nZoomOutMenuId);
                oIfcViewer.SubscribeViewerReady(IfcViewerReady);
            }
            else
            {
                Rt.Send(this.ToolBar, new __Symbol("DISABLEITEM"), nZoomInMenuId);
                Rt.Send(this.ToolBar, new __Symbol("DISABLEITEM"), nZoomOutMenuId);
                Rt.Send(this.ToolBar, new __Symbol("UNPRESSITEM"), MenuIdView3D);
            }
            oCompSysListWindow.SetIfcStatus(this.lShowIfcDataView, this.lShowIFcViewer);
            lOk = true;
        }
        else
        {
            this.oCompSysListWindow.SetIfcStatus(false, false);
            lOk = false;
        }

        return lOk;
    }

    /// <summary>
    /// Collects IFC objects for the items when the data view is on. A component replaces the
    /// highlight list with its own objects, so with several items the last component wins. A system
    /// offers its own object and, with the viewer shown, adds its components' objects.
    /// </summary>
    private void UpdateIfcStatus(__Array aItems)
    {
        __Array aObjSel = null;

        aIfcObjectsToHighlight = new __Array(new __Usual[0]);

        if (this.lShowIfcDataView)
        {
            uint nLen = Rt.ALen(aItems);
            for (uint n = 1; n <= nLen; n++)
            {
                object oItem = __Usual.ToObject(aItems.__GetElement((int)n - 1));
                if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBCOMPONENT"))
                {
                    var oComp = (TdbComponent)oItem;
                    aObjSel = oComp.IfcObjects;
                    aIfcObjectsToHighlight = aObjSel;
                }
                else if (Rt.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
                {
                    var oSystem = (TdbSystem)oItem;
                    if (!Rt.Empty(oSystem.IfcObject))
                    {
                        aObjSel = new __Array(new __Usual[] { new __Usual(oSystem.IfcObject) });
                    }

                    if (this.lShowIFcViewer)
                    {
                        __Array aCmp = oSystem.Components;
                        uint nMax = Rt.ALen(aCmp);
                        for (uint nc = 1; nc <= nMax; nc++)
                        {
                            var oComp = (TdbComponent)__Usual.ToObject(aCmp.__GetElement((int)nc - 1));
                            Lib.AAppend(aIfcObjectsToHighlight, oComp.IfcObjects);
                        }
                    }
                }
            }
        }

        // The selection is reported whether or not the data view is on; with it off, the IFC
        // object list passed on is null.
        this.SelectedObjectsChanged(aItems, aObjSel, this, System.Drawing.Color.Empty);

        if (this.lShowIfcDataView && this.lShowIFcViewer)
        {
            // Everything is reset and then tinted a translucent gray (alpha 51 of 255) before the
            // chosen objects are drawn in an opaque highlight colour, so only the selection stands
            // out.
            System.Drawing.Color oGray = System.Drawing.Color.FromArgb(51, 147, 149, 152);
            System.Drawing.Color oHighligth = System.Drawing.Color.FromArgb(255, 241, 97, 38);

            this.oIfcViewer.ResetAllObjectColors();
            this.oIfcViewer.ColorAllObjects(oGray);
            this.oIfcViewer.HighlightObjects(aIfcObjectsToHighlight, oHighligth, false);

            // Zoom in is enabled only when something is highlighted, since ZoomSelectedItem zooms
            // to this same list.
            if (Rt.ALen(aIfcObjectsToHighlight) != 0)
            {
                Rt.Send(this.ToolBar, new __Symbol("ENABLEITEM"), nZoomInMenuId);
            }
            else
            {
                Rt.Send(this.ToolBar, new __Symbol("DISABLEITEM"), nZoomInMenuId);
            }
        }
    }

    /// <summary>
    /// Zooms the viewer from the top to the objects last highlighted by UpdateIfcStatus, only while
    /// both IFC views are shown.
    /// </summary>
    public virtual void ZoomSelectedItem()
    {
        if (this.lShowIfcDataView && this.lShowIFcViewer)
        {
            this.oIfcViewer.ZoomIfcObjectsFromTop(aIfcObjectsToHighlight);
        }
    }
}
