/*
 * Backs a WPF view of the project's room-level tree that shows gross and net area figures for each
 * level and lets the user edit and save the figures of one selected level. RefreshListView is the
 * main path: it builds a fresh level tree, loads it into a GrossNetAreaManager, wraps each level
 * in a row view model, optionally matches IFC spaces from the model to levels, then rebuilds the
 * visible rows and re-reads the selection. The selection sets the shared fields
 * oCurrentLevelItemVM, oCurrentRoomLevelVM and oCurrentAreaData, which every bound area property
 * reads. HandleSelectedLevelItemsChanged swaps these fields, offering to save pending edits first,
 * and paints the selected rows in the IFC viewer when IFC data is shown. Column layouts are stored
 * by two registry savers, one for the column set with IFC columns and one for the set without.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.Wpf;
using Torvoza.Wpf.Controls;
using Torvoza.RoomClient;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.MVVM;
using static VulcanRTFuncs.Functions;

public class RoomLevelAreaViewModel : ViewModelBase, IMainAreaViewModel {
    private Project oProject;
    private RoomViewWindow oRoomViewWindow;
    private RoomManager oRoomManager;
    /// <summary>
    /// The level passed to Load. Whether it is a RoomLevelTopItem or a RoomLevel decides which rows
    /// RefreshListView builds, and whether the top row and the non-matching row can be shown.
    /// </summary>
    private AbstractRoomLevel oLoadedRoomLevel;
    /// <summary>
    /// IFC spaces from the model that LoadBimAreas could not assign to any room level. They feed
    /// the non-matching row's count and area, and are highlighted in that row's colour.
    /// </summary>
    private Vulcan.__Array aIfcSpacesNotMatchingRooms;
    /// <summary>
    /// Every row built by the last RefreshListView, in display order. oVisibleLevelItemVMs is
    /// filtered from it, and oSelectedLevelItemVMs is filtered from the visible list.
    /// </summary>
    private ArrayList oAllLevelItemVMs;
    private ArrayList oSelectedLevelItemVMs;
    private ArrayList oVisibleLevelItemVMs;
    /// <summary>
    /// Chooses the column set and which saver stores its layout. After construction it is changed
    /// only through ShowIfcColumns, so that the old layout is saved first.
    /// </summary>
    private Boolean lShowIfcColumns;
    /// <summary>
    /// Both viewer flags are copies of the window's switches, made by
    /// NotifyShowIfcPropertiesChanged and cleared by ShowIfcData(false). They gate every call to
    /// the IFC viewer and the IFC property window.
    /// </summary>
    private Boolean lShowIfcPropertyWindow;
    private Boolean lShowIfcViewer;
    /// <summary>
    /// The handlers are created once in the constructor, and the same instances are attached to and
    /// detached from the current row and area data.
    /// </summary>
    private PropertyChangedEventHandler oAreaDataChangedEventHandler;
    private PropertyChangedEventHandler oLevelItemVMChangedEventHandler;
    private DelegateCommand oBuildLevelItemVMsCommand;
    private DelegateCommand oSaveCommand;
    /// <summary>
    /// Set by UpdatePropertiesPanel from the last room level shown in the panel. lHasLevelChildren
    /// makes the designed gross area read-only.
    /// </summary>
    private Boolean lHasAnyChildren;
    private Boolean lHasLevelChildren;
    /// <summary>
    /// Kept across refreshes so the non-matching row keeps a colour the user chose.
    /// LevelItemVMPropertyChanged updates it.
    /// </summary>
    private String cNonMatchingSpacesColor = "";
    private ObservableCollection<String> oFunctionStructureNames;
    private String cSelectedFunctionStructureName = "";
    /// <summary>
    /// The 1-based position of cSelectedFunctionStructureName in oFunctionStructureNames.
    /// Room-level rows deeper than this are hidden, and their spaces are painted with an ancestor's
    /// colour.
    /// </summary>
    private Int32 nSelectedFunctionStructureDepth;
    private Boolean lShowRoomLevelTopItem;
    private GrossNetAreaManager oAreaManager;
    /// <summary>
    /// These three fields are set together by HandleSelectedLevelItemsChanged. All are null unless
    /// exactly one row is selected, and oCurrentRoomLevelVM and oCurrentAreaData are non-null only
    /// for a room-level row.
    /// </summary>
    private LevelItemAreaViewModel oCurrentLevelItemVM;
    private RoomLevelViewModel oCurrentRoomLevelVM;
    private GrossNetAreaData oCurrentAreaData;
    private GridListViewColumnDefinitionCollection oColumnDefinitions;
    private GridListViewRegistrySaver oSaver;
    private GridListViewRegistrySaver oSaverWithIfc;
    
    
    /// <summary>
    /// Reads the window's IFC switches, wires commands and handlers, picks the deepest function
    /// structure, and loads the saved column layout for the current mode. No rows exist until Load
    /// is called.
    /// </summary>
    public RoomLevelAreaViewModel(Project oProject, RoomViewWindow oRoomViewWindow) : 
            base() {
        this.oProject = oProject;
        this.oRoomViewWindow = oRoomViewWindow;
        // The IFC column flag must be read before the column set is created further down, because
        // it decides both the columns and the saver used.
        this.lShowIfcColumns = this.oRoomViewWindow.ShowIfcDataView;
        this.NotifyShowIfcPropertiesChanged();
        DBRecordListWindowProperties ListWindowProperties = new DBRecordListWindowProperties();
        ListWindowProperties.lShowViewMenu = true;
        this.oRoomManager = ((RoomManager)(this.oProject.RoomManager));
        this.oAreaDataChangedEventHandler = this.AreaDataPropertyChanged;
        this.oLevelItemVMChangedEventHandler = this.LevelItemVMPropertyChanged;
        // The non-matching row starts with the default colour until the user changes it.
        this.cNonMatchingSpacesColor = NonMatchingSpacesViewModel.DefaultColor;
        this.oSelectedLevelItemVMs = new ArrayList();
        // Both commands ignore their parameter. The build command simply reruns RefreshListView
        // for the level last passed to Load.
        this.oBuildLevelItemVMsCommand = new DelegateCommand(this.RefreshListView);
        this.oSaveCommand = new DelegateCommand(this.SaveRoomLevel);
        this.lShowRoomLevelTopItem = true;
        // The default selection is the last name, which is the deepest depth. For example, three
        // names give depth 3 and select the third name. With a null or empty collection the depth
        // stays 0 and the name stays empty.
        this.oFunctionStructureNames = RoomLevel.GetRoomFunctionStructureNamesCollection(this.oProject);
        if (((oFunctionStructureNames != null) 
                    && (oFunctionStructureNames.Count > 0))) {
            this.nSelectedFunctionStructureDepth = this.oFunctionStructureNames.Count;
            this.cSelectedFunctionStructureName = this.oFunctionStructureNames[(this.nSelectedFunctionStructureDepth - 1)];
        }
        this.oAreaManager = new GrossNetAreaManager();
        this.oSaver = new GridListViewRegistrySaver("RoomLevelAreaWindow", this.oProject);
        this.oSaverWithIfc = new GridListViewRegistrySaver("RoomLevelAreaWindow_With_Ifc", this.oProject);
        // The saver matching the mode restores widths and positions onto the freshly created
        // column definitions.
        this.oColumnDefinitions = this.CreateLevelItemColumnsCollection(this.lShowIfcColumns);
        if (this.lShowIfcColumns) {
            this.oSaverWithIfc.Load(this.oColumnDefinitions);
        }
        else {
            this.oSaver.Load(this.oColumnDefinitions);
        }
    }
    
    #region IMainAreaViewModel Members
    /// <summary>
    /// Rebuilds every row from a newly built level tree. Each run creates new level objects and new
    /// row view models, so rows from an earlier run are replaced rather than updated.
    /// </summary>
    private void RefreshListView(Object oParam) {
        // This is decided before rebuilding, because oLoadedRoomLevel still points at the object
        // passed to Load and not into the new tree.
        Boolean lIsTopItem = (this.oLoadedRoomLevel is RoomLevelTopItem);
        Vulcan.__Array aAllRoomLevels = new Vulcan.__Array(new Vulcan.__Usual[0]);
        Vulcan.__Array aRoomLevelsToLoad;
        RoomLevel oTempRoomLevel;
        RoomLevelViewModel oLevelVM;
        RoomLevelTopItemViewModel oTopItemVM = null;
        // A new top item with ID 0 is the root that _BuildLevelTree fills. Its area data is later
        // fetched with ID 0.
        RoomLevelTopItem oTopItem = new RoomLevelTopItem(0, this.oProject.Name, this.oProject);
        this.oRoomManager._BuildLevelTree(new RoomLevelTopItemAreaFactory(this.oProject), new Vulcan.__Array(new Vulcan.__Usual[] {
                    ((Vulcan.__Usual)(this.oProject.Number))}), oTopItem);
        // The whole tree is loaded into the area manager before any row is created, because every
        // row constructor takes its area data from oAreaManager by level ID.
        this.oAreaManager.Load(oTopItem);
        this.oAreaManager.GetAreaData(0).ComputeAreaData();
        // For the top item, every ROOMLEVEL below the root is collected. For a single level, the
        // level is found by ID in the new tree and collected together with its descendants, so the
        // array holds the level first.
        if (lIsTopItem) {
            oTopItem.RecursiveGetChildrenLevelsOfType(aAllRoomLevels, new Vulcan.__Symbol("ROOMLEVEL"));
        }
        else {
            oTempRoomLevel = ((RoomLevel)(oTopItem.FindChildByID(this.oLoadedRoomLevel.ID)));
            // The level is not in the rebuilt tree, so the method stops and the previous rows are
            // left in place.
            if ((oTempRoomLevel == null)) {
                return;
            }
            aAllRoomLevels.Add(oTempRoomLevel);
            oTempRoomLevel.RecursiveGetChildrenLevelsOfType(aAllRoomLevels, new Vulcan.__Symbol("ROOMLEVEL"));
        }
        if ((this.oLoadedRoomLevel is RoomLevel)) {
            // RoomLevelIDCodeblock compares each element's ID with the loaded level's ID. AScan
            // returns the 1-based position of the first match, or 0 if there is none.
            UInt32 nSelectedRoomLevelIndex = AScan(((Vulcan.__Usual)(aAllRoomLevels)), ((Vulcan.__Usual)(new RoomLevelIDCodeblock(((UInt32)(this.oLoadedRoomLevel.ID))))));
            if ((nSelectedRoomLevelIndex == 0)) {
                Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_DATA_DELETED"), this.oRoomViewWindow);
                return;
            }
            // Converts the 1-based AScan result to the 0-based __GetElement index; for example, 1
            // becomes 0.
            RoomLevel oRoomLevel = ((RoomLevel)(Vulcan.__Usual.ToObject(aAllRoomLevels.__GetElement((Int32)(nSelectedRoomLevelIndex - 1)))));
            Vulcan.__Array aParentsOfRoomLevel = new Vulcan.__Array(new Vulcan.__Usual[0]);
            // aRoomLevelsToLoad is filled with the level's descendants first, and then the level
            // itself is added through APUsh. This array decides the order in which rows are
            // listed.
            oRoomLevel.RecursiveGetChildrenLevelsOfType(aParentsOfRoomLevel, new Vulcan.__Symbol("ROOMLEVEL"));
            Library.Functions.APUsh(aParentsOfRoomLevel, new Vulcan.__Usual(oRoomLevel));
            aRoomLevelsToLoad = aParentsOfRoomLevel;
        }
        else {
            aRoomLevelsToLoad = aAllRoomLevels;
        }
        // The top row is added before any level row, so it heads the list when it is shown.
        this.oAllLevelItemVMs = new ArrayList();
        // Maps a level ID to its row. Rows are created for every collected level first, then added
        // to the list in aRoomLevelsToLoad order. Hashtable.Add throws if an ID occurs twice.
        Hashtable oLevelItemVMsByLevelID = new Hashtable();
        if (lIsTopItem) {
            oTopItemVM = new RoomLevelTopItemViewModel(this, this.oAreaManager.GetAreaData(oTopItem.ID), oTopItem);
            this.oAllLevelItemVMs.Add(oTopItemVM);
        }
        UInt32 nRoomsLen = ALen(aAllRoomLevels);
        for (UInt32 nRoomsIdx = 1; (nRoomsIdx <= nRoomsLen); nRoomsIdx = (nRoomsIdx + 1)) {
            oTempRoomLevel = ((RoomLevel)(Vulcan.__Usual.ToObject(aAllRoomLevels.__GetElement((Int32)(nRoomsIdx - 1)))));
            oLevelVM = new RoomLevelViewModel(this, this.oAreaManager.GetAreaData(oTempRoomLevel.ID), oTempRoomLevel);
            oLevelItemVMsByLevelID.Add(oTempRoomLevel.ID, oLevelVM);
        }
        nRoomsLen = ALen(aRoomLevelsToLoad);
        for (UInt32 nRoomsIdx = 1; (nRoomsIdx <= nRoomsLen); nRoomsIdx = (nRoomsIdx + 1)) {
            oTempRoomLevel = ((RoomLevel)(Vulcan.__Usual.ToObject(aRoomLevelsToLoad.__GetElement((Int32)(nRoomsIdx - 1)))));
            oLevelVM = ((RoomLevelViewModel)(oLevelItemVMsByLevelID[oTempRoomLevel.ID]));
            this.oAllLevelItemVMs.Add(oLevelVM);
        }
        // IFC matching runs only when the project has an EDM. LoadBimAreas walks oAllLevelItemVMs,
        // so it must run after the rows above have been added.
        if ((this.oProject.EDM != null)) {
            this.LoadBimAreas();
            UInt32 nSpaceLen = ALen(this.aIfcSpacesNotMatchingRooms);
            Vulcan.__VOFloat nBimArea = default(Vulcan.__VOFloat);
            // Sums ACTUALSQM over the unmatched spaces. Null entries add nothing to the area but
            // are still counted in IfcSpaceCount.
            for (UInt32 nSpaceIdx = 1; (nSpaceIdx <= nSpaceLen); nSpaceIdx = (nSpaceIdx + 1)) {
                IfcSpace oIfcSpace = ((IfcSpace)(Vulcan.__Usual.ToObject(this.aIfcSpacesNotMatchingRooms.__GetElement((Int32)(nSpaceIdx - 1)))));
                if ((oIfcSpace != null)) {
                    nBimArea = (nBimArea + Library.Functions.FromDBToFloat(oIfcSpace.GetProperty(new Vulcan.__Symbol("ACTUALSQM"))));
                }
            }
            if (lIsTopItem) {
                // The non-matching row is created only under the top item. It takes the remembered
                // colour, so a colour the user set survives a refresh.
                NonMatchingSpacesViewModel oNonMatchingSpacesVM = new NonMatchingSpacesViewModel(this);
                oNonMatchingSpacesVM.Color = this.cNonMatchingSpacesColor;
                oNonMatchingSpacesVM.IfcSpaceCount = ((Int32)(nSpaceLen));
                oNonMatchingSpacesVM.BimArea = Library.Functions.FromFloatToSystemDecimal(((Vulcan.__Usual)(nBimArea.Value)));
                this.oAllLevelItemVMs.Add(oNonMatchingSpacesVM);
            }
        }
        // The visible rows must be rebuilt before the selection is re-read, because
        // LoadSelectedLevelItemVMs looks only at the visible list.
        this.UpdateVisibleLevelItemVMs();
        this.HandleSelectedLevelItemsChanged();
        // The top row's totals are summed last, after all level rows and the non-matching row
        // exist.
        if (lIsTopItem) {
            oTopItemVM.SumData();
        }
    }
    
    #endregion
    
    #region BindingProperties
    /// <summary>
    /// Bound to the colour editor and forwards to the current row's colour. With no single row
    /// selected, it reads as opaque black (#FF000000 in ARGB) and writes are dropped.
    /// </summary>
    public virtual String Color {
        get {
            if ((this.oCurrentLevelItemVM != null)) {
                return this.oCurrentLevelItemVM.Color;
            }
            return "#FF000000";
        }
        set {
            if ((this.oCurrentLevelItemVM != null)) {
                this.oCurrentLevelItemVM.Color = value;
            }
        }
    }
    
    public virtual DelegateCommand BuildLevelItemVMsCommand {
        get {
            return this.oBuildLevelItemVMsCommand;
        }
    }
    
    public virtual ImageSource ExportToExcelIcon {
        get {
            return VOIcons.GetIcon("IDT_EXCEL", 16).BitmapToImageSource();
        }
    }
    
    /// <summary>
    /// Returns the saver for the current column set, so the view stores the layout under the
    /// registry name that matches the mode.
    /// </summary>
    public virtual GridListViewRegistrySaver GridListViewSaver {
        get {
            if (this.lShowIfcColumns) {
                return this.oSaverWithIfc;
            }
            return this.oSaver;
        }
    }
    
    /// <summary>
    /// All area properties follow one rule: without current area data (anything but a single
    /// room-level row selected) getters return 0 and setters do nothing.
    /// </summary>
    public virtual Decimal DesignedGrossNetFactor {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.DesignedGrossNetFactor;
        }
    }
    
    /// <summary>
    /// Unlike the gross and factor setters, which call Change* methods on the area data, this
    /// setter assigns the net value directly.
    /// </summary>
    public virtual Decimal FunctionPlannerNetArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.FunctionPlannerNetArea;
        }
        set {
            if ((this.oCurrentAreaData == null)) {
                return;
            }
            this.oCurrentAreaData.FunctionPlannerNetArea = value;
        }
    }
    
    public virtual GridListViewColumnDefinitionCollection ColumnDefinitions {
        get {
            return this.oColumnDefinitions;
        }
    }
    
    public virtual Decimal DesignedGrossArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.DesignedGrossArea;
        }
        set {
            if ((this.oCurrentAreaData == null)) {
                return;
            }
            this.oCurrentAreaData.ChangeDesignedGrossArea(value);
        }
    }
    
    /// <summary>
    /// Visible only while a room-level row is current. Selecting the top row, the non-matching row
    /// or several rows collapses it.
    /// </summary>
    public virtual Visibility CommonPanelVisibility {
        get {
            if ((this.oCurrentRoomLevelVM == null)) {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
    }
    
    /// <summary>
    /// The flags are copies, so they must be refreshed through this method whenever the window's
    /// viewer or property-window switch changes.
    /// </summary>
    public virtual void NotifyShowIfcPropertiesChanged() {
        this.lShowIfcPropertyWindow = this.oRoomViewWindow.ShowIfcPropertyWindow;
        this.lShowIfcViewer = this.oRoomViewWindow.ShowIfcViewer;
    }
    
    public virtual Decimal FunctionPlannerGrossArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.FunctionPlannerGrossArea;
        }
        set {
            if ((this.oCurrentAreaData == null)) {
                return;
            }
            this.oCurrentAreaData.ChangeFunctionPlannerGrossArea(value);
        }
    }
    
    /// <summary>
    /// Gross area is editable only while the factor is locked, and the factor only while the gross
    /// area is locked (see IsFunctionPlannerGrossNetFactorEnabled). Both also need write rights.
    /// </summary>
    public virtual Boolean IsFunctionPlannerGrossAreaEnabled {
        get {
            return (this.IsNotReadOnly 
                        && this.LockFunctionPlannerGrossNetFactor);
        }
    }
    
    /// <summary>
    /// The same flag hides the non-matching row as well as the top row. Setting it re-filters the
    /// rows straight away.
    /// </summary>
    public virtual Boolean ShowRoomLevelTopItem {
        get {
            return this.lShowRoomLevelTopItem;
        }
        set {
            this.lShowRoomLevelTopItem = value;
            this.OnPropertyChanged("ShowRoomLevelTopItem");
            this.UpdateVisibleLevelItemVMs();
        }
    }
    #endregion
    
    #region LevelItemEventHandlers
    /// <summary>
    /// Only colour changes are handled. They refresh the bound Color and repaint the row in the
    /// viewer if it is selected.
    /// </summary>
    private void LevelItemVMPropertyChanged(Object oSender, PropertyChangedEventArgs e) {
        if ((e.PropertyName == "Color")) {
            this.OnPropertyChanged("Color");
            this.HandleLevelItemColorChanged(((LevelItemAreaViewModel)(oSender)));
            if ((oSender is NonMatchingSpacesViewModel)) {
                // Remembered so the next RefreshListView builds the non-matching row with this
                // colour.
                this.cNonMatchingSpacesColor = ((NonMatchingSpacesViewModel)(oSender)).Color;
            }
        }
    }
    
    public virtual Decimal DesignedNetArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.DesignedNetArea;
        }
    }
    
    #endregion
    
    #region GetAllSpaces
    /// <summary>
    /// Collects spaces depth-first: the level's own Spaces are added to aAllSpaces, then each child
    /// is recursed into, so a parent's spaces come before its children's. Levels with empty Spaces
    /// or Children add nothing.
    /// </summary>
    private void GetAllSpaces(RoomLevel oRoomLevel, Vulcan.__Array aAllSpaces) {
        if (!Empty(((Vulcan.__Usual)(oRoomLevel.Spaces)))) {
            Library.Functions.ArrayAdd(aAllSpaces, oRoomLevel.Spaces);
        }
        {
            Vulcan.__Array aChildren = oRoomLevel.Children;
            if (!Empty(((Vulcan.__Usual)(aChildren)))) {
                Int32 nLen = ((Int32)(ALen(aChildren)));
                for (Int32 nIndex = 1; (nIndex <= nLen); nIndex = (nIndex + 1)) {
                    this.GetAllSpaces(((RoomLevel)(Vulcan.__Usual.ToObject(aChildren.__GetElement((nIndex - 1))))), aAllSpaces);
                }
            }
        }
    }
    #endregion
    
    public virtual Decimal ProgrammedGrossNetFactor {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.ProgrammedGrossNetFactor;
        }
        set {
            if ((this.oCurrentAreaData == null)) {
                return;
            }
            this.oCurrentAreaData.ChangeProgrammedGrossNetFactor(value);
        }
    }
    
    /// <summary>
    /// Entry point from the main window. It stores the level, casting it to AbstractRoomLevel, then
    /// rebuilds. It returns true even when RefreshListView exits early.
    /// </summary>
    public virtual Boolean Load(LevelItem oItem) {
        this.oLoadedRoomLevel = ((AbstractRoomLevel)(oItem));
        this.RefreshListView(null);
        return true;
    }
    
    public virtual Decimal FunctionPlannerGrossNetFactor {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.FunctionPlannerGrossNetFactor;
        }
        set {
            if ((this.oCurrentAreaData == null)) {
                return;
            }
            this.oCurrentAreaData.ChangeFunctionPlannerGrossNetFactor(value);
        }
    }
    
    public virtual Decimal ProgrammedGrossArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.ProgrammedGrossArea;
        }
    }
    
    public virtual ObservableCollection<String> FunctionStructureNames {
        get {
            return this.oFunctionStructureNames;
        }
    }
    
    #region Functions_RoomLevel
    /// <summary>
    /// Reports unsaved edits on the current room level. It checks the row's HasChanged, then each
    /// stored area value of the RoomLevel against the area data, then the RoomLevel's HasChanged.
    /// oCurrentAreaData is non-null whenever oCurrentRoomLevelVM is, because both are set together.
    /// The arguments are ignored.
    /// </summary>
    private Boolean HasSelectedRoomLevelChanged(params Vulcan.__Usual[] aArgs) {
        if ((this.oCurrentRoomLevelVM == null)) {
            return false;
        }
        if (this.oCurrentRoomLevelVM.HasChanged) {
            return true;
        }
        {
            RoomLevel oRoom = this.oCurrentRoomLevelVM.RoomLevel;
            // The level's stored designed gross area is compared with the area data's
            // DesignedGrossAreaNotComputed value, not with the DesignedGrossArea property.
            if ((oRoom.DesignedGrossArea != this.oCurrentAreaData.DesignedGrossAreaNotComputed)) {
                return true;
            }
            if ((oRoom.FunctionPlannerGrossArea != this.oCurrentAreaData.FunctionPlannerGrossArea)) {
                return true;
            }
            if ((oRoom.FunctionPlannerNetArea != this.oCurrentAreaData.FunctionPlannerNetArea)) {
                return true;
            }
            if ((oRoom.ProgrammedGrossNetFactor != this.oCurrentAreaData.ProgrammedGrossNetFactor)) {
                return true;
            }
            if (oRoom.HasChanged) {
                return true;
            }
        }
        return false;
    }
    #endregion
    
    /// <summary>
    /// The designed gross area is editable only on levels without child levels. lHasLevelChildren
    /// is updated by UpdatePropertiesPanel whenever a room-level row is shown.
    /// </summary>
    public virtual Boolean IsDesignedGrossAreaEnabled {
        get {
            return (this.IsNotReadOnly 
                        && (this.lHasLevelChildren == false));
        }
    }
    
    public virtual ArrayList LevelItemVMs {
        get {
            return this.oVisibleLevelItemVMs;
        }
    }
    
    /// <summary>
    /// Reads as true when no area data is current, so IsFunctionPlannerGrossAreaEnabled then
    /// depends only on IsNotReadOnly.
    /// </summary>
    public virtual Boolean LockFunctionPlannerGrossNetFactor {
        get {
            if ((this.oCurrentAreaData == null)) {
                return true;
            }
            return this.oCurrentAreaData.LockFunctionPlannerGrossNetFactor;
        }
        set {
            this.oCurrentAreaData.LockFunctionPlannerGrossNetFactor = value;
        }
    }

    #region Functions_PropertiesPanel
    /// <summary>
    /// Updates the child flags for a room-level row, then raises change notifications for every
    /// panel property, since the current fields may have changed underneath them. For null or the
    /// non-matching row the flags keep their earlier values. Any other non-null argument is cast to
    /// RoomLevelViewModel.
    /// </summary>
    private void UpdatePropertiesPanel(LevelItemAreaViewModel oLevelVM) {
        if (((oLevelVM != null) 
                    && !(oLevelVM is NonMatchingSpacesViewModel))) {
            RoomLevel oRoomLevel = ((RoomLevelViewModel)(oLevelVM)).RoomLevel;
            LevelItem[] aChildren = oRoomLevel.ChildrenArray;
            // Child levels come from ChildrenArray. Rooms, counted by NoMembers, affect only
            // lHasAnyChildren.
            this.lHasLevelChildren = ((aChildren != null) 
                        && aChildren.Length > 0);
            this.lHasAnyChildren = (this.lHasLevelChildren 
                        || (oRoomLevel.NoMembers > 0));
        }
        this.OnPropertyChanged("DesignedGrossArea");
        this.OnPropertyChanged("DesignedGrossNetFactor");
        this.OnPropertyChanged("DesignedNetArea");
        this.OnPropertyChanged("FunctionPlannerGrossArea");
        this.OnPropertyChanged("FunctionPlannerGrossNetFactor");
        this.OnPropertyChanged("FunctionPlannerNetArea");
        this.OnPropertyChanged("ProgrammedGrossArea");
        this.OnPropertyChanged("ProgrammedGrossNetFactor");
        this.OnPropertyChanged("ProgrammedNetArea");
        this.OnPropertyChanged("IsDesignedGrossAreaEnabled");
        this.OnPropertyChanged("IsFunctionPlannerGrossAreaEnabled");
        this.OnPropertyChanged("IsFunctionPlannerGrossNetFactorEnabled");
        this.OnPropertyChanged("LockFunctionPlannerGrossArea");
        this.OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
        this.OnPropertyChanged("Color");
        this.OnPropertyChanged("CommonPanelVisibility");
        this.OnPropertyChanged("PropertiesPanelVisibility");
    }
    #endregion
    
    public virtual Boolean IsFunctionPlannerGrossNetFactorEnabled {
        get {
            return (this.IsNotReadOnly 
                        && this.LockFunctionPlannerGrossArea);
        }
    }
    
    /// <summary>
    /// Rights values of 1 or less allow editing. All three Is*Enabled properties require it.
    /// </summary>
    public virtual Boolean IsNotReadOnly {
        get {
            return (this.oProject.User.RoomRights <= 1);
        }
    }
    
    public virtual Boolean LockFunctionPlannerGrossArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return true;
            }
            return this.oCurrentAreaData.LockFunctionPlannerGrossArea;
        }
        set {
            this.oCurrentAreaData.LockFunctionPlannerGrossArea = value;
        }
    }
    
    /// <summary>
    /// Runs the selection change in a fixed order. Pending edits are settled while the current
    /// fields still point at the old row. Handlers are then detached from the old row, the new
    /// selection is read and handlers are attached to it. Finally the viewer and property window
    /// are updated for the new selection.
    /// </summary>
    public virtual void HandleSelectedLevelItemsChanged() {
        // All viewer colours are reset first, so only the newly selected rows end up highlighted.
        if (this.lShowIfcViewer) {
            this.oRoomViewWindow.IfcViewerWindow.ResetAllObjectColors();
        }
        // Yes saves the old row. No reloads both the row and its area data, so discarded edits do
        // not stay in memory.
        if (this.HasSelectedRoomLevelChanged()) {
            MessageBoxResult Result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_SAVE_ROOM_LEVEL"), "", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if ((Result == MessageBoxResult.Yes)) {
                this.SaveRoomLevel(null);
            }
            else {
                this.oCurrentRoomLevelVM.Reload();
                this.oCurrentAreaData.Reload();
            }
        }
        // Handlers are detached before the current fields are replaced; otherwise the previous row
        // and its area data would keep forwarding changes to the panel.
        if ((this.oCurrentAreaData != null)) {
            this.oCurrentAreaData.PropertyChanged -= this.oAreaDataChangedEventHandler;
        }
        if ((this.oCurrentLevelItemVM != null)) {
            this.oCurrentLevelItemVM.PropertyChanged -= this.oLevelItemVMChangedEventHandler;
        }
        Boolean shouldShowIfcPropertyWindow = false;
        this.LoadSelectedLevelItemVMs();
        // With zero rows or several rows selected the panel is cleared; only a single selected row
        // fills it.
        if ((this.oSelectedLevelItemVMs.Count != 1)) {
            this.oCurrentLevelItemVM = null;
            this.oCurrentRoomLevelVM = null;
            this.oCurrentAreaData = null;
            this.UpdatePropertiesPanel(null);
        }
        else {
            this.oCurrentLevelItemVM = ((LevelItemAreaViewModel)(this.oSelectedLevelItemVMs[0]));
            // For a room-level row, the area data is looked up by level ID and the panel is
            // refreshed before both handlers are attached.
            if ((this.oCurrentLevelItemVM is RoomLevelViewModel)) {
                this.oCurrentRoomLevelVM = ((RoomLevelViewModel)(this.oCurrentLevelItemVM));
                this.oCurrentAreaData = this.oAreaManager.GetAreaData(this.oCurrentRoomLevelVM.RoomLevel.ID);
                this.UpdatePropertiesPanel(this.oCurrentRoomLevelVM);
                this.oCurrentAreaData.PropertyChanged += this.oAreaDataChangedEventHandler;
                this.oCurrentLevelItemVM.PropertyChanged += this.oLevelItemVMChangedEventHandler;
            }
            else {
                // The non-matching row has no area data, so only its colour handler is attached.
                if ((this.oCurrentLevelItemVM is NonMatchingSpacesViewModel)) {
                    this.oCurrentRoomLevelVM = null;
                    this.oCurrentAreaData = null;
                    this.UpdatePropertiesPanel(this.oCurrentLevelItemVM);
                    this.oCurrentLevelItemVM.PropertyChanged += this.oLevelItemVMChangedEventHandler;
                }
                else {
                    this.oCurrentRoomLevelVM = null;
                    this.oCurrentAreaData = null;
                    this.UpdatePropertiesPanel(null);
                }
            }
            // The property window is filled only when exactly one row is selected, because this
            // branch is the single-row case.
            if (this.lShowIfcPropertyWindow) {
                shouldShowIfcPropertyWindow = true;
            }
        }
        this.OnPropertyChanged("Color");
        // IFC work is skipped unless IFC columns are shown and either the viewer or a
        // property-window fill is needed.
        if ((!this.lShowIfcColumns 
                    || (!this.lShowIfcViewer 
                    && (shouldShowIfcPropertyWindow == false)))) {
            return;
        }
        UInt32 nSelectedLevelItemVMsLen = ((UInt32)(this.oSelectedLevelItemVMs.Count));
        // Each selected row is painted in turn. With several rows selected,
        // shouldShowIfcPropertyWindow is false, so only the viewer is used.
        for (UInt32 nLevelItemVMIndex = 1; (nLevelItemVMIndex <= nSelectedLevelItemVMsLen); nLevelItemVMIndex = (nLevelItemVMIndex + 1)) {
            LevelItemAreaViewModel oTempLevelItemVM = ((LevelItemAreaViewModel)(this.oSelectedLevelItemVMs[(Int32)(nLevelItemVMIndex - 1)]));
            // For the top row, HighlightSelectedRoomLevel paints the top item's direct child
            // levels, each in its own colour.
            if ((oTempLevelItemVM is RoomLevelTopItemViewModel)) {
                if (this.lShowIfcViewer) {
                    this.HighlightSelectedRoomLevel(oTempLevelItemVM);
                }
            }
            else {
                // The non-matching row paints every unassigned IFC space in the row's colour and
                // can list them in the property window.
                if ((oTempLevelItemVM is NonMatchingSpacesViewModel)) {
                    if (this.lShowIfcViewer) {
                        this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(this.aIfcSpacesNotMatchingRooms, oTempLevelItemVM.GetSystemDrawingColor(), false);
                    }
                    if (shouldShowIfcPropertyWindow) {
                        this.oRoomViewWindow.IfcPropertiesWindow.FillByIfcObjects(this.aIfcSpacesNotMatchingRooms);
                    }
                }
                else {
                    // For a room-level row, the viewer shows its spaces as
                    // HighlightSelectedRoomLevel decides, and the property window lists the
                    // level's own Spaces.
                    if ((oTempLevelItemVM is RoomLevelViewModel)) {
                        RoomLevel oRoom = ((RoomLevelViewModel)(oTempLevelItemVM)).RoomLevel;
                        this.HighlightSelectedRoomLevel(oTempLevelItemVM);
                        if (shouldShowIfcPropertyWindow) {
                            this.oRoomViewWindow.IfcPropertiesWindow.FillByIfcObjects(oRoom.Spaces);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Re-raises each area-data change under the same property name on this view model, which the
    /// panel binds to. A lock change also raises both Is*Enabled properties, because each depends
    /// on the opposite lock. Other property names are ignored.
    /// </summary>
    private void AreaDataPropertyChanged(Object oSender, PropertyChangedEventArgs e) {
        if ((e.PropertyName == "DesignedGrossArea")) {
            this.OnPropertyChanged("DesignedGrossArea");
        }
        else {
            if ((e.PropertyName == "DesignedGrossNetFactor")) {
                this.OnPropertyChanged("DesignedGrossNetFactor");
            }
            else {
                if ((e.PropertyName == "DesignedNetArea")) {
                    this.OnPropertyChanged("DesignedNetArea");
                }
                else {
                    if ((e.PropertyName == "FunctionPlannerGrossArea")) {
                        this.OnPropertyChanged("FunctionPlannerGrossArea");
                    }
                    else {
                        if ((e.PropertyName == "FunctionPlannerGrossNetFactor")) {
                            this.OnPropertyChanged("FunctionPlannerGrossNetFactor");
                        }
                        else {
                            if ((e.PropertyName == "FunctionPlannerNetArea")) {
                                this.OnPropertyChanged("FunctionPlannerNetArea");
                            }
                            else {
                                if ((e.PropertyName == "LockFunctionPlannerGrossArea")) {
                                    this.OnPropertyChanged("LockFunctionPlannerGrossArea");
                                    this.OnPropertyChanged("IsFunctionPlannerGrossAreaEnabled");
                                    this.OnPropertyChanged("IsFunctionPlannerGrossNetFactorEnabled");
                                }
                                else {
                                    if ((e.PropertyName == "LockFunctionPlannerGrossNetFactor")) {
                                        this.OnPropertyChanged("LockFunctionPlannerGrossNetFactor");
                                        this.OnPropertyChanged("IsFunctionPlannerGrossAreaEnabled");
                                        this.OnPropertyChanged("IsFunctionPlannerGrossNetFactorEnabled");
                                    }
                                    else {
                                        if ((e.PropertyName == "ProgrammedGrossArea")) {
                                            this.OnPropertyChanged("ProgrammedGrossArea");
                                        }
                                        else {
                                            if ((e.PropertyName == "ProgrammedGrossNetFactor")) {
                                                this.OnPropertyChanged("ProgrammedGrossNetFactor");
                                            }
                                            else {
                                                if ((e.PropertyName == "ProgrammedNetArea")) {
                                                    this.OnPropertyChanged("ProgrammedNetArea");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    
    public virtual Decimal ProgrammedNetArea {
        get {
            if ((this.oCurrentAreaData == null)) {
                return 0;
            }
            return this.oCurrentAreaData.ProgrammedNetArea;
        }
    }
    
    #region Functions_SaveRoomLevel
    /// <summary>
    /// Saves the row first, then its area data. It does nothing when no room-level row is current.
    /// SaveCommand and the Yes answer in HandleSelectedLevelItemsChanged both call it.
    /// </summary>
    private void SaveRoomLevel(Object oParam) {
        if ((this.oCurrentRoomLevelVM == null)) {
            return;
        }
        this.oCurrentRoomLevelVM.Save();
        this.oCurrentAreaData.Save();
    }
    #endregion
    
    /// <summary>
    /// Visible for a single room-level row or the non-matching row, and collapsed for the top row
    /// or when no single row is current.
    /// </summary>
    public virtual Visibility PropertiesPanelVisibility {
        get {
            if (((this.oCurrentLevelItemVM != null) 
                        && !(this.oCurrentLevelItemVM is RoomLevelTopItemViewModel))) {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
    }

    #region Functions_GridListViewer
    /// <summary>
    /// Builds a new column set in display order. Positions are numbered from 1, and each column's
    /// default and current positions start out equal.
    /// </summary>
    private GridListViewColumnDefinitionCollection CreateLevelItemColumnsCollection(Boolean lShowIfcColumns) {
        GridListViewColumnDefinitionCollection oColumnDefinitions = new GridListViewColumnDefinitionCollection();
        Int32 nPosition = 1;
        // Initializers run in the order written, so DefaultPosition reads nPosition before
        // CurrentPosition = nPosition++ increments it. For example, the first column gets 1 for
        // both positions and nPosition becomes 2.
        oColumnDefinitions.Add(new GridListColumnDefinition("Label", Language.GetLang("LANG_FUNCTION")) { DefaultWidth = 120, DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_NAME") });
        oColumnDefinitions.Add(new GridListColumnDefinition("RoomCount", Language.GetLang("LANG_NO_ROOMS"), ListViewColumnDataFormat.DecimalForceInteger, 70, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_ROOM_COUNT") });
        oColumnDefinitions.Add(new GridListColumnDefinition("ProgrammedNetArea", Language.GetLang("LANG_PROGRAMMED_NET"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_PROGRAMMED_NET") });
        oColumnDefinitions.Add(new GridListColumnDefinition("DesignedNetArea", Language.GetLang("LANG_DESIGNED_NET"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DESIGNED_NET") });
        oColumnDefinitions.Add(new GridListColumnDefinition("DiffDesignedNetProgrammedNetArea", Language.GetLang("LANG_DIFF_DESIGNED_NET_PROGRAMMED_NET"), ListViewColumnDataFormat.Decimal, 120, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DIFF_DESIGNED_NET_PROGRAMMED_NET") });
        oColumnDefinitions.Add(new GridListColumnDefinition("ProgrammedGrossArea", Language.GetLang("LANG_PROGRAMMED_GROSS"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_PROGRAMMED_GROSS") });
        oColumnDefinitions.Add(new GridListColumnDefinition("ProgrammedGrossNetFactor", Language.GetLang("LANG_PROGRAMMED_GROSS_NET_FACTOR"), ListViewColumnDataFormat.Decimal, 100, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_PROGRAMMED_GROSS_NET_FACTOR") });
        oColumnDefinitions.Add(new GridListColumnDefinition("DesignedGrossArea", Language.GetLang("LANG_DESIGNED_GROSS"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DESIGNED_GROSS") });
        oColumnDefinitions.Add(new GridListColumnDefinition("DesignedGrossNetFactor", Language.GetLang("LANG_DESIGNED_GROSS_NET_FACTOR"), ListViewColumnDataFormat.Decimal, 100, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DESIGNED_GROSS_NET_FACTOR") });
        oColumnDefinitions.Add(new GridListColumnDefinition("DiffDesignedGrossProgrammedGrossArea", Language.GetLang("LANG_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS"), ListViewColumnDataFormat.Decimal, 120, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS") });
        oColumnDefinitions.Add(new GridListColumnDefinition("FunctionPlannerGrossArea", Language.GetLang("LANG_FUNCTION_PLANNER_GROSS"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = String.Empty });
        oColumnDefinitions.Add(new GridListColumnDefinition("FunctionPlannerNetArea", Language.GetLang("LANG_FUNCTION_PLANNER_NET"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = String.Empty });
        oColumnDefinitions.Add(new GridListColumnDefinition("FunctionPlannerGrossNetFactor", Language.GetLang("LANG_FUNCTION_PLANNER_GROSS_NET_FACTOR"), ListViewColumnDataFormat.Decimal, 100, ListViewColumnIncludeOption.ShowHideOnItemType) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = String.Empty });
        oColumnDefinitions.Add(new GridListColumnDefinition("Color", Language.GetLang("LANG_COLOR"), ListViewColumnDataFormat.Color, 60, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_COLOR") });
        // Without IFC the set ends at Color, the fourteenth column. With IFC three more columns
        // take positions 15 to 17.
        if ((lShowIfcColumns == false)) {
            return oColumnDefinitions;
        }
        oColumnDefinitions.Add(new GridListColumnDefinition("IfcSpaceCount", Language.GetLang("LANG_NO_IFCSPACE"), ListViewColumnDataFormat.DecimalForceInteger, 80, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_IFC_SPACE_COUNT") });
        oColumnDefinitions.Add(new GridListColumnDefinition("BimArea", Language.GetLang("LANG_BIM_AREA"), ListViewColumnDataFormat.Decimal, 80, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_BIM_AREA") });
        oColumnDefinitions.Add(new GridListColumnDefinition("DiffBimProgrammedNetArea", Language.GetLang("LANG_DIFF_BIM_PROGRAMMED_NET"), ListViewColumnDataFormat.Decimal, 120, ListViewColumnIncludeOption.ShowHide) { DefaultPosition = nPosition, CurrentPosition = nPosition++, HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ROOM_LEVEL_DIFF_BIM_PROGRAMMED_NET") });
        return oColumnDefinitions;
    }
    #endregion
    
    public virtual DelegateCommand SaveCommand {
        get {
            return this.oSaveCommand;
        }
    }
    
    /// <summary>
    /// Repaints a row in the viewer after its colour changes, but only if the viewer is shown and
    /// the row is part of the current selection.
    /// </summary>
    public virtual void HandleLevelItemColorChanged(LevelItemAreaViewModel oLevelItemVM) {
        if ((this.oSelectedLevelItemVMs.Count == 0)) {
            return;
        }
        if ((this.lShowIfcViewer 
                    && this.oSelectedLevelItemVMs.Contains(oLevelItemVM))) {
            if ((oLevelItemVM is NonMatchingSpacesViewModel)) {
                this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(this.aIfcSpacesNotMatchingRooms, oLevelItemVM.GetSystemDrawingColor(), false);
            }
            else {
                this.HighlightSelectedRoomLevel(oLevelItemVM);
            }
        }
    }
    
    /// <summary>
    /// Changing the name sets the depth filter, re-filters the rows, and re-reads the selection,
    /// since rows that become hidden drop out of it. Setting the same name again does nothing.
    /// </summary>
    public virtual String SelectedFunctionStructureName {
        get {
            return this.cSelectedFunctionStructureName;
        }
        set {
            if ((this.cSelectedFunctionStructureName == value)) {
                return;
            }
            this.cSelectedFunctionStructureName = value;
            this.OnPropertyChanged("SelectedFunctionStructureName");
            // The depth is the 1-based index of the name. For example, with names A, B and C,
            // choosing B gives depth 2. A name not in the collection gives depth 0.
            this.nSelectedFunctionStructureDepth = (this.oFunctionStructureNames.IndexOf(this.cSelectedFunctionStructureName) + 1);
            this.UpdateVisibleLevelItemVMs();
            this.HandleSelectedLevelItemsChanged();
        }
    }
    
    public virtual RoomLevelViewModel SelectedRoomLevelVM {
        get {
            return this.oCurrentRoomLevelVM;
        }
    }
    
    #region Functions_ListView
    /// <summary>
    /// The selection is read from the IsSelected flag of the visible rows only, so a selected row
    /// that has become hidden is ignored.
    /// </summary>
    private void LoadSelectedLevelItemVMs() {
        this.oSelectedLevelItemVMs.Clear();
        UInt32 nLen = ((UInt32)(this.oVisibleLevelItemVMs.Count));
        for (UInt32 nIndex = 1; (nIndex <= nLen); nIndex = (nIndex + 1)) {
            LevelItemAreaViewModel oItem = ((LevelItemAreaViewModel)(this.oVisibleLevelItemVMs[(Int32)(nIndex - 1)]));
            if (oItem.IsSelected) {
                this.oSelectedLevelItemVMs.Add(oItem);
            }
        }
    }
    #endregion
    
    #region Functions_Views_Visibility
    /// <summary>
    /// The layout of the old column set is saved with the old mode's saver before the flag changes;
    /// saving afterwards would store it under the other registry name. The new set is then created,
    /// restored from its own saver and announced to the view. Setting the same value again does
    /// nothing.
    /// </summary>
    public virtual Boolean ShowIfcColumns {
        set {
            if ((this.lShowIfcColumns == value)) {
                return;
            }
            if (this.lShowIfcColumns) {
                this.oSaverWithIfc.Save(this.oColumnDefinitions);
            }
            else {
                this.oSaver.Save(this.oColumnDefinitions);
            }
            this.lShowIfcColumns = value;
            this.oColumnDefinitions = this.CreateLevelItemColumnsCollection(this.lShowIfcColumns);
            if (this.lShowIfcColumns) {
                this.oSaverWithIfc.Load(this.oColumnDefinitions);
            }
            else {
                this.oSaver.Load(this.oColumnDefinitions);
            }
            this.OnPropertyChanged("ColumnDefinitions");
            this.OnPropertyChanged("GridListViewSaver");
        }
    }
    
    /// <summary>
    /// Called when a room-level row reports a change, so the panel's child flags and bound values
    /// are refreshed.
    /// </summary>
    public virtual void HandleRoomLevelChanged(RoomLevelViewModel oRoomLevelVM) {
        this.UpdatePropertiesPanel(oRoomLevelVM);
    }
    
    /// <summary>
    /// Hiding IFC data also turns off viewer and property-window output. Showing it does not turn
    /// them back on; NotifyShowIfcPropertiesChanged re-reads those switches.
    /// </summary>
    public virtual void ShowIfcData(Boolean lShow) {
        this.ShowIfcColumns = lShow;
        if ((lShow == false)) {
            this.lShowIfcPropertyWindow = false;
            this.lShowIfcViewer = false;
        }
    }
    #endregion
    
    /// <summary>
    /// Walks up parent levels until the depth is within the selected depth, then takes that visible
    /// row's colour. For example, with depth 2 selected, a level at depth 4 uses the colour of its
    /// ancestor at depth 2.
    /// </summary>
    private System.Drawing.Color GetColorToUse(RoomLevel oRoomLevel) {
        if ((oRoomLevel.Depth > this.nSelectedFunctionStructureDepth)) {
            return this.GetColorToUse(((RoomLevel)(oRoomLevel.Parent)));
        }
        return ((LevelItemAreaViewModel)(this.GetRoomLevelViewModel(oRoomLevel.ID))).GetSystemDrawingColor();
    }
    
    /// <summary>
    /// Searches the visible rows in order by level ID and returns the first match, or null if there
    /// is none.
    /// </summary>
    private RoomLevelViewModel GetRoomLevelViewModel(Int32 nID) {
        UInt32 nLevelItemVMsLen = ((UInt32)(this.oVisibleLevelItemVMs.Count));
        for (UInt32 nLevelItemVMIdx = 1; (nLevelItemVMIdx <= nLevelItemVMsLen); nLevelItemVMIdx = (nLevelItemVMIdx + 1)) {
            LevelItemAreaViewModel oLevelItemVM = ((LevelItemAreaViewModel)(this.oVisibleLevelItemVMs[(Int32)(nLevelItemVMIdx - 1)]));
            if ((oLevelItemVM.Level.ID == nID)) {
                return ((RoomLevelViewModel)(oLevelItemVM));
            }
        }
        return null;
    }
    
    /// <summary>
    /// Paints a row's IFC spaces in the viewer. A leaf level paints its own spaces in its colour. A
    /// level at or below the selected depth paints its whole subtree in GetColorToUse's colour. A
    /// shallower level, or the top item, first paints each visible direct child's spaces in that
    /// child's colour, then paints its own remaining spaces.
    /// </summary>
    private void HighlightSelectedRoomLevel(LevelItemAreaViewModel oLevelItemVM) {
        if ((this.lShowIfcViewer == false)) {
            return;
        }
        AbstractRoomLevel oRoomLevel = ((AbstractRoomLevel)(oLevelItemVM.Level));
        if (oRoomLevel is RoomLevel) {
            RoomLevel oTempRoomLevel = ((RoomLevel)(oRoomLevel));
            // A level without child levels only needs its own spaces painted.
            if (Empty(((Vulcan.__Usual)(oTempRoomLevel.Children)))) {
                this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(oTempRoomLevel.Spaces, oLevelItemVM.GetSystemDrawingColor(), false);
                return;
            }
            // At or below the selected depth its descendants are not shown as rows, so all spaces
            // below the level are gathered and painted in one colour.
            if (!(oTempRoomLevel.Depth < this.nSelectedFunctionStructureDepth)) {
                Vulcan.__Array aSpaces = new Vulcan.__Array(new Vulcan.__Usual[0]);
                this.GetAllSpaces(oTempRoomLevel, aSpaces);
                System.Drawing.Color oColorToUse = this.GetColorToUse(oTempRoomLevel);
                this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(aSpaces, oColorToUse, false);
                return;
            }
            this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(oTempRoomLevel.Spaces, oLevelItemVM.GetSystemDrawingColor(), false);
        }
        // Records, by space ID, the spaces already painted with a child's colour, so the level's
        // own colour is not painted over them afterwards.
        Dictionary<Int32, IfcSpace> oAddedIfcSpaces = new Dictionary<Int32, IfcSpace>();
        UInt32 nVMLen = ((UInt32)(this.oVisibleLevelItemVMs.Count));
        for (UInt32 nVMIdx = 1; (nVMIdx <= nVMLen); nVMIdx = (nVMIdx + 1)) {
            if ((this.oVisibleLevelItemVMs[(Int32)(nVMIdx - 1)] is NonMatchingSpacesViewModel)) {
                continue;
            }
            if ((this.oVisibleLevelItemVMs[(Int32)(nVMIdx - 1)] is RoomLevelTopItemViewModel)) {
                continue;
            }
            {
                RoomLevelViewModel oTempLevelItemVM = ((RoomLevelViewModel)(this.oVisibleLevelItemVMs[(Int32)(nVMIdx - 1)]));
                RoomLevel oTempLevel = ((RoomLevel)(oTempLevelItemVM.Level));
                // Only direct children of this level are painted here; deeper levels are covered
                // through their own visible parent.
                if ((oTempLevel.ParentID != oRoomLevel.ID)) {
                    continue;
                }
                {
                    Vulcan.__Array aSpaces = oTempLevel.Spaces;
                    System.Drawing.Color oColor = oTempLevelItemVM.GetSystemDrawingColor();
                    this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(aSpaces, oColor, false);
                    {
                        UInt32 nSpacesLen = ALen(aSpaces);
                        for (UInt32 nSpaceIdx = 1; (nSpaceIdx <= nSpacesLen); nSpaceIdx = (nSpaceIdx + 1)) {
                            IfcSpace oIfcSpace = ((IfcSpace)(Vulcan.__Usual.ToObject(aSpaces.__GetElement((Int32)(nSpaceIdx - 1)))));
                            if (oAddedIfcSpaces.ContainsKey(oIfcSpace.ID)) {
                                continue;
                            }
                            oAddedIfcSpaces.Add(oIfcSpace.ID, oIfcSpace);
                        }
                        continue;
                    }
                }
            }
        }
        {
            Vulcan.__Array aSpacesToHighlight = new Vulcan.__Array(new Vulcan.__Usual[0]);
            // For the top item nothing more is painted; for a room level, its own spaces not
            // already painted by a child get the level's colour.
            if ((oRoomLevel is RoomLevel)) {
                RoomLevel oTempRoomLevel = ((RoomLevel)(oRoomLevel));
                if ((Empty(((Vulcan.__Usual)(oTempRoomLevel.Spaces))) == false)) {
                    UInt32 nSpacesLen = ALen(oTempRoomLevel.Spaces);
                    for (UInt32 nSpaceIdx = 1; (nSpaceIdx <= nSpacesLen); nSpaceIdx = (nSpaceIdx + 1)) {
                        IfcSpace oIfcSpace = ((IfcSpace)(Vulcan.__Usual.ToObject(oTempRoomLevel.Spaces.__GetElement((Int32)(nSpaceIdx - 1)))));
                        if (oAddedIfcSpaces.ContainsKey(oIfcSpace.ID)) {
                            continue;
                        }
                        AAdd(aSpacesToHighlight, oIfcSpace);
                    }
                    System.Drawing.Color oColor = oLevelItemVM.GetSystemDrawingColor();
                    this.oRoomViewWindow.IfcViewerWindow.HighlightObjects(aSpacesToHighlight, oColor, false);
                }
            }
            return;
        }
    }
    
    /// <summary>
    /// Assigns IFC spaces from the model to room levels, sets each level's Spaces and adds to its
    /// BimArea, then collects the spaces no level took. Levels down to a preference depth match by
    /// room-function-number prefix, and deeper levels match by numbers queried from the database. A
    /// space may be assigned to several levels.
    /// </summary>
    private void LoadBimAreas() {
        IfcRoomReader oIfcReader = new IfcRoomReader(new Vulcan.__Usual(this.oProject));
        Vulcan.__Array aIfcSpaces = oIfcReader._GetAllSpacesInModel();
        String cCheckVectorZ = "";
        String cRoomFuncNoStart = "";
        // The preference value is converted with Val and defaults to 2. For example, with 2,
        // levels at depth 1 and 2 use prefix matching and deeper levels use the query.
        UInt32 nRoomLevelDepth = ((UInt32)(Val(this.oProject.AppData.GetPreferenceValue2("func_no_room_level_depth", "2"))));
        ArrayList aAllModelLevelItemVMs = this.oAllLevelItemVMs;
        UInt32 nAllLevelItemVMsLen = ((UInt32)((aAllModelLevelItemVMs.Count - 1)));
        UInt32 nIFCSpacesLen = ALen(aIfcSpaces);
        // One flag per model space, index-aligned with aIfcSpaces, set when any level takes the
        // space.
        Boolean[] aMatchedIfcSpaces = new Boolean[nIFCSpacesLen];
        this.aIfcSpacesNotMatchingRooms = new Vulcan.__Array(new Vulcan.__Usual[0]);
        for (UInt32 nLevelItemVMIdx = 0; (nLevelItemVMIdx <= nAllLevelItemVMsLen); nLevelItemVMIdx = (nLevelItemVMIdx + 1)) {
            if ((aAllModelLevelItemVMs[((Int32)(nLevelItemVMIdx))] is NonMatchingSpacesViewModel)) {
                continue;
            }
            if ((aAllModelLevelItemVMs[((Int32)(nLevelItemVMIdx))] is RoomLevelTopItemViewModel)) {
                continue;
            }
            {
                RoomLevelViewModel oTempRoomLevelVM = ((RoomLevelViewModel)(aAllModelLevelItemVMs[((Int32)(nLevelItemVMIdx))]));
                RoomLevel oTempRoomLevel = oTempRoomLevelVM.RoomLevel;
                // Each level's space list is started empty, so only spaces matched in this pass
                // are kept.
                oTempRoomLevel.Spaces = new Vulcan.__Array(new Vulcan.__Usual[0]);
                if ((oTempRoomLevel.Depth <= ((Int32)(nRoomLevelDepth)))) {
                    cRoomFuncNoStart = oIfcReader.GetRoomLevelQueryPrefix(oTempRoomLevel);
                    for (UInt32 nIFCSpaceIdx = 1; (nIFCSpaceIdx <= nIFCSpacesLen); nIFCSpaceIdx = (nIFCSpaceIdx + 1)) {
                        IfcSpace oIfcSpace = ((IfcSpace)(Vulcan.__Usual.ToObject(aIfcSpaces.__GetElement((Int32)(nIFCSpaceIdx - 1)))));
                        cCheckVectorZ = ((String)(oIfcSpace.GetProperty(new Vulcan.__Symbol("ROOMFUNCTIONNUMBER"))));
                        // Compares the prefix with the same number of leading characters of the
                        // space's number, ignoring case. For example, the prefix 1.2 matches a
                        // space numbered 1.2.5 but not one numbered 1.3.1.
                        if ((String.Compare(cRoomFuncNoStart, Left(cCheckVectorZ, ((UInt32)(cRoomFuncNoStart.Length))), true) == 0)) {
                            oTempRoomLevel.BimArea = (oTempRoomLevel.BimArea + Library.Functions.FromDBToFloat(oIfcSpace.GetProperty(new Vulcan.__Symbol("ACTUALSQM"))));
                            aMatchedIfcSpaces[((Int32)(nIFCSpaceIdx - 1))] = true;
                            AAdd(oTempRoomLevel.Spaces, oIfcSpace);
                        }
                    }
                    continue;
                }
                {
                    // Reads the room function numbers of the rooms below this level, passing the
                    // level ID as the query parameter.
                    SQLQuery oIfcSpacesBelowSelectedRoomLevel = new SQLQuery(this.oProject.Connection, "SELECT room_func_no FROM get_room_below_level(?) rid(rid int4), room r WHERE rid.rid = r.id", new Vulcan.__Array(new Vulcan.__Usual[] {
                                ((Vulcan.__Usual)(oTempRoomLevel.ID))}), ((Vulcan.__Usual)(false)));
                    // On a failed query the method returns before the final pass, so
                    // aIfcSpacesNotMatchingRooms stays the empty array created above.
                    if ((oIfcSpacesBelowSelectedRoomLevel.Success == false)) {
                        oIfcSpacesBelowSelectedRoomLevel.Close();
                        return;
                    }
                    if (oIfcSpacesBelowSelectedRoomLevel.EOF) {
                        continue;
                    }
                    Hashtable oRoomFuncNos = new Hashtable();
                    while ((oIfcSpacesBelowSelectedRoomLevel.EOF == false)) {
                        // The query may return the same room function number more than once; it
                        // is kept as a single key.
                        oRoomFuncNos[oIfcSpacesBelowSelectedRoomLevel.FieldGetStringByName("room_func_no")] = null;
                        oIfcSpacesBelowSelectedRoomLevel.Skip(1);
                    }
                    // Below the prefix depth, a space matches only if its room function number
                    // equals one of the queried numbers exactly.
                    for (UInt32 nIFCSpaceIdx = 1; (nIFCSpaceIdx <= nIFCSpacesLen); nIFCSpaceIdx = (nIFCSpaceIdx + 1)) {
                        IfcSpace oIfcSpace = ((IfcSpace)(Vulcan.__Usual.ToObject(aIfcSpaces.__GetElement((Int32)(nIFCSpaceIdx - 1)))));
                        cCheckVectorZ = ((String)(oIfcSpace.GetProperty(new Vulcan.__Symbol("ROOMFUNCTIONNUMBER"))));
                        if (oRoomFuncNos.ContainsKey(cCheckVectorZ)) {
                            oTempRoomLevel.BimArea = (oTempRoomLevel.BimArea + Library.Functions.FromDBToFloat(oIfcSpace.GetProperty(new Vulcan.__Symbol("ACTUALSQM"))));
                            aMatchedIfcSpaces[((Int32)(nIFCSpaceIdx - 1))] = true;
                            AAdd(oTempRoomLevel.Spaces, oIfcSpace);
                        }
                    }
                    continue;
                }
            }
        }
        // Spaces that no level claimed go into aIfcSpacesNotMatchingRooms, keeping their model
        // order.
        for (UInt32 nIFCSpaceIdx = 1; (nIFCSpaceIdx <= nIFCSpacesLen); nIFCSpaceIdx = (nIFCSpaceIdx + 1)) {
            if ((aMatchedIfcSpaces[((Int32)(nIFCSpaceIdx - 1))] == false)) {
                AAdd(this.aIfcSpacesNotMatchingRooms, aIfcSpaces.__GetElement((Int32)(nIFCSpaceIdx - 1)));
            }
        }
    }
    
    /// <summary>
    /// Builds a new visible list from all rows. The top row and the non-matching row are kept only
    /// when the top item is loaded and ShowRoomLevelTopItem is on. Room-level rows are kept up to
    /// the selected depth. The arguments are ignored.
    /// </summary>
    private void UpdateVisibleLevelItemVMs(params Vulcan.__Usual[] aParams) {
        Boolean lSelectedItemIsRoomLevelTopItem = false;
        if ((this.oLoadedRoomLevel is RoomLevelTopItem)) {
            lSelectedItemIsRoomLevelTopItem = true;
        }
        this.oVisibleLevelItemVMs = new ArrayList();
        UInt32 nLen = ((UInt32)((this.oAllLevelItemVMs.Count - 1)));
        for (UInt32 nIndex = 0; (nIndex <= nLen); nIndex = (nIndex + 1)) {
            LevelItemAreaViewModel oLevelItemVM = ((LevelItemAreaViewModel)(this.oAllLevelItemVMs[((Int32)(nIndex))]));
            if (((oLevelItemVM is NonMatchingSpacesViewModel) 
                        && (lSelectedItemIsRoomLevelTopItem && this.lShowRoomLevelTopItem))) {
                this.oVisibleLevelItemVMs.Add(oLevelItemVM);
            }
            else {
                if (((oLevelItemVM is RoomLevelTopItemViewModel) 
                            && (lSelectedItemIsRoomLevelTopItem && this.lShowRoomLevelTopItem))) {
                    this.oVisibleLevelItemVMs.Add(oLevelItemVM);
                }
                else {
                    if (oLevelItemVM is RoomLevelViewModel) {
                        // Rows deeper than the selected function structure are hidden; for
                        // example, at depth 2 a depth-3 level is left out.
                        if ((oLevelItemVM.Level.Depth > this.nSelectedFunctionStructureDepth)) {
                            continue;
                        }
                        this.oVisibleLevelItemVMs.Add(oLevelItemVM);
                    }
                }
            }
        }
        // The view is notified because LevelItemVMs now returns a different list instance.
        this.OnPropertyChanged("LevelItemVMs");
    }
    
    /// <summary>
    /// Matches a level by ID for AScan, which evaluates the block once per element until it yields
    /// true.
    /// </summary>
    private sealed class RoomLevelIDCodeblock : Vulcan.Codeblock {
        private UInt32 nID;
        
        internal RoomLevelIDCodeblock(UInt32 nID) : 
                base(1) {
            this.nID = nID;
        }
        
        /// <summary>
        /// Reads the element's ID through IVarGet and compares it with the stored ID, returning the
        /// comparison as a logical value.
        /// </summary>
        public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs) {
            Object oItem = Vulcan.__Usual.ToObject(Vulcan.Codeblock._BlockArg(aArgs, 0));
            return ((Vulcan.__Usual)((IVarGet(oItem, "ID") == ((Vulcan.__Usual)(this.nID)))));
        }
    }
}
