using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using ixlaVik;
using ProjectLibrary;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// The client's shell window of one project (GaltenixAppControl.InitProjectWindow opens it after
/// the login). OnOpen shows the welcome menu (WelcomeWindowViewModel's commands, one button each);
/// the Open… methods open the module windows as MDI children. A module window that is already
/// open is brought to the front instead of opening a second one. Closing the shell ends the
/// application (ShellWindow).
/// </summary>
public class ProjectWindow : ShellWindow, IMainWindowMethods, IEdmExceptionHandler
{
    protected Project oProject;
    protected AppControl oAppControl;
    protected WelcomeWindowViewModel oWelcome;
    protected System.Windows.Forms.FlowLayoutPanel oWelcomePanel;
    protected System.Windows.Forms.MenuStrip oMainMenu;
    private _Menu oShellMenu;

    /// <summary>The shell's VO menu, not shown (the shell shows oMainMenu): the modules' tool bars register their actions' commands on it (RoomLevelTreeWindowIfcToolbar).</summary>
    public override __Usual Menu
    {
        get { return base.Menu.IsNil ? new __Usual(oShellMenu ?? (oShellMenu = new _Menu(new __Usual(oProject)))) : base.Menu; }
        set { base.Menu = value; }
    }
    // Module windows by name (ROOMVIEW, STANDARDROOM, ARTICLEVIEW …), so each opens only once.
    protected Dictionary<string, Window> aModules = new Dictionary<string, Window>();
    // The pipe service the plug-ins call (RoomWindowManager), open while this window is.
    protected System.ServiceModel.ServiceHost wcfServiceHost;

    public ProjectWindow(__Usual oOwner, AppControl oAppControl, Project oProject) : base(new __Usual[] { oOwner })
    {
        this.oAppControl = oAppControl;
        this.oProject = oProject;
        oProject.ShellWindow = this;
        this.Caption = "galteNix - " + oProject.Name;
        this.EnableStatusBar(true);
    }

    public virtual Project Project
    {
        get { return oProject; }
    }

    /// <summary>The module windows that are open now (the test and the welcome menu read it).</summary>
    public virtual Window GetModule(string cName)
    {
        Window oWin;
        return aModules.TryGetValue(cName, out oWin) && oWin.Form != null && !oWin.Form.IsDisposed ? oWin : null;
    }

    /// <summary>
    /// The standard-room and article modules tell their closing here (false), so that the next
    /// Open… makes a new window.
    /// </summary>
    public virtual bool StandardRoomWindowIsActive
    {
        get { return GetModule("STANDARDROOM") != null; }
        set { if (!value) aModules.Remove("STANDARDROOM"); }
    }

    public virtual bool ArticleViewIsActive
    {
        get { return GetModule("ARTICLEVIEW") != null; }
        set { if (!value) aModules.Remove("ARTICLEVIEW"); }
    }

    /// <summary>
    /// Called once after Show: shows the welcome menu with the commands the user's rights allow,
    /// and starts the pipe service the plug-ins call.
    /// </summary>
    public virtual void OnOpen()
    {
        StartWcfService();
        oWelcome = new WelcomeWindowViewModel(oProject, this);
        oWelcomePanel = new System.Windows.Forms.FlowLayoutPanel();
        oWelcomePanel.Dock = System.Windows.Forms.DockStyle.Left;
        oWelcomePanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
        oWelcomePanel.Width = 220;
        oWelcomePanel.Padding = new System.Windows.Forms.Padding(8);
        foreach (WelcomeWindowCommand oCommand in oWelcome.Commands)
        {
            Torvoza.MVVM.DelegateCommand oDelegate = oCommand.Command;
            _AddWelcomeButton(oCommand.Title, () =>
            {
                if (oDelegate.CanExecute(null))
                    oDelegate.Execute(null);
            });
        }
        // The suppliers (SupplierViewWindow), with the purchase rights the purchase module needs.
        if (oProject.User.TenderRights <= 3)
            _AddWelcomeButton(Language.GetLang("LANG_SUPPLIER"), OpenSupplierViewWindow);
        // The consignment (ConsignationViewWindow), with consignation rights.
        if (oProject.User.ConsignationRights <= 3)
            _AddWelcomeButton(Language.GetLang("LANG_CONSIGNATION"), OpenConsignationWindow);
        // The settings (SettingsWindow, a child of this window: its Close refreshes the open modules).
        _AddWelcomeButton(Language.GetLang("LANG_PREFERENCES"), OpenSettingsWindow);
        // The project's existing equipment (ExistingEquipmentView), a module of its own.
        _AddWelcomeButton(Language.GetLang("LANG_EXISTING_EQUIPMENT"), OpenExistingEquipmentView);
        // The templates (TemplateWindow) of the data sheet, the finishes and each equipment list type, where the
        // project's preference enables them; captions as the windows' own.
        string cTemplates = Language.GetLang("LANG_TEMPLATES") + " - ";
        if (oProject.IsEnableRFPTemplates)
            _AddWelcomeButton(cTemplates + Language.GetLang("LANG_RFP"), () => _OpenModule("RFPTEMPLATES", () => new RFPTemplateWindow(this, oProject)));
        if (oProject.IsEnableRoomSurfaceTreatmentTemplates)
            _AddWelcomeButton(cTemplates + Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), () => _OpenModule("RSTTEMPLATES", () => new RoomSurfaceTreatmentTemplateWindow(this, oProject)));
        if (oProject.IsEnableEquipmentTemplates)
            foreach (EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
                _AddWelcomeButton(cTemplates + oListType.Name, () => _OpenModule("EQUIPMENTTEMPLATES" + oListType.Id, () => new EquipmentTemplateWindow(this, oProject, oListType)));
        this.Form.Controls.Add(oWelcomePanel);
        _BuildFileMenu();
    }

    /// <summary>A button of the welcome panel that runs fnOpen.</summary>
    protected virtual void _AddWelcomeButton(string cTitle, System.Action fnOpen)
    {
        var oButton = new System.Windows.Forms.Button();
        oButton.Text = cTitle;
        oButton.Width = 200;
        oButton.Height = 32;
        oButton.Click += (s, e) => fnOpen();
        oWelcomePanel.Controls.Add(oButton);
    }

    /// <summary>
    /// The shell's File menu: the import dialogs (oOwner, oProject) of rooms, templates, equipment,
    /// articles and finishes from Excel, and of room and article pictures and documents, each opened
    /// on the project under its own caption.
    /// </summary>
    protected virtual void _BuildFileMenu()
    {
        var aImports = new List<KeyValuePair<string, Func<Window>>>
        {
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_ROOMS_FROM_EXCEL", () => new RoomExcelImporterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_ROOMCORE", () => new RoomExcelUpdaterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_ROOM_IMAGES", () => new RoomImageImporterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_OR_UPDATE_STANDARD_ROOMS_FROM_EXCEL", () => new StandardRoomExcelImporterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_OR_UPDATE_ROOM_EQUIPMENT_FROM_EXCEL", () => new RoomEquipmentExcelImportDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_OR_UPDATE_STANDARD_ROOM_EQUIPMENT_FROM_EXCEL", () => new StandardRoomEquipmentExcelImportDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_FINISHES_FOR_ROOM_FROM_EXCEL", () => new Torvoza.Galtenix.Import.FinishesForRoomExcelImporterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_ARTICLES_FROM_EXCEL", () => new ArticleExcelImporterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_UPDATE_ARTICLES_FROM_EXCEL", () => new ArticleExcelUpdaterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_ARTICLE_IMAGES", () => new ArticleImageImporterDialog(this, oProject)),
            new KeyValuePair<string, Func<Window>>("LANG_IMPORT_ARTICLE_DOCUMENTS", () => new ArticleDocumentImporterDialog(this, oProject)),
        };
        var oFileMenu = new System.Windows.Forms.ToolStripMenuItem(Language.GetLang("LANG_FILE"));
        foreach (var oImport in aImports)
        {
            Func<Window> fnCreate = oImport.Value;
            oFileMenu.DropDownItems.Add(Language.GetLang(oImport.Key), null, (s, e) => fnCreate().Show());
        }
        oMainMenu = new System.Windows.Forms.MenuStrip();
        oMainMenu.Items.Add(oFileMenu);
        this.Form.Controls.Add(oMainMenu);
        // The integrity rules between requirements and equipment (IntegrityRuleListWindow) and the user's own
        // preferences (AppControl.EditAppPrefs: confirm on exit, language, registry resets).
        oFileMenu.DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
        oFileMenu.DropDownItems.Add(Language.GetLang("LANG_RULE"), null, (s, e) => OpenIntegrityRuleListWindow());
        oFileMenu.DropDownItems.Add(Language.GetLang("LANG_PREFERENCES"), null, (s, e) => oAppControl.EditAppPrefs(oProject));
    }

    /// <summary>The rule list, a module of its own; the rule edit window it opens tells this window (Notify RULECHANGED).</summary>
    public virtual void OpenIntegrityRuleListWindow()
    {
        _OpenModule("INTEGRITYRULES", () => new IntegrityRuleListWindow(this, new __Usual(oProject)));
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "kNotification", "uDescription" })]
    public override __Usual Notify(params __Usual[] a)
    {
        IntegrityRuleListWindow oRules = GetModule("INTEGRITYRULES") as IntegrityRuleListWindow;
        if (a != null && a.Length > 0 && a[0] == (__Usual)new __Symbol("RULECHANGED") && oRules != null)
        {
            oRules.RuleChanged();
        }
        // The room importers and managers tell of changed rooms (#ROOMCORECHANGED: the room list reads its level again, the
        // standard room window's Notify its rows), of the shown room's change (#CURRENTROOMCORECHANGED) and of changed
        // standard rooms (#STANDARDROOMSCHANGED): handed on to the open modules that handle them.
        __Usual uEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        RoomViewWindow oRooms = GetModule("ROOMVIEW") as RoomViewWindow;
        StandardRoomWindow oStandardRooms = GetModule("STANDARDROOM") as StandardRoomWindow;
        if (uEvent == (__Usual)new __Symbol("ROOMCORECHANGED"))
        {
            oRooms?.RoomListWindow.RefreshListView();
            oStandardRooms?.Notify(a);
        }
        else if (uEvent == (__Usual)new __Symbol("CURRENTROOMCORECHANGED"))
        {
            oRooms?.RoomListWindow.CurrentRoomCoreChanged();
            oStandardRooms?.CurrentRoomCoreChanged();
        }
        else if (uEvent == (__Usual)new __Symbol("STANDARDROOMSCHANGED"))
        {
            oStandardRooms?.StandardRoomsChanged();
        }
        return base.Notify(a);
    }

    /// <summary>
    /// Opens the pipe service (RoomWindowManager) the Revit and ArchiCAD plug-ins call to open a
    /// room data sheet or an equipment window here. A second client already listening keeps the
    /// address: this one then goes without it, as the Revit plug-in does with its own pipe.
    /// </summary>
    public virtual void StartWcfService()
    {
        if (wcfServiceHost != null)
            return;
        try
        {
            wcfServiceHost = new System.ServiceModel.ServiceHost(new RoomWindowManager(this), new Uri[] { new Uri(RoomWindowManager.BaseAddress) });
            wcfServiceHost.AddServiceEndpoint(typeof(Torvoza.Galtenix.WCF.IModelToDbWcfProxy), new System.ServiceModel.NetNamedPipeBinding(), RoomWindowManager.EndpointName);
            wcfServiceHost.Open();
        }
        catch (Exception oException)
        {
            // AddressAlreadyInUseException: another client owns the pipe; on a runtime without
            // named pipe transport (Mono) the host cannot open. The client works on without it.
            global::Library.Functions.DebugOutput("RoomWindowManager pipe service not started: " + oException.GetType().Name + ": " + oException.Message);
            wcfServiceHost = null;
        }
    }

    public virtual void StopWcfService()
    {
        if (wcfServiceHost != null && wcfServiceHost.State != System.ServiceModel.CommunicationState.Faulted)
        {
            wcfServiceHost.Close();
        }
        wcfServiceHost = null;
    }

    /// <summary>The pipe service host while it is open (null when it could not open).</summary>
    public virtual System.ServiceModel.ServiceHost WcfServiceHost
    {
        get { return wcfServiceHost; }
    }

    /// <summary>Closing asks first (LANG_EXIT_GALTENIX) unless the user's preference NoConfirmOnExit is "1"; No keeps the window open.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        if (oProject.AppData.GetPreferenceValue("NoConfirmOnExit") != "1" &&
            (int)new TextBox(new __Usual[] { new __Usual(this), "galteNix", Language.GetLang("LANG_EXIT_GALTENIX") + "?", 4 + 32 }).Show() == 7)
            return false;
        return base.QueryClose(a);
    }

    /// <summary>The closed shell stops the pipe service and closes the app data (temp folder, connection, the registry preferences).</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual Close(params __Usual[] a)
    {
        StopWcfService();
        oProject.AppData.Close();
        return base.Close(a);
    }

    /// <summary>
    /// Shows an open module window again, or creates it with oCreate and shows it. A module
    /// window that was closed is dropped from the list and created anew.
    /// </summary>
    protected virtual Window _OpenModule(string cName, Func<Window> oCreate)
    {
        Window oWin;
        if ((oWin = GetModule(cName)) != null)
        {
            oWin.Form.Activate();
            return oWin;
        }
        this.Pointer = new Pointer(new __Usual[] { 5 });
        try
        {
            oWin = oCreate();
            aModules[cName] = oWin;
            oWin.Show();
        }
        finally
        {
            this.Pointer = new Pointer(new __Usual[] { 6 });
        }
        return oWin;
    }

    public virtual void OpenRoomViewWindow()
    {
        _OpenModule("ROOMVIEW", () => new RoomViewWindow(this, new __Usual(oProject)));
    }

    public virtual void OpenStandardRoomWindow()
    {
        _OpenModule("STANDARDROOM", () => new StandardRoomWindow(this, new __Usual(oProject)));
    }

    /// <summary>
    /// The function program is the FUNCTIONPROGRAM page that the room module shows for a room level:
    /// opens the room module on the project's top level (or on oRoomLevel, from the graph module,
    /// IMainWindowMethods) and turns to that page.
    /// </summary>
    public virtual void OpenFunctionProgram()
    {
        OpenFunctionProgram(null);
    }

    public virtual void OpenFunctionProgram(AbstractRoomLevel oRoomLevel)
    {
        RoomViewWindow oWin = (RoomViewWindow)_OpenModule("ROOMVIEW", () => new RoomViewWindow(this, new __Usual(oProject)));
        TreeView oTree = oWin.TreeWindow.TreeView;
        __Usual uItem = oRoomLevel != null ? new __Usual(VulcanRTFuncs.Functions.String2Symbol(oRoomLevel.StrId)) : oTree.GetRootItem();
        if (oTree.SelectItem(uItem))
        {
            oWin.TabWindow.SelectTabPage("FUNCTIONPROGRAM");
        }
    }

    /// <summary>The drawing module: 010's diagram editor in a WPF child window.</summary>
    public virtual void OpenDrawingModule()
    {
        _OpenModule("DRAWING", () => new WpfChildWindow(new __Usual[] { this, new __Usual(new Torvoza.Galtenix.Graph.View.MainView(new Torvoza.Galtenix.Graph.ViewModel.MainViewModel(oProject))) }));
    }

    /// <summary>The settings (003's settings dialog, WPF) in a child window; closing it refreshes the open modules (RefreshSettings).</summary>
    public virtual void OpenSettingsWindow()
    {
        _OpenModule("SETTINGS", () => new SettingsWindow(new __Usual[] { this, new __Usual(new Torvoza.Galtenix.Settings.ViewModel.SettingsDialogViewModel(oProject).View) }));
    }

    public virtual void OpenExistingEquipmentView()
    {
        _OpenModule("EXISTINGEQUIPMENT", () => new Torvoza.Galtenix.ExistingEquipmentView(this, new __Usual(oProject)));
    }

    public virtual void OpenArticleViewWindow()
    {
        _OpenModule("ARTICLEVIEW", () => new ArticleViewWindow(this, new __Usual(oProject)));
    }

    public virtual void OpenTIDA()
    {
        _OpenModule("TIDA", () => new TdbViewWindow(this, new __Usual(oProject)));
    }

    public virtual void OpenReportViewWindow()
    {
        _OpenModule("REPORTVIEW", () => new ReportViewWindow(this, new __Usual(oProject)));
    }

    public virtual void OpenPurchaseWindow()
    {
        _OpenModule("PURCHASE", () => new PurchaseViewWindow(this, new __Usual(oProject)));
    }

    /// <summary>The consignment module: the locked orders and their equipment's receipt.</summary>
    public virtual void OpenConsignationWindow()
    {
        _OpenModule("CONSIGNATION", () => new ConsignationViewWindow(this, new __Usual(oProject)));
    }

    /// <summary>Frees what closed windows left behind (welcome menu "run GC").</summary>
    public virtual void PerformGarbageCollection()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }

    /// <summary>
    /// Connects the project to the model server after a reconnect with the stored parameters
    /// failed: connects with the model server parameters of the project's preferences and takes
    /// the stored IFC configuration. A failure is shown to the user; the project stays without
    /// EDM connection.
    /// </summary>
    public virtual bool IfcLogin()
    {
        bool lSuccess = false;
        this.Pointer = new Pointer(new __Usual[] { 5 });
        try
        {
            EDMConnectionManager oManager = EDMConnectionManager.CreateWithNewConnection(oProject);
            var oParameters = new EDMModelServerConnectionParameters(oProject);
            if (oParameters.IsValid && oManager.InitializeTCPConnection(oParameters) &&
                oManager.SetModel(oParameters.SelectWorkSpace, oParameters.SelectModel))
            {
                IfcConfiguration oConfig = IfcConfiguration.GetConfiguration(oProject.Connection, oProject.ReadRegistryProjectPreference("IfcLastUsedConfiguration"));
                if (oConfig != null)
                {
                    oManager.SetProjectConnection(oConfig);
                    lSuccess = true;
                }
            }
        }
        catch (EdmException oException)
        {
            HandleEdmException(oException);
            return false;
        }
        catch (EdmManagerException)
        {
            lSuccess = false;
        }
        finally
        {
            this.Pointer = new Pointer(new __Usual[] { 6 });
        }
        if (!lSuccess)
        {
            new ErrorBox(this, Language.GetLang("LANG_UNABLE_TO_CONNECT")).Show();
        }
        return lSuccess;
    }

    /// <summary>Shows an EDM error of the project's model server connection (IEdmExceptionHandler).</summary>
    public virtual void HandleEdmException(EdmException oException)
    {
        new ErrorBox(this, oException.EdmErrorMessage ?? oException.Message).Show();
    }

    /// <summary>Re-reads the settings in every open module window (SettingsWindow calls it when it closes).</summary>
    public virtual void RefreshSettings()
    {
        foreach (Window oWin in aModules.Values)
        {
            if (oWin.Form != null && !oWin.Form.IsDisposed && VulcanRTFuncs.Functions.IsMethod(oWin, "REFRESHSETTINGS"))
            {
                VulcanRTFuncs.Functions.Send(oWin, new __Symbol("REFRESHSETTINGS"));
            }
        }
    }

    public virtual void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType)
    {
        ((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow(oRoom, null, oListType, true);
    }

    public virtual void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType, Article oArticle)
    {
        GalteNix.AbstractRoomArticleQuantityWindow oWin = ((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow(oRoom, null, oListType, true);
        if (oWin != null && oArticle != null)
        {
            oWin.SelectOccurrences(oArticle);
        }
    }

    public virtual void OpenRoomEquipmentWindow(Room oRoom, EquipmentListType oListType, int nArticleId, int nOccurrenceId)
    {
        GalteNix.AbstractRoomArticleQuantityWindow oWin = ((RoomManager)oProject.RoomManager).OpenRoomArticleQuantityWindow(oRoom, null, oListType, true);
        if (oWin != null)
        {
            oWin.SelectOccurrence(nArticleId, nOccurrenceId);
        }
    }

    /// <summary>
    /// Opens an IFC model file: logs in to the model server when the project has no connection
    /// yet. True when the project has a model connection afterwards.
    /// </summary>
    public virtual bool OpenIfcFile()
    {
        if (oProject.EDM == null && !IfcLogin())
        {
            return false;
        }
        return oProject.EDM != null;
    }

    public virtual void OpenRFPWindow(AbstractRoom oRoom)
    {
        ((RoomManager)oProject.RoomManager).EditRFP(oRoom, null, true);
    }

    public virtual void OpenArticleWindow(Article oArticle)
    {
        ((ArticleManager)oProject.ArticleManager).OpenArticle(oArticle, null);
    }

    /// <summary>The supplier module (suppliers and their tender groups).</summary>
    public virtual void OpenSupplierViewWindow()
    {
        _OpenModule("SUPPLIERVIEW", () => new SupplierViewWindow(this, new __Usual(oProject)));
    }

    /// <summary>The supplier module tells its closing here (false), as the standard-room and article modules do.</summary>
    public virtual bool SupplierViewIsActive
    {
        get { return GetModule("SUPPLIERVIEW") != null; }
        set { if (!value) aModules.Remove("SUPPLIERVIEW"); }
    }
}
