/*
 * Shows one zone type as a list: a summary row for the type, then one row per child zone with room
 * counts, programmed and designed areas, color and, optionally, IFC space counts and BIM areas.
 * Load stores the zone type and calls RefreshListView. RefreshListView rebuilds the row view
 * models, subscribes to each zone's PropertyChanged, fills totals from a database function and,
 * when the project has EDM data, adds BIM areas through LoadBimAreas. Selection changes and zone
 * color edits recolor the matching IFC spaces in the viewer window. Column definitions come in two
 * variants, with and without IFC columns, and each variant's layout is stored under its own
 * registry key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using Vulcan;

using VulcanRTFuncs;
using Torvoza.Wpf.Controls;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.MVVM;
using Torvoza.RoomClient;
using galteNix;

/// <summary>
/// Serves as the IMainAreaViewModel for the zone type detail window. Edit rights come from the
/// project user's RoomRights and AdmRights values.
/// </summary>
public class ZoneTypeDetailViewModel : ViewModelBase, IMainAreaViewModel
{
  private Project oProject;
  private ZoneTypeDetailWindow oDetailWindow;
  private RoomViewWindow oRoomViewWindow;
  private ZoneType oSelectedZoneType;
  /// <summary>
  /// oAllZoneVMs holds the ZoneTypeViewModel at index 0, followed by one ZoneViewModel per child
  /// zone in child order. oSelectedZoneVMs is rebuilt from the rows' IsSelected flags each time the
  /// selection is handled.
  /// </summary>
  private ArrayList oAllZoneVMs, oSelectedZoneVMs;
  /// <summary>
  /// Maps zone name to ZoneViewModel so SQL result rows can be matched to their rows. Hashtable.Add
  /// throws on a duplicate key, so two child zones with the same name would abort the refresh.
  /// </summary>
  private Hashtable oAllZoneVMTable;
  /// <summary>
  /// One handler instance is kept so the handler removed in CleanUpViewModels is the same one
  /// attached in RefreshListView.
  /// </summary>
  private PropertyChangedEventHandler oZoneChangedEventHandler;
  
  /// <summary>
  /// Copied from the RoomViewWindow at construction. ShowIfcData can clear the property window and
  /// viewer flags, but nothing in this class sets them back to true.
  /// </summary>
  private bool lShowIfcColumns, lShowIfcPropertyWindow, lShowIfcViewer;
  
  #region Commands
  private DelegateCommand oBuildLevelItemVMsCommand;
  public virtual DelegateCommand BuildLevelItemVMsCommand { get { return oBuildLevelItemVMsCommand; } }
  private DelegateCommand oEditRfpElementsCommand;
  private DelegateCommand oSaveCommand;
  #endregion
  
  private ZoneTypeViewModel oZoneTypeVM;
  private GridListViewColumnDefinitionCollection oColumnDefinitions;
  /// <summary>
  /// Separate savers, under "ZoneTypeDetailWindow" and "ZoneTypeDetailWindow_With_Ifc", keep the
  /// nine-column layout and the twelve-column IFC layout from overwriting each other.
  /// </summary>
  private GridListViewRegistrySaver oSaver, oSaverWithIfc;
  
  public ZoneTypeDetailViewModel(Project oProject, ZoneTypeDetailWindow oDetailWindow, RoomViewWindow oRoomViewWindow)
  {
    this.oProject = oProject;
    this.oDetailWindow = oDetailWindow;
    this.oRoomViewWindow = oRoomViewWindow;
    
	oSelectedZoneVMs = new ArrayList();
    oZoneChangedEventHandler = new PropertyChangedEventHandler(ZonePropertyChanged);
    lShowIfcColumns = this.oRoomViewWindow.ShowIfcDataView;
    lShowIfcPropertyWindow = this.oRoomViewWindow.ShowIfcPropertyWindow;
    lShowIfcViewer = this.oRoomViewWindow.ShowIfcViewer;
    
    oBuildLevelItemVMsCommand = new DelegateCommand(RefreshListViewFromCommand);
    // Edit and Save share CanEditZoneType, so both are disabled for users whose RoomRights is
    // above 1.
    oEditRfpElementsCommand = new DelegateCommand(EditRfpElements, CanEditZoneType);
    oSaveCommand = new DelegateCommand(SaveZoneType, CanEditZoneType);
    
    oSaver  = new GridListViewRegistrySaver("ZoneTypeDetailWindow",  oProject);
    oSaverWithIfc = new GridListViewRegistrySaver("ZoneTypeDetailWindow_With_Ifc", oProject);

    // CreateLevelItemColumnsCollection reads IsNotReadOnly, which uses oProject, so the project
    // must already be assigned at this point. The stored layout is then loaded from the saver that
    // matches the current IFC mode.
    oColumnDefinitions = CreateLevelItemColumnsCollection(lShowIfcColumns);
    if (lShowIfcColumns)  oSaverWithIfc.Load(oColumnDefinitions);
    else oSaver.Load(oColumnDefinitions);
    
  }
  
  private bool CanEditZoneType(Object oParam)
  {
    return IsNotReadOnly;
  }
  
  // IMainAreaViewModel
  public virtual string[] ClassificationTypes { get { return new string[] { "Space Category (BOMA)", "Space Category (Owner)", "Space Occupant Organization Billing ID", "Space Occupant Organization ID", "Space Occupant Sub-Organization ID", "Space Type (Owner)" }; } }
  
  // IMainAreaViewModel
  public virtual bool HasChanged
  {
    get
    {
      // With no zone type selected there is nothing to compare, and oAllZoneVMs is not consulted.
      if (VulcanRTFuncs.Functions.Empty(this.oSelectedZoneType))
      {
        return false;
      }
      else if (oSelectedZoneType.HasChanged)
      {
        return true;
      }
      else
      {
        // Only ZoneViewModel rows are checked, so the summary row at index 0 is skipped by the
        // type test. The first changed zone ends the scan with true.
        if (oAllZoneVMs.Count > 0)
        {
          for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
            if (oAllZoneVMs[i] is ZoneViewModel)
              if (((ZoneViewModel)oAllZoneVMs[i]).HasChanged)
                return true;
        }
        
        return false;
      }
    }
  }
  
  // IMainAreaViewModel
  public virtual GridListViewColumnDefinitionCollection ColumnDefinitions
  {
    get { return oColumnDefinitions; }
  }
  
  // IMainAreaViewModel
  public virtual Visibility EditButtonVisibility
  {
    get
    {
      // For example, AdmRights 2 gives Hidden, while 0 or 1 gives Visible. Hidden still reserves
      // the button's layout space in WPF.
      if (oProject.User.AdmRights > 1)
        return Visibility.Hidden;
      else
        return Visibility.Visible;
    }
  }
  
  // IMainAreaViewModel
  public virtual DelegateCommand EditRfpElementsCommand
  {
    get
    {
        return oEditRfpElementsCommand;
    }
  }
  
  private void RefreshListViewFromCommand(object oParam)
  {
    RefreshListView(this.oSelectedZoneType);
  }
  
  // IMainAreaViewModel
  public virtual GridListViewRegistrySaver GridListViewSaver
  {
    get
    {
      if (lShowIfcColumns)
        return oSaverWithIfc;
      else
        return oSaver;
    }
  }
  
  // IMainAreaViewModel
  public virtual bool IsNotReadOnly
  {
    // RoomRights 0 or 1 allows editing. Any value of 2 or more makes the list read-only.
    get { return oProject.User.RoomRights <= 1; }
  }
  
  // IMainAreaViewModel
  public virtual bool IsReadOnly
  {
    get { return (!IsNotReadOnly) ? true : false; }
  }

  // IMainAreaViewModel
  public virtual ArrayList LevelItemVMs
  {
    get
    {
        return oAllZoneVMs;
    }
  }
  
  /// <summary>
  /// The parameter shadows the field of the same name. The method builds nine base columns at
  /// positions 1 to 9 and appends positions 10 to 12 only in IFC mode. ClassificationReference and
  /// Color switch to editable formats (free text, color drop-down) only when the user may edit.
  /// </summary>
  private GridListViewColumnDefinitionCollection CreateLevelItemColumnsCollection(bool lShowIfcColumns)
  {
    GridListViewColumnDefinitionCollection oColumns = new GridListViewColumnDefinitionCollection();
    GridListColumnDefinition oColumnDef = new GridListColumnDefinition("Label", Language.GetLang("LANG_ZONE"));
    oColumnDef.DefaultWidth = 250;
    oColumnDef.DefaultPosition = 1;
    oColumnDef.CurrentPosition = 1;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_NAME");
    oColumns.Add(oColumnDef);

    oColumnDef = new GridListColumnDefinition("ClassificationReference", Language.GetLang("LANG_CLASSIFICATION_REFERENCE"));
    oColumnDef.DefaultWidth = 120;
    oColumnDef.DefaultPosition = 2;
    oColumnDef.CurrentPosition = 2;
    oColumnDef.HelpText = Language.GetLang("LANG_CLASSIFICATION_REFERENCE_TOOLTIP");
    oColumnDef.VisibilityPath = "ClassificationReferenceVisibility";
    if (IsNotReadOnly)
      oColumnDef.DataFormat = ListViewColumnDataFormat.TextCustomValuesAndFreeText;
    oColumns.Add(oColumnDef);

    // This constructor overload takes format, width and include option directly, while the first
    // two columns set their width afterwards.
    oColumnDef = new GridListColumnDefinition("RoomCount", Language.GetLang("LANG_NO_ROOMS"), ListViewColumnDataFormat.AlignRight, 70, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 3;
    oColumnDef.CurrentPosition = 3;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_ROOM_COUNT");
    oColumns.Add(oColumnDef);

    oColumnDef = new GridListColumnDefinition("StandardRoomCount", Language.GetLang("LANG_NO_STD_ROOMS"), ListViewColumnDataFormat.AlignRight, 70, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 4;
    oColumnDef.CurrentPosition = 4;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_STD_ROOM_COUNT");
    oColumns.Add(oColumnDef);
  
    oColumnDef = new GridListColumnDefinition("ProgrammedNetArea", Language.GetLang("LANG_SUM_PROGRAMMED"), ListViewColumnDataFormat.AlignRightWith2Desimals, 80, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 5;
    oColumnDef.CurrentPosition = 5;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_PROGRAMMED");
    oColumns.Add(oColumnDef);

    oColumnDef = new GridListColumnDefinition("ProgrammedGrossArea", Language.GetLang("LANG_PROGRAMMED_GROSS"), ListViewColumnDataFormat.AlignRightWith2Desimals, 80, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 6;
    oColumnDef.CurrentPosition = 6;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_PROGRAMMED_GROSS");
    oColumns.Add(oColumnDef);

    oColumnDef = new GridListColumnDefinition("DesignedNetArea", Language.GetLang("LANG_SUM_AREA"), ListViewColumnDataFormat.AlignRightWith2Desimals, 80, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 7;
    oColumnDef.CurrentPosition = 7;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_SUM_DESIGNED");
    oColumns.Add(oColumnDef);

    oColumnDef = new GridListColumnDefinition("DiffDesignedNetProgrammedNetArea", Language.GetLang("LANG_DIFF_DESIGNED_PROGRAMMED"), ListViewColumnDataFormat.AlignRightWith2Desimals, 120, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 8;
    oColumnDef.CurrentPosition = 8;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_DIFF_DESIGNED_PROGRAMMED");
    oColumns.Add(oColumnDef);

    oColumnDef = new GridListColumnDefinition("Color", Language.GetLang("LANG_COLOR"), ListViewColumnDataFormat.Color, 60, ListViewColumnIncludeOption.Always);
    oColumnDef.DefaultPosition = 9;
    oColumnDef.CurrentPosition = 9;
    oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_COLOR");
    if (IsNotReadOnly)
      oColumnDef.DataFormat = ListViewColumnDataFormat.ColorWithDropDown;
    oColumns.Add(oColumnDef);
  
    // The IFC columns are appended last, so toggling IFC mode adds or drops only the tail of the
    // list, and each mode keeps its own saved layout.
    if (lShowIfcColumns)
    {
      oColumnDef = new GridListColumnDefinition("IfcSpaceCount", Language.GetLang("LANG_NO_IFCSPACE"), ListViewColumnDataFormat.AlignRight, 80, ListViewColumnIncludeOption.Always);
      oColumnDef.DefaultPosition = 10;
      oColumnDef.CurrentPosition = 10;
      oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_IFC_SPACE_COUNT");
      oColumns.Add(oColumnDef);

      oColumnDef = new GridListColumnDefinition("BimArea", Language.GetLang("LANG_BIM_AREA"),  ListViewColumnDataFormat.AlignRightWith2Desimals, 80, ListViewColumnIncludeOption.Always);
      oColumnDef.DefaultPosition = 11;
      oColumnDef.CurrentPosition = 11;
      oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_BIM_AREA");
      oColumns.Add(oColumnDef);

      oColumnDef = new GridListColumnDefinition("DiffBimProgrammedNetArea", Language.GetLang("LANG_DIFF_BIM_PROGRAMMED"),  ListViewColumnDataFormat.AlignRightWith2Desimals, 120, ListViewColumnIncludeOption.Always);
      oColumnDef.DefaultPosition = 12;
      oColumnDef.CurrentPosition = 12;
      oColumnDef.HelpText = Language.GetLang("LANG_COLUMN_TOOLTIP_ZONE_DIFF_BIM_PROGRAMMED");
      oColumns.Add(oColumnDef);
    }
    return oColumns;
  }

  // IMainAreaViewModel
  public virtual DelegateCommand SaveCommand
  {
    get
    {
      return oSaveCommand;
    }
  }

  // IMainAreaViewModel
  public virtual void HandleLevelItemColorChanged(LevelItemAreaViewModel oLevelItemVM)
  {}

  // IMainAreaViewModel
  public virtual ZoneType SelectedZoneType
  {
    get { return oSelectedZoneType; }
    set
    {
      // Setting the property only raises the notification and does not rebuild the rows. Load
      // calls RefreshListView right after setting it.
      oSelectedZoneType = value;
      OnPropertyChanged("SelectedZoneType");
    }
  }
  
  private void HighlightAllZones()
  {
    // Nothing is highlighted when the viewer is switched off or no viewer window exists.
    if (!lShowIfcViewer || Functions.Empty(oRoomViewWindow.IfcViewerWindow))
      return;
      
    // Each zone's IFC spaces are colored with that zone's own color. The summary row has no spaces
    // and is skipped.
    for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
    {
    // Skip item if ZoneTypeViewmodel
      if (VulcanRTFuncs.Functions.IsInstanceOf(oAllZoneVMs[i], "ZONETYPEVIEWMODEL"))
        continue;
        
      ZoneViewModel oZoneVM = (ZoneViewModel)oAllZoneVMs[i];
      Zone oZone = oZoneVM.Zone;
      var oIfcSpaces = oZoneVM.IfcSpaces;
      
      var oColor = oZone.GetSystemDrawingColor();
      oRoomViewWindow.IfcViewerWindow.HighlightObjects(oIfcSpaces, oColor, false);
    }
  }
  
  private void HighlightSelectedZone(ZoneViewModel oZoneVM)
  {
    // Uses the same guard as HighlightAllZones. The zone's IfcSpaces are only set by LoadBimAreas.
    if (!lShowIfcViewer || Functions.Empty(oRoomViewWindow.IfcViewerWindow))
      return;
      
    Zone oZone = oZoneVM.Zone;
    var oIfcSpaces = oZoneVM.IfcSpaces;
    
    var oColor = oZone.GetSystemDrawingColor();
    oRoomViewWindow.IfcViewerWindow.HighlightObjects(oIfcSpaces, oColor, false);
  }
  
  // IMainAreaViewModel
  public virtual bool ShowIfcColumns
  {
    set
    {
      // Returning early on an unchanged value avoids rewriting the registry and rebuilding the
      // columns.
      if (lShowIfcColumns == value)
        return;
        
      // Save width of current column settings before changed column settings.
      if (lShowIfcColumns)
        oSaverWithIfc.Save(oColumnDefinitions);
      else
        oSaver.Save(oColumnDefinitions);

      // The order matters: the old layout is saved under the old mode's key before the flag flips.
      // The columns are then rebuilt for the new mode and loaded from the new key. Swapping these
      // steps would store one mode's widths under the other mode's key.
      lShowIfcColumns = value;
      oColumnDefinitions = CreateLevelItemColumnsCollection(lShowIfcColumns);
      if (lShowIfcColumns)
        oSaverWithIfc.Load(oColumnDefinitions);
      else
        oSaver.Load(oColumnDefinitions);
      // Both notifications are raised so the view rebinds its columns and the saver that persists
      // them.
      OnPropertyChanged("ColumnDefinitions");
      OnPropertyChanged("GridListViewSaver");
    }
  }

  private void LoadSelectedZoneVMs()
  {
    oSelectedZoneVMs.Clear();
    for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
    {
      // Every row, including the summary row, is cast to LevelItemAreaViewModel, so a selected
      // summary row ends up in oSelectedZoneVMs.
      LevelItemAreaViewModel oLevelItemVM = (LevelItemAreaViewModel)oAllZoneVMs[i];
      if (oLevelItemVM.IsSelected)
        oSelectedZoneVMs.Add(oLevelItemVM);
    }
  }

  private void LoadBimAreas(ZoneType oZoneType)
  {
    string cSQL = "", cZoneName = "";

    // The UNION joins rooms by two routes, both limited to this project: rooms reached through a
    // zone's standard-room map when their rfp_type is '2' or '3', and rooms mapped directly
    // through zone_room_map. UNION drops duplicate (name, room_func_no) pairs, so a room reached
    // by both routes is added to its zone once.
    cSQL = "SELECT z.name, room_func_no FROM zone z LEFT JOIN zone_std_room_map sm ON sm.zone = z.name AND sm.zone_type = z.zone_type JOIN room r ON ((sm.room=r.rfp_standard_room AND (r.rfp_type = '2' OR r.rfp_type='3'))) JOIN room_function_structure f ON (r.level=f.id)  WHERE z.zone_type=? AND f.project_id=? UNION SELECT z.name, room_func_no FROM zone z LEFT JOIN zone_room_map zm ON zm.zone = z.name AND zm.zone_type = z.zone_type JOIN room r ON (zm.room = r.id) JOIN room_function_structure f ON (r.level=f.id) WHERE z.zone_type= ? AND f.project_id=?";
    // The four parameters fill the placeholders in order: zone type name and project number, then
    // the same two again for the second SELECT.
    SQLQuery oSQL = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] {oZoneType.Name, oProject.Number, oZoneType.Name, oProject.Number}));

    // On failure or an empty result the IFC step is skipped too, so IfcSpaces, IfcSpaceCount and
    // BimArea are not assigned.
    if (!oSQL.Success || oSQL.EOF)
    {
      oSQL.Close();
      return;
    }

    while (!oSQL.EOF)
    {
      cZoneName = oSQL.FieldGetStringByName("name");
      if (oAllZoneVMTable.ContainsKey(cZoneName))
      {
        ZoneViewModel oZoneVM = (ZoneViewModel)oAllZoneVMTable[cZoneName];
        oZoneVM.AddRoom((string)oSQL.FieldGetByName("room_func_no"));
      }
      oSQL.Skip(1);
    }

    // The reader maps each zone's collected room numbers to IFC spaces.
    IfcRoomReader ir = new IfcRoomReader(new __Usual(oProject));
    
    // LevelItemVMs returns oAllZoneVMs, so the loop bound and the skip test refer to the same
    // list.
    for (int i = 0; i <= LevelItemVMs.Count-1; i++)
    {
    // Skip item if ZoneTypeViewmodel
      if (VulcanRTFuncs.Functions.IsInstanceOf(oAllZoneVMs[i], "ZONETYPEVIEWMODEL"))
        continue;
      ZoneViewModel oZoneVM = (ZoneViewModel)LevelItemVMs[i];
      oZoneVM.IfcSpaces = ir._GetSpacesForRooms(oZoneVM.Rooms);
      __Array oIfcSpaces = oZoneVM.IfcSpaces;
      uint nSpaceCount = VulcanRTFuncs.Functions.ALen(oIfcSpaces);
      oZoneVM.IfcSpaceCount = (int)nSpaceCount;

      // j runs from 1 to ALen and is shifted down by one for the zero-based __GetElement. For
      // example, spaces with ACTUALSQM 12.5 and 7.5 add 20.0 to the zone's BimArea.
      for (uint j = 1; j <= nSpaceCount; j++)
      {
        IfcSpace oSpace = (IfcSpace)__Usual.ToObject(oIfcSpaces.__GetElement((int)j - 1));
        oZoneVM.BimArea += Library.Functions.FromFloatToSystemDecimal(oSpace.GetProperty(new __Symbol("ACTUALSQM")));
      }
    }
  }
  
  // IMainAreaViewModel
  public virtual bool Load(LevelItem oItem)
  {
    // The cast throws if oItem is not a ZoneType. Otherwise the method always reports success.
    this.SelectedZoneType = (ZoneType)oItem;
    RefreshListView(this.oSelectedZoneType);
    return true;
  }

  private void RefreshListView(ZoneType oZoneType)
  {
    ZoneTypeViewModel oZoneTypeVM;
    ZoneViewModel oZoneVM;
    Zone oZone;
    string cSQL = "", cZoneName = "";

    // Unsubscribing the previous zones first keeps their later property changes from reaching this
    // view model after the lists are replaced.
    CleanUpViewModels();

    oAllZoneVMs = new ArrayList();
    oAllZoneVMTable = new Hashtable();

    // The summary row is added even when the type has no zones, so the list is never empty after a
    // refresh.
    oZoneTypeVM = new ZoneTypeViewModel(this);
    oAllZoneVMs.Add(oZoneTypeVM);

    if (!oZoneType.HasChildren)
    {
      // fire the LevelItemVMs changed event to refresh the listview
      OnPropertyChanged("LevelItemVMs");
      return;
    }

    // Children is walked with a 1-based counter and read zero-based. Each zone is subscribed,
    // wrapped and indexed by Name.
    for (uint i = 1; i <= oZoneType.Children.Count; i++)
    {
      oZone = (Zone)__Usual.ToObject(oZoneType.Children.__GetElement((int)i - 1));
      oZone.PropertyChanged += oZoneChangedEventHandler;

      oZoneVM = new ZoneViewModel(this, oZone);
      oAllZoneVMs.Add(oZoneVM);
      oAllZoneVMTable.Add(oZone.Name, oZoneVM);
    }

    // Rows are matched to zones through the "zone" column. Rows whose zone is not a child are
    // ignored, and zones with no row keep the values their view model starts with.
    cSQL = "SELECT * FROM zone_type_sums(?,?) ORDER BY 1";
    SQLQuery oSQL = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] {oZoneType.Name, oProject.Number}), false);

    // If the sums cannot be read, BIM loading and SumData are skipped, but the list is still
    // refreshed with the bare rows.
    if (!oSQL.Success || oSQL.EOF)
    {
      oSQL.Close();
      // fire the LevelItemVMs changed event to refresh the listview
      OnPropertyChanged("LevelItemVMs");
      return;
    }

    while (!oSQL.EOF)
    {
      cZoneName = oSQL.FieldGetStringByName("zone");
      if (oAllZoneVMTable.ContainsKey(cZoneName))
      {
        oZoneVM = (ZoneViewModel)oAllZoneVMTable[cZoneName];
        oZoneVM.DesignedNetArea = Library.Functions.FromDBToDecimal(oSQL.FieldGetDecimalByName("sum_aqtual"));
        oZoneVM.ProgrammedNetArea = Library.Functions.FromDBToDecimal(oSQL.FieldGetDecimalByName("sum_programmed"));
        oZoneVM.RoomCount = oSQL.FieldGetIntByName("no_rooms");
        oZoneVM.StandardRoomCount = oSQL.FieldGetIntByName("no_std_rooms");
        oZoneVM.ProgrammedGrossArea = oSQL.FieldGetDecimalByName("sum_programmed_gross");
      }
      oSQL.Skip(1);
    }

    // BIM areas are loaded only when the project has EDM data.
    if (Functions.Empty(this.oProject.EDM) == false)
      LoadBimAreas(oZoneType);

    // SumData runs only after every zone row has its SQL and BIM values, so anything the summary
    // row derives from them is current.
    oZoneTypeVM.SumData();
    
    OnPropertyChanged("LevelItemVMs");
  }

  private void ZonePropertyChanged(object oSender, PropertyChangedEventArgs e)
  {
    // Any zone property change refreshes the list. Only a Color change also saves the zone and
    // redoes the viewer highlighting.
    OnPropertyChanged("LevelItemVMs");

    if (e.PropertyName != "Color")
      return;

    if (VulcanRTFuncs.Functions.IsInstanceOf(oSender, "ZONE"))
    {
      Zone oZone = (Zone)oSender;
      oZone.Save();     //.  Save the changed color to the database
    }
    // Re-running the selection handling recolors the zone's IFC spaces with the new color.
    HandleSelectedLevelItemsChanged();
  }

  // IMainAreaViewModel
  public virtual void HandleSelectedLevelItemsChanged()
  {
    if (!Functions.Empty(this.oRoomViewWindow.IfcViewerWindow))          // First reset all BIM objects that still have highlight settings
      this.oRoomViewWindow.IfcViewerWindow.ResetAllObjectColors();
    
    // Stale highlights have been reset above before the selection is rebuilt, so deselected zones
    // lose their old colors.
    LoadSelectedZoneVMs();
    
    if (oSelectedZoneVMs.Count == 0)
      return;

    // Populate ifc properties when one zone is selected
    bool lHighLightSpaces = false;
    // The properties window is filled only when exactly one row is selected and that window is
    // enabled.
    if (oSelectedZoneVMs.Count == 1 && lShowIfcPropertyWindow)
    {
      lHighLightSpaces = true;
    }
    // && binds tighter than ||, so this returns when IFC columns are hidden, or when the viewer is
    // off and no properties fill is due. Example: columns shown, viewer off, one zone selected
    // with the property window on, so processing continues.
    if (!lShowIfcColumns || !lShowIfcViewer && !lHighLightSpaces)
      return;

    for (int i = 0; i <= oSelectedZoneVMs.Count - 1; i++)
      {
        LevelItemAreaViewModel oLevelItemVM = ((LevelItemAreaViewModel)oSelectedZoneVMs[i]);
        // The summary row is first in oAllZoneVMs and the selection keeps that order. When it is
        // selected it is reached first, all zones are highlighted, and the loop stops.
        if (VulcanRTFuncs.Functions.IsInstanceOf(oLevelItemVM, "ZONETYPEVIEWMODEL"))
        {
          HighlightAllZones();
          break;
        }
        else
        {
          ZoneViewModel oZoneVM = (ZoneViewModel)oLevelItemVM;
          HighlightSelectedZone(oZoneVM);
          if (lHighLightSpaces)
          {
            oRoomViewWindow.IfcPropertiesWindow.FillByIfcObjects(oZoneVM.IfcSpaces);
          }
        }
      }
  }
  
  // IMainAreaViewModel
  public virtual void ShowIfcData(bool lShow)
  {
    // The ShowIfcColumns setter saves the current layout and swaps in the other column set. Hiding
    // IFC data also switches off the properties window and viewer flags.
    ShowIfcColumns = lShow;
    if (!lShow)
    {
      // Close ifc properties window and ifcviewer if ifcstructure tree is hidden
      lShowIfcPropertyWindow = false;
      lShowIfcViewer = false;
    }
  }
  
  // IMainAreaViewModel
  public virtual void CleanUpViewModels()
  {
    // Before the first refresh there are no rows and no subscriptions to remove.
    if (Functions.Empty(oAllZoneVMs))
      return;

    for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
    {
      LevelItemAreaViewModel oLevelItemVM = (LevelItemAreaViewModel)oAllZoneVMs[i];
      // Only zone rows carry a subscribed Zone. The summary row is skipped.
      if (Functions.IsInstanceOfUsual(new __Usual(oLevelItemVM), "ZONEVIEWMODEL"))
        ((ZoneViewModel)oLevelItemVM).Zone.PropertyChanged -= oZoneChangedEventHandler;
    }
  }

  // IMainAreaViewModel
  public virtual void NotifyViewFilterSaved()
  {
    this.OnPropertyChanged("SelectedZoneType");
  }

  private void EditRfpElements(object oParam)
  {
    // A new zone type is saved first so the admin window can find it by name. If that save fails,
    // the window is not opened.
    if (oSelectedZoneType.IsNew && oSelectedZoneType.Save() == false)
      return;

    __Usual[] pars = new __Usual[] {new __Usual(oProject.ShellWindow), new __Usual(oProject)};
    RfpZoneAdminWindow oZoneSimpleAdmin = new RfpZoneAdminWindow(pars);
    // The admin window is set to the selected zone type's name, and its select control is hidden.
    oZoneSimpleAdmin.UserViewTypeChanged(oSelectedZoneType.Name);
    oZoneSimpleAdmin.HideSelect();
    // notify of new userview after changes to packages
    oZoneSimpleAdmin.NotifyOnChangeInFilter(oDetailWindow);
    oZoneSimpleAdmin.Show();
  }

  private void SaveZoneType(object oParam)
  {
    // The zone type is saved first, then each zone row that reports changes.
    oSelectedZoneType.Save();

    if (oAllZoneVMs.Count > 0)
    {
      for (int i = 0; i <= oAllZoneVMs.Count - 1; i++)
      {
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oAllZoneVMs[i]), "ZONEVIEWMODEL"))
          if ((Boolean)VulcanRTFuncs.Functions.IVarGet(oAllZoneVMs[i], "HasChanged"))
            ((LevelItemAreaViewModel)oAllZoneVMs[i]).Save();
      }
    }
  }
}
