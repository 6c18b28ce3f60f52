/*
 * Drives a WPF diagram editor in which room levels and rooms appear as nodes and the requirements
 * between them appear as links. Levels, rooms, requirements and diagrams are read from and written
 * to a SQL database through SQLQuery. The constructor loads structure names, levels, rooms,
 * definitions and requirements into shared lists and ID dictionaries, passes those same instances
 * to the child view models, and makes the project the context. The diagram control itself arrives
 * later through DiagramLoadedCommand. Diagram events come in as DelegateCommands that validate
 * edits and keep requirements, tree view and properties panel in step, while the _documentIsValid
 * flag mutes user-facing handlers during programmatic changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Windows.Media.Imaging;

using MindFusion.Diagramming.Wpf;

using Microsoft.Win32;
using Registry = Microsoft.Win32.Registry;

using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Graph.View;

using MindFusion.Diagramming.Wpf.Behaviors;
using MindFusion.Diagramming.Wpf.Layout;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    /// <summary>
    /// Works on one MindFusion diagram control at a time, which DiagramLoaded supplies, plus the
    /// list of model diagrams for the current context object. Most handlers below dereference
    /// _diagram directly, so those commands expect the control to have loaded.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the database connection, the user's rights that IsReadOnly reads, and the
        /// Number bound as project_id in the project-wide queries.
        /// </summary>
        private Project _project;
        /// <summary>
        /// Tracks the current context object, which is either the project or a room level. Its
        /// ContextType picks the diagram query in LoadDiagrams, and it also creates fresh diagrams
        /// and adjusts the diagram count for that object.
        /// </summary>
        private EditorContext _editorContext;
        /// <summary>
        /// The list and the dictionary hold the same RoomLevel instances, keyed by ID.
        /// LoadRoomLevels, CreateRoomLevel and RemoveRoomLevel update both together, so ID lookups
        /// in ValidateDiagram, LoadRequirements and ItemAdded agree with what the tree shows.
        /// </summary>
        private ObservableCollection<RoomLevel> _levels;
        private Dictionary<int, RoomLevel> _levelDictionary;
        /// <summary>
        /// Same pairing for rooms: an ObservableCollection for binding and a dictionary for ID
        /// lookups, kept in step by LoadRooms, CreateRoom and RemoveRoom.
        /// </summary>
        private ObservableCollection<Room> _rooms;
        private Dictionary<int, Room> _roomDictionary;
        /// <summary>
        /// In-memory requirements of the project. FindMatchingRequirement scans this list for
        /// duplicates, and ValidateDiagram resolves loaded links against it by ID. Additions and
        /// deletions must therefore be mirrored here, as LinkCreated, LinkDeleted and
        /// RemoveRequirementLink do.
        /// </summary>
        private List<Requirement> _requirements;
        /// <summary>
        /// Requirement definitions. Their distinct Type values feed DefinitionTypes, and the
        /// collection is passed by reference to the requirement properties and definition editor
        /// view models.
        /// </summary>
        private ObservableCollection<RequirementDefinition> _definitions;
        /// <summary>
        /// Structure names in the database's no order. CreateRoomLevel and EditRoomLevel pass the
        /// first entry to the dialog, so at least one name must exist when either runs.
        /// </summary>
        private List<string> _roomLevelStructureNames;
        /// <summary>
        /// Root above all top-level room levels, created with ID 0 and the project name.
        /// areaManager is loaded from it, and its area data is looked up with ID 0.
        /// </summary>
        private RoomLevelTopItem _topItem;
        /// <summary>
        /// The live control. It is null from construction until DiagramLoaded, so code that can run
        /// before that point tests it first.
        /// </summary>
        private MindFusion.Diagramming.Wpf.Diagram _diagram;
        private TreeViewViewModel _treeViewVM;
        /// <summary>
        /// Diagrams that belong to the current context object, ordered by name as loaded.
        /// LoadDiagrams clears and refills it on each context switch.
        /// </summary>
        private ObservableCollection<Torvoza.Galtenix.Graph.Model.Diagram> _currentDiagrams;
        private BasicNodePropertiesViewModel _basicNodePropertiesVM;
        private RequirementPropertiesViewModel _requirementPropertiesVM;
        private RoomLevelPropertiesViewModel _roomLevelPropertiesVM;
        private RoomPropertiesViewModel _roomPropertiesVM;
        /// <summary>
        /// Area data keyed by room level ID. Room level nodes receive their data from here when
        /// they are created, dropped, validated or rebound.
        /// </summary>
        private GrossNetAreaManager areaManager;
        /// <summary>
        /// Set to false around programmatic loads and link removals. While it is false,
        /// SelectionChanged skips the properties panel and LinkDeleted skips its delete-requirement
        /// prompt, which would otherwise appear for removals the user never asked for.
        /// </summary>
        private bool _documentIsValid = true;
        /// <summary>
        /// Both panel widths default to 240; the constructor replaces them with the registry values
        /// when the key exists.
        /// </summary>
        private GridLength _propertiesPanelWidth = new GridLength(240);
        private GridLength _treeViewPanelWidth = new GridLength(240);
        /// <summary>
        /// The four corner handles. NodeModifying refuses corner drags on level nodes with children
        /// and on nodes whose area is locked.
        /// </summary>
        private const AdjustmentHandles CornerHandles = AdjustmentHandles.ResizeTopLeft | AdjustmentHandles.ResizeTopRight
            | AdjustmentHandles.ResizeBottomRight | AdjustmentHandles.ResizeBottomLeft;
        /// <summary>
        /// All eight resize handles: the four corners plus the four edge midpoints. A handle
        /// outside this mask, such as a plain move, skips the resize checks in NodeModifying.
        /// </summary>
        private const AdjustmentHandles ResizeHandles = CornerHandles | AdjustmentHandles.ResizeTopCenter
            | AdjustmentHandles.ResizeMiddleRight | AdjustmentHandles.ResizeBottomCenter | AdjustmentHandles.ResizeMiddleLeft;
        /// <summary>
        /// The left and right masks each include two corners. NodeModifying tests corners first and
        /// cancels those drags, so only ResizeMiddleLeft and ResizeMiddleRight ever reach the LockY
        /// branch.
        /// </summary>
        private const AdjustmentHandles LeftHandles = AdjustmentHandles.ResizeTopLeft | AdjustmentHandles.ResizeBottomLeft
            | AdjustmentHandles.ResizeMiddleLeft;
        private const AdjustmentHandles RightHandles = AdjustmentHandles.ResizeTopRight | AdjustmentHandles.ResizeBottomRight
            | AdjustmentHandles.ResizeMiddleRight;
        /// <summary>
        /// Rights above 1 mean read-only. With RoomRights 0 or 1 the user may edit; with 2 or more,
        /// editing commands are disabled through UserCanEditDiagram and drags are cancelled.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _project.User.RoomRights > 1; }
        }
        public bool IsNotReadOnly
        {
            get { return !IsReadOnly; }
        }
        /// <summary>
        /// Bound to the properties panel column. WindowClose writes the current value to the
        /// registry and the constructor reads it back on the next start.
        /// </summary>
        public GridLength PropertiesPanelWidth
        {
            get { return _propertiesPanelWidth; }
            set
            {
                _propertiesPanelWidth = value;
                OnPropertyChanged("PropertiesPanelWidth");
            }
        }
        public GridLength TreeViewPanelWidth
        {
            get { return _treeViewPanelWidth; }
            set
            {
                _treeViewPanelWidth = value;
                OnPropertyChanged("TreeViewPanelWidth");
            }
        }
        public TreeViewViewModel TreeViewVM
        {
            get { return _treeViewVM; }
        }
        /// <summary>
        /// Palette templates. The constructor adds one TextNode first and then one 50 by 50 white
        /// ShapeNode per built-in shape. Drop copies the dropped template rather than inserting the
        /// template itself.
        /// </summary>
        public Collection<ShapeNode> Shapes { get; set; }
        public ObservableCollection<Torvoza.Galtenix.Graph.Model.Diagram> CurrentDiagrams
        {
            get { return _currentDiagrams; }
        }
        private Torvoza.Galtenix.Graph.Model.Diagram _selectedDiagram;
        /// <summary>
        /// Switching diagrams first stores the outgoing one into its model, when the control is
        /// dirty and the user may edit, then loads the new one into the control. If the control has
        /// not loaded yet, only the reference is kept and DiagramLoaded loads it later.
        /// </summary>
        public Torvoza.Galtenix.Graph.Model.Diagram SelectedDiagram
        {
            get { return _selectedDiagram; }
            set
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // check if current diagram has changed
                if (_selectedDiagram != null && _diagram.Dirty && IsNotReadOnly)
                {
                    // if so, save it
                    SaveDocument();
                }
                // Assigned only after the save, because SaveDocument writes the serialized
                // document and image into whatever _selectedDiagram points to at that moment.
                _selectedDiagram = value;
                OnPropertyChanged("SelectedDiagram");
                if (_selectedDiagram != null && _diagram != null)
                {
                    LoadDiagram(_selectedDiagram);
                }
                Mouse.OverrideCursor = null;
            }
        }
        public PropertiesViewModel CurrentProperties { get; private set; }
        public RequirementDefinitionViewModel EditDefintionVM { get; set; }
        /// <summary>
        /// Distinct Type strings across all definitions, so two definitions that share a Type
        /// appear once.
        /// </summary>
        public IEnumerable<string> DefinitionTypes
        {
            get { return _definitions.Select(s => s.Type).Distinct(); }
        }
        private string _selectedDefinitionType;
        /// <summary>
        /// The getter falls back when the stored type no longer exists. With types A and B and a
        /// stored value C it returns A; with no definitions it returns null, and LinkCreating then
        /// cancels every new requirement link.
        /// </summary>
        public string SelectedDefinitionType
        {
            get
            {
                IEnumerable<string> types = DefinitionTypes;
                if (types.Contains(_selectedDefinitionType))
                {
                    return _selectedDefinitionType;
                }
                if (types.Count() > 0)
                {
                    return types.First();
                }
                return null;
            }
            set
            {
                _selectedDefinitionType = value;
                OnPropertyChanged("SelectedDefinitionType");
            }
        }
        public ICollection<MenuItem> DiagramMenuItems { get; private set; }
        private ObservableCollection<string> _diagramChangesOnLoad;
        /// <summary>
        /// Registers the custom node and link classes with the diagram's XML serializer under fixed
        /// element names and version 1. SaveToXml then writes these items and LoadFromXml recreates
        /// them as these types. A static constructor runs before any instance exists, so
        /// registration precedes every load.
        /// </summary>
        static MainViewModel()
        {
            MindFusion.Diagramming.Wpf.Diagram.RegisterItemClass(typeof(RoomLevelNode), "galtenix:RoomLevelNode", 1);
            MindFusion.Diagramming.Wpf.Diagram.RegisterItemClass(typeof(RoomNode), "galtenix:RoomNode", 1);
            MindFusion.Diagramming.Wpf.Diagram.RegisterItemClass(typeof(RequirementLink), "galtenix:RequirementLink", 1);
        }
        /// <summary>
        /// Current editing mode, normally one of the four constants below. SetMode stores whatever
        /// string it is given, so an unknown mode makes all four mode flags read false.
        /// </summary>
        private string _mode = MODE_MOVE;
        private const string MODE_MOVE = "Move";
        private const string MODE_ROOM = "Room";
        private const string MODE_ROOM_LEVEL = "RoomLevel";
        private const string MODE_TEXT = "Text";
        /// <summary>
        /// The getters derive from _mode and the setters ignore their input. Mode changes go
        /// through SetMode, which raises change notifications for all four flags so the bound
        /// toggles re-read these getters.
        /// </summary>
        public bool ModeMoveSelected
        {
            get { return _mode.Equals(MODE_MOVE); }
            set
            {
                // do nothing, just make setter available to utilize binding
            }
        }
        public bool ModeRoomSelected
        {
            get { return _mode.Equals(MODE_ROOM); }
            set
            {
                // do nothing, just make setter available to utilize binding
            }
        }
        public bool ModeRoomLevelSelected
        {
            get { return _mode.Equals(MODE_ROOM_LEVEL); }
            set
            {
                // do nothing, just make setter available to utilize binding
            }
        }
        public bool ModeTextSelected
        {
            get { return _mode.Equals(MODE_TEXT); }
            set
            {
                // do nothing, just make setter available to utilize binding
            }
        }
        /// <summary>
        /// Write-only in effect. The getter returns a fixed AliceBlue brush, while the setter
        /// applies the value to every item in the current selection.
        /// </summary>
        public Brush StrokeBrush
        {
            get { return new SolidColorBrush(Colors.AliceBlue); }
            set
            {
                foreach (DiagramItem item in _diagram.Selection.Items)
                {
                    item.Stroke = value;
                }
            }
        }
        /// <summary>
        /// Same pattern for the fill: every selected item's Brush receives the value, and reading
        /// back yields the fixed brush.
        /// </summary>
        public Brush BackgroundBrush
        {
            get { return new SolidColorBrush(Colors.AliceBlue); }
            set
            {
                foreach (DiagramItem item in _diagram.Selection.Items)
                {
                    item.Brush = value;
                }
            }
        }
        /// <summary>
        /// The setter applies the thickness to all selected items; the getter reports 1 regardless
        /// of the selection.
        /// </summary>
        public double StrokeThickness
        {
            get { return 1; }
            set
            {
                foreach (DiagramItem item in _diagram.Selection.Items)
                {
                    item.StrokeThickness = value;
                }
            }
        }
        /// <summary>
        /// Proxies the control's zoom. It reads 0 and ignores writes while no control is loaded,
        /// and DiagramLoaded raises the change so bindings pick up the real value.
        /// </summary>
        public double ZoomFactor
        {
            get
            {
                if (_diagram != null)
                    return _diagram.ZoomFactor;
                return 0;
            }
            set
            {
                if (_diagram != null)
                {
                    _diagram.ZoomFactor = value;
                    OnPropertyChanged("ZoomFactor");
                }
            }
        }
        /// <summary>
        /// Caption of the current context object. SetContextObject raises its change after each
        /// switch.
        /// </summary>
        public string ContextCaption { get { return _editorContext.Caption; } }
        private string statusText;
        public string StatusText
        {
            get
            {
                return statusText;
            }
            set
            {
                statusText = value;
                OnPropertyChanged("StatusText");
            }
        }
        /// <summary>
        /// Reports the active link's own AutoRoute when a link is active, and otherwise the
        /// diagram-wide default for new links. The setter always updates the default and, if a link
        /// is active, that link too.
        /// </summary>
        public Boolean RouteLinks
        {
            get
            {
                if (_diagram == null)
                    return false;
                if (_diagram.ActiveItem is DiagramLink)
                {
                    return ((DiagramLink)_diagram.ActiveItem).AutoRoute;
                }
                return _diagram.RouteLinks;
            }
            set
            {
                _diagram.RouteLinks = value;
                OnPropertyChanged("RouteLinks");
                // Set this link property for newly created links.
                if (_diagram.ActiveItem is DiagramLink)
                {
                    ((DiagramLink)_diagram.ActiveItem).AutoRoute = value;
                }
            }
        }
        /// <summary>
        /// Same split as RouteLinks, but for the Dynamic flag of the active link versus the diagram
        /// default.
        /// </summary>
        public Boolean DynamicLinks
        {
            get
            {
                if (_diagram == null)
                    return false;
                if (_diagram.ActiveItem is DiagramLink)
                {
                    return ((DiagramLink)_diagram.ActiveItem).Dynamic;
                }
                return _diagram.DynamicLinks;
            }
            set
            {
                _diagram.DynamicLinks = value;
                OnPropertyChanged("DynamicLinks");
                // Set this link property for newly created links.
                if (_diagram.ActiveItem is DiagramLink)
                {
                    ((DiagramLink)_diagram.ActiveItem).Dynamic = value;
                }
            }
        }
        /// <summary>
        /// The three link-shape flags act as a radio group. Each getter compares against the active
        /// link's shape or the default through IsLinkType. Any setter call selects its own shape
        /// whatever value the binding sends, so writing false to LinkTypeCascading still selects
        /// cascading.
        /// </summary>
        public Boolean LinkTypeCascading
        {
            get
            {
                return IsLinkType(LinkShape.Cascading);
            }
            set
            {
                SetLinkType(LinkShape.Cascading);
            }
        }
        public Boolean LinkTypePolyline
        {
            get { return IsLinkType(LinkShape.Polyline); }
            set
            {
                SetLinkType(LinkShape.Polyline);
            }
        }
        public Boolean LinkTypeBezier
        {
            get { return IsLinkType(LinkShape.Bezier); }
            set
            {
                SetLinkType(LinkShape.Bezier);
            }
        }
        /// <summary>
        /// Commands built with UserCanEditDiagram as their CanExecute predicate are unavailable to
        /// read-only users. The others, such as zoom, printing and selection handling, stay active
        /// for everyone.
        /// </summary>
        public DelegateCommand EditCommand { get; set; }
        public DelegateCommand MakeCopyOfDiagramCommand { get; set; }
        public DelegateCommand SaveCommand { get; set; }
        public DelegateCommand DiagramLoadedCommand { get; set; }
        public DelegateCommand DirtyChangedCommand { get; set; }
        public DelegateCommand LinkCreatedCommand { get; set; }
        public DelegateCommand LinkCreatingCommand { get; set; }
        public DelegateCommand LinkDeletedCommand { get; set; }
        public DelegateCommand LinkDoubleClickedCommand { get; set; }
        public DelegateCommand LinkModifyingCommand { get; set; }
        public DelegateCommand LinkPastedCommand { get; set; }
        public DelegateCommand NodeCreatedCommand { get; set; }
        public DelegateCommand NodeCreatingCommand { get; set; }
        public DelegateCommand NodeDeletedCommand { get; set; }
        public DelegateCommand SwitchContextCommand { get; set; }
        public DelegateCommand NodeModifyingCommand { get; set; }
        public DelegateCommand NodePastedCommand { get; set; }
        public DelegateCommand PreviewDropCommand { get; set; }
        public DelegateCommand SelectionChangedCommand { get; set; }
        public DelegateCommand DecreaseZoomCommand { get; set; }
        public DelegateCommand IncreaseZoomCommand { get; set; }
        public DelegateCommand SetZoomCommand { get; set; }
        public DelegateCommand DiagramSelectedCommand { get; set; }
        public DelegateCommand SetModeCommand { get; set; }
        public DelegateCommand LayoutCommand { get; set; }
        public DelegateCommand SelectionMovingCommand { get; set; }
        public DelegateCommand ZLevelChangeCommand { get; set; }
        public DelegateCommand PrintCommand { get; set; }
        public DelegateCommand PrintPreviewCommand { get; set; }
        public DelegateCommand ActionRedoneCommand { get; set; }
        public DelegateCommand ActionUndoneCommand { get; set; }
        public DelegateCommand RedoCommand { get; set; }
        public DelegateCommand UndoCommand { get; set; }
        public DelegateCommand ItemAddedCommand { get; set; }
        public DelegateCommand ResizeToFitCommand { get; set; }
        public DelegateCommand WindowCloseCommand { get; set; }
        public DelegateCommand CopyCommand { get; set; }
        public DelegateCommand CutCommand { get; set; }
        public DelegateCommand PasteCommand { get; set; }
        public DelegateCommand CreateDiagramCommand { get; set; }
        public DelegateCommand SaveAsImageCommand { get; set; }
        public DelegateCommand SaveAllCommand { get; set; }
        /// <summary>
        /// LoadEnvironment must run first. It creates the level, room, requirement and definition
        /// collections that the child view models below receive by reference; passing them any
        /// earlier would hand over null.
        /// </summary>
        public MainViewModel(Project p)
        {
            _project = p;
            _editorContext = new EditorContext();
            areaManager = new GrossNetAreaManager();
            LoadEnvironment();

            EditCommand = new DelegateCommand(EditCurrentDiagrams, UserCanEditDiagram);
            MakeCopyOfDiagramCommand = new DelegateCommand(MakeCopyOfDiagram, UserCanEditDiagram);
            SaveCommand = new DelegateCommand(Save, UserCanEditDiagram);
            SaveAllCommand = new DelegateCommand(SaveAll, UserCanEditDiagram);
            // DiagramLoaded and DirtyChanged have no CanExecute predicate, so they also run for
            // read-only users. DirtyChanged checks IsNotReadOnly itself before marking a diagram
            // changed.
            DiagramLoadedCommand = new DelegateCommand(DiagramLoaded);
            DirtyChangedCommand = new DelegateCommand(DirtyChanged);
            LinkCreatedCommand = new DelegateCommand(LinkCreated, UserCanEditDiagram);
            LinkCreatingCommand = new DelegateCommand(LinkCreating, UserCanEditDiagram);
            LinkDeletedCommand = new DelegateCommand(LinkDeleted, UserCanEditDiagram);
            LinkModifyingCommand = new DelegateCommand(LinkModifying);
            LinkPastedCommand = new DelegateCommand(LinkPasted, UserCanEditDiagram);
            NodeCreatedCommand = new DelegateCommand(NodeCreated, UserCanEditDiagram);
            NodeCreatingCommand = new DelegateCommand(NodeCreating, UserCanEditDiagram);
            NodeDeletedCommand = new DelegateCommand(NodeDeleted, UserCanEditDiagram);
            SwitchContextCommand = new DelegateCommand(SwitchContext);
            NodeModifyingCommand = new DelegateCommand(NodeModifying);
            NodePastedCommand = new DelegateCommand(NodePasted, UserCanEditDiagram);
            PreviewDropCommand = new DelegateCommand(Drop, UserCanEditDiagram);
            SelectionChangedCommand = new DelegateCommand(SelectionChanged);
            DecreaseZoomCommand = new DelegateCommand(DecreaseZoom);
            IncreaseZoomCommand = new DelegateCommand(IncreaseZoom);
            SetZoomCommand = new DelegateCommand(SetZoom);
            DiagramSelectedCommand = new DelegateCommand(DiagramSelected);
            SetModeCommand = new DelegateCommand(SetMode, UserCanEditDiagram);
            LayoutCommand = new DelegateCommand(ExecuteLayout, UserCanEditDiagram);
            SelectionMovingCommand = new DelegateCommand(SelectionMoving);
            ZLevelChangeCommand = new DelegateCommand(ChangeZLevel, UserCanEditDiagram);
            PrintPreviewCommand = new DelegateCommand(PrintPreview);
            PrintCommand = new DelegateCommand(Print);
            ActionRedoneCommand = new DelegateCommand(ActionRedone);
            ActionUndoneCommand = new DelegateCommand(ActionUndone);
            // Undo and redo availability is read from the control's history. DirtyChanged,
            // UndoInDiagram and RedoInDiagram call RaiseCanExecuteChanged so the buttons refresh.
            RedoCommand = new DelegateCommand(RedoInDiagram, CanRedoInDiagram);
            UndoCommand = new DelegateCommand(UndoInDiagram, CanUndoInDiagram);
            ResizeToFitCommand = new DelegateCommand(ResizeToFit, UserCanEditDiagram);
            ItemAddedCommand = new DelegateCommand(ItemAdded);
            // CanWindowClose does more than answer yes or no: it may prompt, save all diagrams and
            // save objects. Its false result on Cancel is what keeps the window open.
            WindowCloseCommand = new DelegateCommand(WindowClose, CanWindowClose);
            CutCommand = new DelegateCommand(CutToClipboard, UserCanEditDiagram);
            CopyCommand = new DelegateCommand(CopyToClipboard, UserCanEditDiagram);
            PasteCommand = new DelegateCommand(PasteFromClipboard, UserCanEditDiagram);
            CreateDiagramCommand = new DelegateCommand(CreateDiagram, UserCanEditDiagram);
            SaveAsImageCommand = new DelegateCommand(SaveAsImage);

            // Instantiate child view models
            _treeViewVM = new TreeViewViewModel(this, _project, _levels, _levelDictionary, _rooms, _roomLevelStructureNames);
            // IsReadOnly is passed as a bool, so these view models get the value at construction
            // time, not a live link to the user's rights.
            _basicNodePropertiesVM = new BasicNodePropertiesViewModel(_project, IsReadOnly);
            _requirementPropertiesVM = new RequirementPropertiesViewModel(_project, _definitions, IsReadOnly);
            // The room level and room property view models also receive this instance and the same
            // _requirements list. Their changes to that list are therefore seen by the duplicate
            // checks here.
            _roomLevelPropertiesVM = new RoomLevelPropertiesViewModel(_project, _levels, _rooms, _requirements, this, areaManager);
            _roomPropertiesVM = new RoomPropertiesViewModel(_project, _requirements, this);
            EditDefintionVM = new RequirementDefinitionViewModel(this, _project, _definitions);

            Shapes = new Collection<ShapeNode>();
            // Add text node
            Shapes.Add(new TextNode() { Text = Language.Language.GetLang("LANG_TEXTBOX") });
            foreach (Shape shape in Shape.Shapes)
            {
                ShapeNode node = new ShapeNode();
                node.Shape = shape;
                node.Brush = Brushes.White;
                // Resize(50, 50) fixes each palette template's size, and Drop gives the node it
                // creates the template's size.
                node.Resize(50, 50);
                Shapes.Add(node);
            }

            // setup listing of changes when loading the current diagram
            _diagramChangesOnLoad = new ObservableCollection<string>();

            // each level has its own diagram
            _currentDiagrams = new ObservableCollection<Torvoza.Galtenix.Graph.Model.Diagram>();

            // At this point the control has not loaded and no context is set. SetContextObject
            // therefore skips the save prompt, fills CurrentDiagrams and selects the first
            // diagram, while the SelectedDiagram setter defers loading it until DiagramLoaded.
            SetContextObject(_project);

            // get pane panel widths from registry
            RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY, true);
            if (key != null)
            {
                // GetValue falls back to 240 when a value is missing. The int cast expects the
                // DWORD that WindowClose writes.
                PropertiesPanelWidth = new GridLength((int)key.GetValue("PropertiesPanelWidth", 240));
                TreeViewPanelWidth = new GridLength((int)key.GetValue("TreeViewPanelWidth", 240));
            }
        }
        private const string REG_KEY = "Software\\galteNix\\Windows\\FUNCTIONPLANNERCONTROL";
        /// <summary>
        /// Persists both panel widths under the current user's key, creating the key on first use.
        /// </summary>
        private void WindowClose(object param)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_KEY, true);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(REG_KEY);
            }
            // Value is a double; writing it with RegistryValueKind.DWord stores it as a 32-bit
            // integer, which the constructor reads back through its int cast.
            key.SetValue("PropertiesPanelWidth", PropertiesPanelWidth.Value, RegistryValueKind.DWord);
            key.SetValue("TreeViewPanelWidth", TreeViewPanelWidth.Value, RegistryValueKind.DWord);
        }
        /// <summary>
        /// Gate for closing the window. With unsaved diagram work, an editable user is asked Yes,
        /// No or Cancel: Yes saves every changed diagram, No discards diagram edits, and Cancel
        /// returns false with nothing saved. After Yes, after No, and for read-only users, the
        /// definitions and the selected object's edits are saved before true is returned.
        /// </summary>
        private bool CanWindowClose(object param)
        {
            if (IsNotReadOnly)
            {
                // check if current diagram has changed
                if (_diagram.Dirty || CurrentDiagrams.Any(d => d.HasChanged))
                {
                    // if so, ask to save it
                    MessageBoxResult result = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_SAVE_DIAGRAMS"),
                        Language.Language.GetLang("LANG_SAVE"), MessageBoxButton.YesNoCancel);
                    if (result == MessageBoxResult.Yes)
                    {
                        SaveAll(null);
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
            }
            // always save changes to galtenix objects
            SaveGaltenixObjects();

            return true;
        }
        /// <summary>
        /// Load order matters. Rooms need _levelDictionary to attach their level, and requirements
        /// need the definitions plus both dictionaries to resolve their endpoints. Area data is
        /// built last, from the finished level tree.
        /// </summary>
        private void LoadEnvironment()
        {
            RoomLevel.GetRoomFunctionStructureNames(_project);
            LoadProjectDiagramCount();
            LoadRoomLevelStructureNames();
            LoadRoomLevels();
            LoadRooms();
            LoadRequirementDefinitions();
            LoadRequirements();
            if (_topItem != null)
            {
                areaManager.Load(_topItem);
                // ID 0 selects the area data of the project root, because the top item is created
                // with ID 0.
                areaManager.GetAreaData(0).ComputeAreaData();
            }
        }
        /// <summary>
        /// Called when definitions are added or removed. If the removed type was the selected one,
        /// SelectedDefinitionType is re-announced so bindings read the getter's fallback. Example:
        /// with Access selected, a call with added false and typeName Access raises the
        /// notification, and the getter then returns the first remaining type.
        /// </summary>
        public void NotifyDefinitionsCollectionsChanged(bool added, string typeName)
        {
            // Update requirement properties to reflect changes
            string currentType = _selectedDefinitionType; // save to update if the current value was removed
            OnPropertyChanged("DefinitionTypes");
            if (!added && currentType == typeName)
                OnPropertyChanged("SelectedDefinitionType");
        }
        /// <summary>
        /// Switches the editor to another project or room level. It returns at once for the same
        /// object, offers to save changed diagrams of the old context, then updates the caption and
        /// tree selection and reloads the diagram list for the new object.
        /// </summary>
        public void SetContextObject(object obj)
        {
            // no need to switch context if the object is the same
            if (_editorContext.CurrentObject == obj)
                return;

            Mouse.OverrideCursor = Cursors.Wait;
            if (_editorContext.CurrentObject != null && IsNotReadOnly)
            {
                // check if current diagrams have changed, if so, ask to save them
                if (CurrentDiagrams.Any(d => d.HasChanged))
                {
                    MessageBoxResult result = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_SAVE_DIAGRAMS"),
                        Language.Language.GetLang("LANG_SAVE"), MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes)
                    {
                        SaveAll(null);
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        Mouse.OverrideCursor = null;
                        return;
                    }
                }
            }
            // Clearing Dirty also keeps the SelectedDiagram setter, reached from LoadDiagrams,
            // from saving the outgoing diagram after the user has already answered the save
            // prompt.
            if (_diagram != null)
            {
                _diagram.Dirty = false; // avoid event triggering on clean up calls not initiated by the user
            }
            _editorContext.CurrentObject = obj;
            OnPropertyChanged("ContextCaption");
            // The tree selection follows the new context before that context's diagrams are
            // queried.
            _treeViewVM.SetContextItem(_editorContext.CurrentObject);
            LoadDiagrams(_editorContext.CurrentObject);
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Reads the diagrams of the current context ordered by name, builds one model per row and
        /// selects the first. When the query succeeds but returns no rows, a new unsaved diagram is
        /// created, so there is always a diagram to select.
        /// </summary>
        private void LoadDiagrams(object obj)
        {
            SQLQuery query = null;
            string queryText = "SELECT id, name, description, level_id, scale, project_id FROM diagram";
            // A room level context filters on level_id with the level's ID; the project context
            // filters on project_id with the project number.
            if (_editorContext.ContextType == EditorContext.ContextTypes.Function)
            {
                RoomLevel level = (RoomLevel)_editorContext.CurrentObject;
                queryText += " WHERE level_id=? ORDER BY name";
                query = SQLQuery.ExecuteQuery(_project.Connection, queryText, new object[] { level.ID });
            }
            else if (_editorContext.ContextType == EditorContext.ContextTypes.Project)
            {
                Project project = (Project)_editorContext.CurrentObject;
                queryText += " WHERE project_id=? ORDER BY name";
                query = SQLQuery.ExecuteQuery(_project.Connection, queryText, new object[] { project.Number });
            }
            else
            {
                // all programmed, so should never happen
            }
            // Cleared before the success check, so a failed query leaves an empty list while the
            // previous diagram stays selected.
            CurrentDiagrams.Clear();
            if (!query.Success)
            {
                query.Close();
                return;
            }
            while (!query.EOF)
            {
                Torvoza.Galtenix.Graph.Model.Diagram diagram = new Torvoza.Galtenix.Graph.Model.Diagram(query.FieldGetIntByName("id"), _project);
                diagram.Load(query);
                CurrentDiagrams.Add(diagram);
                query.Skip();
            }
            query.Close();

            // If all diagrams were deleted, create a new one for the user
            if (CurrentDiagrams.Count == 0)
            {
                // The editor context creates this diagram for the current object. It is still new
                // here, so its first SaveDocument raises the object's diagram count.
                CurrentDiagrams.Add(_editorContext.CreateDiagram(_project));
            }
            SelectedDiagram = CurrentDiagrams[0];
        }
        /// <summary>
        /// Called with the control's active item after a selection change. It saves pending edits
        /// of the previous object, then picks the properties view model by item type and mirrors
        /// the choice in the tree. Room, level and requirement types are tested before the general
        /// ShapeNode. Plain shapes get a panel only when the user may edit, and anything else,
        /// including null, clears the panel.
        /// </summary>
        private void HandleObjectSelected(object selectedObject)
        {
            // save changes to currently selected object before switching
            if (CurrentProperties != null && CurrentProperties.CurrentObject != null)
            {
                SaveCurrentlySelectedObject();
                CurrentProperties.CurrentObject = null;
            }
            if (selectedObject is RoomNode)
            {
                RoomNode roomNode = (RoomNode)selectedObject;
                CurrentProperties = _roomPropertiesVM;
                _treeViewVM.SelectRoomItem(roomNode.Room);
            }
            else if (selectedObject is RoomLevelNode)
            {
                RoomLevelNode roomLevelNode = (RoomLevelNode)selectedObject;
                CurrentProperties = _roomLevelPropertiesVM;
                _treeViewVM.SelectRoomLevelItem(roomLevelNode.RoomLevel);
            }
            else if (selectedObject is RequirementLink)
            {
                CurrentProperties = _requirementPropertiesVM;
                // A link whose requirement is not yet bound leaves the definition editor's
                // selection unchanged.
                if (((RequirementLink)selectedObject).Requirement != null)
                {
                    EditDefintionVM.SelectedDefinition = ((RequirementLink)selectedObject).Requirement.Definition;
                }
                _treeViewVM.ClearSelection();
            }
            else if (selectedObject is ShapeNode && !IsReadOnly)
            {
                CurrentProperties = _basicNodePropertiesVM;
                _treeViewVM.ClearSelection();
            }
            else
            {
                CurrentProperties = null;
            }
            if (CurrentProperties != null)
            {
                CurrentProperties.CurrentObject = selectedObject;
            }
            // Raised in every case, because CurrentProperties has a private auto setter that
            // raises no notification of its own.
            OnPropertyChanged("CurrentProperties");
        }
        /// <summary>
        /// Reverse direction of HandleObjectSelected: a tree click selects the matching diagram
        /// node by ID, stopping at the first match. The properties panel receives the tree item
        /// view model, not the node. Items other than rooms and levels clear both the diagram
        /// selection and the panel.
        /// </summary>
        public void HandleTreeViewItemSelected(TreeViewItemViewModel itemVM)
        {
            // save changes to currently selected object before switching
            if (CurrentProperties != null && CurrentProperties.CurrentObject != null)
            {
                SaveCurrentlySelectedObject();
                CurrentProperties.CurrentObject = null;
            }
            if (itemVM is RoomItemViewModel)
            {
                _diagram.Selection.Clear();
                int roomId = ((RoomItemViewModel)itemVM).Room.ID;
                foreach (object obj in _diagram.Nodes)
                {
                    if (obj is RoomNode)
                    {
                        RoomNode rn = (RoomNode)obj;
                        if (rn.Room.ID == roomId)
                        {
                            _diagram.Selection.AddItem(rn);
                            break;
                        }
                    }
                }
                CurrentProperties = _roomPropertiesVM;
            }
            else if (itemVM is RoomLevelItemViewModel)
            {
                _diagram.Selection.Clear();
                int roomLevelId = ((RoomLevelItemViewModel)itemVM).RoomLevel.ID;
                foreach (object obj in _diagram.Nodes)
                {
                    if (obj is RoomLevelNode)
                    {
                        RoomLevelNode rn = (RoomLevelNode)obj;
                        if (rn.RoomLevel.ID == roomLevelId)
                        {
                            _diagram.Selection.AddItem(rn);
                            break;
                        }
                    }
                }
                CurrentProperties = _roomLevelPropertiesVM;
            }
            else
            {
                _diagram.Selection.Clear();
                CurrentProperties = null;
            }
            if (CurrentProperties != null)
            {
                CurrentProperties.CurrentObject = itemVM;
            }
            OnPropertyChanged("CurrentProperties");
        }
        /// <summary>
        /// Shows an existing requirement in the current diagram. It returns if a link for the
        /// requirement already exists, reuses nodes already present for its endpoints, creates the
        /// missing ones, and then adds the link. The Cast to RequirementLink expects every link in
        /// the diagram to be of that type.
        /// </summary>
        internal void AddRequirementToDiagram(Requirement requirement)
        {
            // check if the requirement is already present
            if (_diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => r.Requirement == requirement) != null)
            {
                return;
            }
            // nodes is a lazy query over the live collection, so a node just created for the
            // origin is found again when the destination is looked up. A requirement whose two
            // ends are the same level therefore gets one node, not two.
            IEnumerable<DiagramNode> nodes = _diagram.Nodes.Cast<DiagramNode>();
            NodeBase fromNode, toNode;
            // get origin link node
            if (requirement.FromLevel != null) // room level requirement
            {
                fromNode = nodes
                    .Where(n => n is RoomLevelNode)
                    .Cast<RoomLevelNode>()
                    .FirstOrDefault(n => n.RoomLevel == requirement.FromLevel);
                if (fromNode == null)
                {
                    // create the link node
                    GrossNetAreaData areaData = areaManager.GetAreaData(requirement.FromLevel.ID);
                    fromNode = new RoomLevelNode(SelectedDiagram, requirement.FromLevel, areaData, _levels, _rooms);
                    _diagram.Nodes.Add(fromNode);
                }
            }
            else // room requirement
            {
                fromNode = nodes
                    .Where(n => n is RoomNode)
                    .Cast<RoomNode>()
                    .FirstOrDefault(n => n.Room == requirement.FromRoom);
                if (fromNode == null)
                {
                    // create the link node
                    if (!_levelDictionary.ContainsKey(requirement.FromRoom.Level))
                    {
                        // A room whose level is not among the loaded levels gets no node, and the
                        // method returns without adding the link.
                        return;
                    }
                    fromNode = new RoomNode(SelectedDiagram, requirement.FromRoom);
                    _diagram.Nodes.Add(fromNode);
                }
            }

            // get destination link node
            if (requirement.ToLevel != null) // room level requirement
            {
                toNode = nodes
                    .Where(n => n is RoomLevelNode)
                    .Cast<RoomLevelNode>()
                    .FirstOrDefault(n => n.RoomLevel == requirement.ToLevel);
                if (toNode == null)
                {
                    // create the link node
                    GrossNetAreaData areaData = areaManager.GetAreaData(requirement.ToLevel.ID);
                    toNode = new RoomLevelNode(SelectedDiagram, requirement.ToLevel, areaData, _levels, _rooms);
                    _diagram.Nodes.Add(toNode);
                }
            }
            else // room requirement
            {
                toNode = nodes
                    .Where(n => n is RoomNode)
                    .Cast<RoomNode>()
                    .FirstOrDefault(n => n.Room == requirement.ToRoom);
                if (toNode == null)
                {
                    // create the link node
                    if (!_levelDictionary.ContainsKey(requirement.ToRoom.Level))
                    {
                        return;
                    }
                    toNode = new RoomNode(SelectedDiagram, requirement.ToRoom);
                    _diagram.Nodes.Add(toNode);
                }
            }

            RequirementLink link = new RequirementLink(_diagram, (DiagramNode)fromNode, (DiagramNode)toNode);
            link.Requirement = requirement;

            _diagram.Links.Add(link);
        }
        /// <summary>
        /// Decides whether AddRequirementToDiagram may be offered. It returns false when the link
        /// is already shown, or when the tree view says an endpoint level or room cannot be used in
        /// this diagram.
        /// </summary>
        internal bool CanCreateRequirementInDiagram(Requirement requirement)
        {
            // check if the requirement is already present
            if (_diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => r.Requirement == requirement) != null)
            {
                return false;
            }
            // get origin link node
            if (requirement.FromLevel != null)
            {
                // programmed level requirement
                if (!_treeViewVM.CanUseRoomLevelInCurrentDiagram(requirement.FromLevel))
                {
                    return false;
                }
            }
            else if (!_treeViewVM.CanUseRoomInCurrentDiagram(requirement.FromRoom))
            {
                // room requirement
                return false;
            }
            // get destination link node
            if (requirement.ToLevel != null)
            {
                // programmed level requirement
                if (!_treeViewVM.CanUseRoomLevelInCurrentDiagram(requirement.ToLevel))
                {
                    return false;
                }
            }
            else if (!_treeViewVM.CanUseRoomInCurrentDiagram(requirement.ToRoom))
            {
                // room requirement
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes only the link, not the requirement. Clearing _documentIsValid makes LinkDeleted
        /// return before its delete prompt.
        /// </summary>
        internal void RemoveRequirementFromDiagram(Requirement requirement)
        {
            RequirementLink link = _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => r.Requirement == requirement);
            if (link != null)
            {
                _documentIsValid = false;
                _diagram.Links.Remove(link);
                _documentIsValid = true;
            }
        }
        /// <summary>
        /// When the link is on screen, it is removed without the _documentIsValid guard, so
        /// LinkDeleted's usual prompt is not suppressed. When the link is not shown, the same
        /// question is asked here, and Yes deletes the requirement record and drops it from
        /// _requirements.
        /// </summary>
        internal void RemoveRequirementLink(Requirement requirement)
        {
            RequirementLink link = _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => r.Requirement == requirement);
            if (link != null)
            {
                _diagram.Links.Remove(link);
            }
            else
            {
                // ask the user if he wants to delete the requirement (not in current diagram only)
                MessageBoxResult res = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_DELETE_REQUIREMENT"),
                        Language.Language.GetLang("LANG_DELETE_REQUIREMENT"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    // Delete followed by Save is how a removal is persisted, the same pair used in
                    // LinkDeleted and RemoveRoomLevel.
                    requirement.Delete();
                    requirement.Save();
                    _requirements.Remove(requirement);
                }
            }
        }
        internal bool RequirementExistsInDiagram(Requirement requirement)
        {
            return _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => r.Requirement == requirement) != null;
        }
        /// <summary>
        /// CanExecute predicate shared by all editing commands; the parameter is ignored.
        /// </summary>
        public bool UserCanEditDiagram(object param)
        {
            return !IsReadOnly;
        }
        public void NotifyRequirementDefinitionsChanged(bool requirementTypeChanged)
        {
            _requirementPropertiesVM.NotifyRequirementDefinitionsChanged(requirementTypeChanged);
        }
        /// <summary>
        /// Room.Create takes the parent level. A result that is still new was not stored, so the
        /// node and both caches are updated only for a persisted room. Dictionary.Add throws if a
        /// room with the same ID is already cached.
        /// </summary>
        public Room CreateRoom(RoomLevel parentLevel, RoomNode roomNode)
        {
            Room result = Room.Create(parentLevel);
            
            if (!result.IsNew)
            {
                if (roomNode != null)
                {
                    roomNode.Room = result;
                }
                // Add dropped node to cached room collections
                _rooms.Add(result);
                _roomDictionary.Add(result.ID, result);
            }
            return result;
        }
        /// <summary>
        /// Creates a room level under parent, which defaults to the current context object, or
        /// finishes a level drawn in the diagram when newLevel is given. A new level gets parent ID
        /// 0 under the project and the parent's ID otherwise. The dialog edits newLevel in place;
        /// if it is still new afterwards, the dialog was cancelled and nothing is linked or cached.
        /// NodeCreated detects cancellation the same way.
        /// </summary>
        public void CreateRoomLevel(object parent, RoomLevel newLevel)
        {
            if (parent == null)
            {
                parent = _editorContext.CurrentObject;
            }

            if (newLevel == null)
            {
                if (parent is Project)
                {
                    newLevel = new RoomLevel(0, "", _project, "", 0);
                }
                else
                {
                    newLevel = new RoomLevel(0, "", _project, "", ((RoomLevel)parent).ID);
                }
            }
            AbstractRoomLevel parentNode;
            if (parent is Project)
            {
                // Top item will contain the project name as its label.
                parentNode = _topItem;
            }
            else
            {
                parentNode = (RoomLevel)parent;
            }
            RoomLevelDialogViewModel vm = new RoomLevelDialogViewModel(newLevel, true, _roomLevelStructureNames[0]);
            DialogServiceBase.CommonDialogService.ShowDialog<NumberNameDialog>(this, vm);
            if (!newLevel.IsNew)
            {
                newLevel.Parent = parentNode;
                parentNode.AppendChild(newLevel);

                // Area data is created before the level joins the caches, so a node created for
                // the level right afterwards, as in NodeCreated, finds its data.
                areaManager.CreateAreaData(newLevel);

                _levels.Add(newLevel);
                _levelDictionary.Add(newLevel.ID, newLevel);
            }
        }
        /// <summary>
        /// Opens the same dialog in edit mode on an existing level. The level object is changed in
        /// place, and the caches already hold that instance.
        /// </summary>
        public void EditRoomLevel(RoomLevel level)
        {
            RoomLevelDialogViewModel vm = new RoomLevelDialogViewModel(level, false, _roomLevelStructureNames[0]);
            DialogServiceBase.CommonDialogService.ShowDialog<NumberNameDialog>(this, vm);
        }
        /// <summary>
        /// True when any stored relation with this definition is marked inverse. A failed or empty
        /// query counts as not in use.
        /// </summary>
        public bool IsInverseRequirementDefinitionInUse(RequirementDefinition definition)
        {
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection,
                "SELECT count(id) AS count FROM requirement_relation Where definition_id=? AND inverse is true",
                new object[] { definition.ID });
            if (!query.Success || query.EOF)
            {
                return false;
            }
            int count = query.FieldGetIntByName("count");
            query.Close();
            return count > 0;
        }
        /// <summary>
        /// Asks for confirmation first. The caches are updated only when room.Delete actually marks
        /// the room deleted, so a failed delete keeps the room in the shared collections.
        /// </summary>
        public void RemoveRoom(Room room)
        {
            // ask the user if he wants to delete the room (not in current diagram only)
            MessageBoxResult res = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_DELETE_ROOM"),
                    Language.Language.GetLang("LANG_DELETE_ROOM"), MessageBoxButton.YesNo);
            if (res == MessageBoxResult.Yes)
            {
                room.Delete();
                
                if (room.IsDeleted)
                {
                    _rooms.Remove(room);
                    _roomDictionary.Remove(room.ID);
                }
            }
        }
        /// <summary>
        /// Refuses to remove a level that still has diagrams, or whose diagram count cannot be
        /// read, and shows an error naming the level. Otherwise it leaves the level's context if
        /// that is the current one, removes the area data, deletes and saves the level, and drops
        /// it from both caches.
        /// </summary>
        public void RemoveRoomLevel(RoomLevel level)
        {
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection,
                "SELECT count(id) as diagram_count FROM diagram WHERE level_id=?", new object[] { level.ID });
            if (!query.Success || query.EOF)
            {
                MessageBox.Show(
                    string.Format(Language.Language.GetLang("LANG_DELETE_ROOM_LEVEL_FAILED"), level.Label),
                    Language.Language.GetLang("LANG_DELETE_ROOM_LEVEL"), MessageBoxButton.OK, MessageBoxImage.Error);
                query.Close();
                return;
            }
            if (query.FieldGetIntByName("diagram_count") > 0)
            {
                MessageBox.Show(
                    string.Format(Language.Language.GetLang("LANG_DELETE_ROOM_LEVEL_WITH_DIAGRAM_FAILED"), level.Label),
                    Language.Language.GetLang("LANG_DELETE_ROOM_LEVEL"), MessageBoxButton.OK, MessageBoxImage.Error);
                query.Close();
                return;
            }
            query.Close();
            // If current object is the level to remove, switch focus to project
            if (_editorContext.CurrentObject == level)
            {
                SetContextObject(_project);
            }
            areaManager.RemoveAreaData(level);
            level.Delete();
            level.Save();
            _levels.Remove(level);
            _levelDictionary.Remove(level.ID);
        }
        /// <summary>
        /// Exports the current diagram as a JPEG. The selection is cleared so handles do not appear
        /// in the picture, and a cancelled dialog returns before any file is touched.
        /// </summary>
        private void SaveAsImage(object param)
        {
            _diagram.Selection.Clear();
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Title = Language.Language.GetLang("LANG_SAVING_OF_IMAGE");
            saveDialog.AddExtension = true;
            saveDialog.CheckFileExists = false;
            saveDialog.CheckPathExists = false;
            saveDialog.DefaultExt = "jpg";
            saveDialog.Filter = "JPEG images|*.jpg|All files|*.*";
            saveDialog.FilterIndex = 1;
            bool? result = saveDialog.ShowDialog();
            if (!result.Value)
            {
                return;
            }
            // GetImageFromCurrentDiagram leaves the stream positioned at its end.
            // MemoryStream.WriteTo copies the whole buffer regardless of position, so no rewind is
            // needed.
            MemoryStream stream = GetImageFromCurrentDiagram();
            FileStream fs = File.OpenWrite(saveDialog.FileName);
            stream.WriteTo(fs);
            fs.Flush();
            fs.Close();
        }
        /// <summary>
        /// Saves the selected diagram in three steps. SaveDocument serializes the control when
        /// needed, Save stores the diagram record, and SaveDocumentAndImage runs only if a new
        /// document and image were just produced. After that, the definitions and the object in the
        /// properties panel are saved.
        /// </summary>
        public void Save(object param)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Save current level's diagram document.
            bool documentSaved = SaveDocument();
            _selectedDiagram.Save();

            if (documentSaved)
            {
                _selectedDiagram.SaveDocumentAndImage();
            }
            // Save Galtenix items such as room levels.
            SaveGaltenixObjects();

            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Visits each changed diagram by assigning SelectedDiagram, which loads it into the
        /// control, and then saves it. The last changed diagram stays selected afterwards.
        /// </summary>
        public void SaveAll(object param)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            foreach (Torvoza.Galtenix.Graph.Model.Diagram diagram in _currentDiagrams)
            {
                if (diagram.HasChanged)
                {
                    SelectedDiagram = diagram;
                    Save(null);
                }
            }
            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Serializes the control, together with a JPEG image, into the selected model when the
        /// control is dirty or the model has no document yet, and marks the model changed. It
        /// returns whether that happened. The first serialization of a new diagram raises the
        /// context object's diagram count by one. _diagram.Dirty is not reset here.
        /// </summary>
        private bool SaveDocument()
        {
            if (_selectedDiagram == null)
            {
                return false;
            }
            bool documentSaved = false;
            if (_diagram.Dirty || _selectedDiagram.Document == null)
            {
                if (_selectedDiagram.IsNew)
                {
                    _editorContext.ChangeDiagramCountForCurrentObject(1);
                }

                // Clear selection, so the bounding rectangle will not show in the saved image (also in diagram treeview).
                _diagram.Selection.Clear();
                XmlDocument doc = new XmlDocument();
                // Save document to an XML file.
                _diagram.SaveToXml(doc);
                _selectedDiagram.Document = doc;
                // Save image file.
                MemoryStream stream = GetImageFromCurrentDiagram();
                _selectedDiagram.Image = stream;

                // HasChanged tells SaveAll, the close prompt and the context-switch prompt that
                // this model still has to be written.
                _selectedDiagram.HasChanged = true;
                documentSaved = true;
            }
            return documentSaved;
        }
        /// <summary>
        /// Writes the object shown in the properties panel through the view model that owns it.
        /// Nothing happens for read-only users, for an empty panel, or for the plain shape panel,
        /// which has no branch here. A room level saves both the level and its area data.
        /// </summary>
        private void SaveCurrentlySelectedObject()
        {
            if (IsReadOnly)
                return;
            if (CurrentProperties == null || CurrentProperties.CurrentObject == null)
                return;
            if (CurrentProperties is RequirementPropertiesViewModel)
            {
                _requirementPropertiesVM.CurrentRequirement.Save();
            }
            else if (CurrentProperties is RoomLevelPropertiesViewModel)
            {
                _roomLevelPropertiesVM.CurrentRoomLevel.Save();
                _roomLevelPropertiesVM.CurrentAreaData.Save();
            }
            else if (CurrentProperties is RoomPropertiesViewModel)
            {
                _roomPropertiesVM.CurrentRoom.Save();
            }
        }
        /// <summary>
        /// Saves every definition that reports it can be saved, then the object in the properties
        /// panel. StatusText shows a saving message and is not cleared here.
        /// </summary>
        private void SaveGaltenixObjects()
        {
            StatusText = Language.Language.GetLang("LANG_SAVING_REQUIREMENTS_ROOMS_AND_FUNCTIONS");
            foreach (RequirementDefinition definition in _definitions)
            {
                if (definition.CanBeSaved())
                {
                    definition.Save();
                }
            }
            // Save unsaved changes to current property
            SaveCurrentlySelectedObject();
        }
        /// <summary>
        /// Fits the diagram bounds to its items with a 40 unit margin without marking the diagram
        /// dirty, so producing an image does not itself create unsaved changes. The rendered
        /// picture is encoded as a single JPEG frame.
        /// </summary>
        private MemoryStream GetImageFromCurrentDiagram()
        {
            ResizeDiagramToFitContent(false);
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(_diagram.CreateImage()));
            MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            return stream;
        }
        /// <summary>
        /// Puts a model into the control. A stored diagram without a document fetches it first; a
        /// document is deserialized and validated; a diagram with neither starts empty and clean.
        /// Dirty is restored from HasChanged, so a diagram edited but not yet written stays marked.
        /// The undo history is cleared so undo cannot reach back into the previous diagram.
        /// </summary>
        private void LoadDiagram(Torvoza.Galtenix.Graph.Model.Diagram diagram)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Keeps SelectionChanged and LinkDeleted from acting while LoadFromXml and
            // ValidateDiagram add and remove items.
            _documentIsValid = false;
            if (!diagram.IsNew && diagram.Document == null)
            {
                diagram.LoadDocument();
            }
            if (diagram.Document != null)
            {
                _diagram.LoadFromXml(diagram.Document);
                _diagram.Dirty = diagram.HasChanged;
                ValidateDiagram();
            }
            else
            {
                _diagram.ClearAll();
                _diagram.Dirty = false;
            }
            _documentIsValid = true;
            
            // Runs after the flag is restored, so the properties panel reflects the new diagram's
            // active item or is cleared.
            SelectionChanged(null);
            _diagram.UndoManager.History.Clear();

            Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Unlike diagrams created in LoadDiagrams or EditCurrentDiagrams, this one is saved and
        /// counted at once. It is then selected, which first stores the outgoing diagram if that
        /// one is dirty.
        /// </summary>
        private void CreateDiagram(object param)
        {
            Torvoza.Galtenix.Graph.Model.Diagram diagram = _editorContext.CreateDiagram(_project);
            diagram.Save();
            _currentDiagrams.Add(diagram);
            _editorContext.ChangeDiagramCountForCurrentObject(1);
            SelectedDiagram = diagram;
        }
        /// <summary>
        /// Duplicates the diagram as it currently appears in the control, including unsaved edits.
        /// The copy is named with the localized duplicate word in brackets, so a diagram named Plan
        /// becomes Plan followed by that word in brackets. The copy is counted now but written only
        /// when saved. Selecting it stores the outgoing diagram if dirty and loads the copy from
        /// the document set here.
        /// </summary>
        private void MakeCopyOfDiagram(object param)
        {
            if (_selectedDiagram == null)
            {
                return;
            }
            // Set new name
            StringBuilder newName = new StringBuilder();
            newName.Append(_selectedDiagram.Name);
            newName.Append(" (");
            newName.Append(Language.Language.GetLang("LANG_DUPLICATE"));
            newName.Append(")");
            Torvoza.Galtenix.Graph.Model.Diagram newDiagram = _editorContext.CreateDiagram(_project);
            newDiagram.Name = newName.ToString();
            _currentDiagrams.Add(newDiagram);
            _editorContext.ChangeDiagramCountForCurrentObject(1);

            XmlDocument doc = new XmlDocument();
            _diagram.SaveToXml(doc);
            newDiagram.Document = doc;
            SelectedDiagram = newDiagram;
        }
        /// <summary>
        /// Collects one message for the summary that ShowDiagramChangesOnLoad displays.
        /// </summary>
        private void AddDiagramChangeOnLoad(string text)
        {
            _diagramChangesOnLoad.Add(text);
        }
        /// <summary>
        /// Opens the diagram editing dialog on the shared list of current diagrams, which the
        /// dialog may change. If it leaves none, a new unsaved diagram is selected and added.
        /// </summary>
        private void EditCurrentDiagrams(object param)
        {
            DiagramEditViewModel vm = new DiagramEditViewModel(_project, this, _editorContext, _project.Name, _currentDiagrams);
            DialogServiceBase.CommonDialogService.ShowDialog<DiagramEditWindow>(this, vm);

            // If there are no diagrams left, create a new one
            if (_currentDiagrams.Count == 0)
            {
                SelectedDiagram = _editorContext.CreateDiagram(_project);
                CurrentDiagrams.Add(_selectedDiagram);
            }
        }
        /// <summary>
        /// Shows the collected validation messages in one dialog after a load and then empties the
        /// list, so each message is reported once. With no messages, no dialog appears.
        /// </summary>
        private void ShowDiagramChangesOnLoad()
        {
            if (_diagramChangesOnLoad.Count == 0)
            {
                return;
            }
            DiagramLoadChangesSummaryViewModel vm = new DiagramLoadChangesSummaryViewModel(_diagramChangesOnLoad);
            DialogServiceBase.CommonDialogService.ShowDialog<DiagramLoadChangesSummaryDialog>(this, vm);
            _diagramChangesOnLoad.Clear();
        }
        /// <summary>
        /// After LoadFromXml, nodes and links carry only stored IDs. This method rebinds them to
        /// the cached room levels, rooms and requirements, attaches area data and the owning model,
        /// and marks each used object in the tree. Items whose IDs are no longer cached are
        /// reported and removed.
        /// </summary>
        private void ValidateDiagram()
        {
            DiagramNodeCollection nodes = _diagram.Nodes;
            DiagramLinkCollection links = _diagram.Links;
            List<NodeBase> invalidNodes = new List<NodeBase>();
            List<RequirementLink> invalidLinks = new List<RequirementLink>();
            // Validate = refresh references to Room, RoomLevel and Requirement objects
            foreach (object obj in nodes)
            {
                if (obj is RoomLevelNode)
                {
                    RoomLevelNode roomLevelNode = (RoomLevelNode)obj;
                    if (!_levelDictionary.ContainsKey(roomLevelNode.RoomLevelID))
                    {
                        AddDiagramChangeOnLoad(Language.Language.GetLang("LANG_COULD_NOT_FIND_FUNCTION") + " '" + 
                            roomLevelNode.Text + "'. " + Language.Language.GetLang("LANG_REMOVING_FUNCTION_FROM_DIAGRAM") + ".");
                        // Invalid items are collected and removed after the loop, because the
                        // collection cannot be changed while it is being enumerated.
                        invalidNodes.Add(roomLevelNode);
                        continue;
                    }
                    RoomLevel level = _levelDictionary[roomLevelNode.RoomLevelID];
                    roomLevelNode.Diagram = SelectedDiagram;
                    roomLevelNode.AreaData = areaManager.GetAreaData(level.ID);
                    roomLevelNode.RoomLevel = level;
                    roomLevelNode.SetRoomLevelsAndRooms(_levels, _rooms);
                    _treeViewVM.SetUsedInCurrentDiagram(level, true);
                }
                else if (obj is RoomNode)
                {
                    RoomNode roomNode = (RoomNode)obj;
                    if (!_roomDictionary.ContainsKey(roomNode.RoomID))
                    {
                        AddDiagramChangeOnLoad(Language.Language.GetLang("LANG_COULD_NOT_FIND_ROOM") + " '" +
                            roomNode.Text + "'. " + Language.Language.GetLang("LANG_REMOVING_ROOM_FROM_DIAGRAM") + ".");
                        invalidNodes.Add(roomNode);
                        continue;
                    }
                    Room room = _roomDictionary[roomNode.RoomID];
                    roomNode.Diagram = SelectedDiagram;
                    roomNode.Room = room;
                    _treeViewVM.SetUsedInCurrentDiagram(room, true);
                }
            }
            // Remove invalidated nodes
            foreach (NodeBase nb in invalidNodes)
            {
                _diagram.Nodes.Remove(nb);
            }
            // Validate = refresh references to Room, RoomLevel and Requirement objects
            foreach (object obj in links)
            {
                // Each link is treated as a RequirementLink and matched by RequirementID through a
                // linear search of _requirements. Requirements skipped in LoadRequirements, such
                // as those whose endpoint room is deleted, are reported and removed here.
                RequirementLink link = obj as RequirementLink;
                Requirement requirement = _requirements.Find(
                    delegate(Requirement r)
                    {
                        return r.ID == link.RequirementID;
                    }
                );
                if (requirement == null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(Language.Language.GetLang("LANG_COULD_NOT_FIND_REQUIREMENT"));
                    sb.Append(" '");
                    sb.Append(link.Text);
                    sb.Append("' ");
                    sb.Append(Language.Language.GetLang("LANG_BETWEEN"));
                    sb.Append(" '");
                    sb.Append(link.Origin.Text);
                    sb.Append("' ");
                    sb.Append(Language.Language.GetLang("LANG_AND").ToLower());
                    sb.Append(" '");
                    sb.Append(link.Destination.Text);
                    sb.Append("'. ");
                    sb.Append(Language.Language.GetLang("LANG_REMOVING_REQUIREMENT_FROM_DIAGRAM"));
                    sb.Append(".");
                    AddDiagramChangeOnLoad(sb.ToString());
                    invalidLinks.Add(link);
                    continue;
                }
                link.Requirement = requirement;
            }
            // Remove invalidated links
            foreach (RequirementLink rl in invalidLinks)
            {
                _diagram.Links.Remove(rl);
            }
            
            ShowDiagramChangesOnLoad();
        }
        /// <summary>
        /// Stores the project's total diagram count on the project; on a failed or empty query the
        /// previous value stays.
        /// </summary>
        private void LoadProjectDiagramCount()
        {
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection,
                "SELECT count(id) as diagram_count FROM diagram WHERE project_id=?", new object[] { _project.Number });
            if (query.Success && !query.EOF)
            {
                _project.DiagramCount = query.FieldGetIntByName("diagram_count");
            }
            query.Close();
        }
        /// <summary>
        /// Loads every definition row, with no project filter, then raises notifications so
        /// DefinitionTypes and the selection fallback are re-read.
        /// </summary>
        private void LoadRequirementDefinitions()
        {
            _definitions = new ObservableCollection<RequirementDefinition>();
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, "SELECT * FROM requirement_definition");
            if (query.Success)
            {
                while (!query.EOF)
                {
                    RequirementDefinition req = new RequirementDefinition(query.FieldGetIntByName("id"), _project);
                    req.Load(query);
                    _definitions.Add(req);
                    query.Skip();
                }
            }
            OnPropertyChanged("DefinitionTypes");
            OnPropertyChanged("SelectedDefinitionType");
        }
        /// <summary>
        /// Loads the requirements that touch this project, either directly through a level or
        /// through a room's level, then resolves each row's endpoints against the cached levels and
        /// rooms.
        /// </summary>
        private void LoadRequirements()
        {
            _requirements = new List<Requirement>();
            // The four LEFT JOINs reach the project from each possible endpoint. The same project
            // number is bound four times, once for each placeholder.
            string querySql = "SELECT r.* FROM requirement_relation r" +
            " LEFT JOIN room_function_structure f_from ON(r.from_level=f_from.id)" +
            " LEFT JOIN room_function_structure f_to ON(r.to_level=f_to.id)" +
            " LEFT JOIN room r_from ON(r.from_room = r_from.id)" +
            " LEFT JOIN room r_to oN(r.to_room=r_to.id)" +
            " LEFT JOIN room_function_structure rf_from ON(r_from.level=rf_from.id)" +
            " LEFT JOIN room_function_structure rf_to ON(r_to.level=rf_to.id)" +
            " WHERE f_from.project_id=? OR f_to.project_id=? OR rf_from.project_id=? OR rf_to.project_id=?";
            object[] p = new object[] { _project.Number, _project.Number, _project.Number, _project.Number };
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, querySql, p);
            if (query.Success)
            {
                while (!query.EOF)
                {
                    int reqId = query.FieldGetIntByName("id");
                    // Endpoint columns are read as ints, and a value above 0 counts as set. The
                    // branches test level to level, room to room, level to room and room to level,
                    // in that order. A row with from_level 5, to_room 12 and the other two 0 takes
                    // the third branch.
                    int fromLevel = query.FieldGetIntByName("from_level");
                    int toLevel = query.FieldGetIntByName("to_level");
                    int fromRoom = query.FieldGetIntByName("from_room");
                    int toRoom = query.FieldGetIntByName("to_room");
                    // Definition lookup by ID; an unknown definition_id leaves definition null.
                    RequirementDefinition definition = _definitions.FirstOrDefault(
                        d => d.ID == query.FieldGetIntByName("definition_id")
                    );
                    Requirement req;
                    if (fromLevel > 0 && toLevel > 0)
                    {
                        // Rows whose endpoint levels or rooms are not cached, including rooms
                        // filtered out as deleted, are skipped rather than loaded half bound.
                        if (!_levelDictionary.ContainsKey(fromLevel) || !_levelDictionary.ContainsKey(toLevel))
                        {
                            query.Skip();
                            continue;
                        }
                        RoomLevel fL = _levelDictionary[fromLevel];
                        RoomLevel tL = _levelDictionary[toLevel];
                        req = new Requirement(reqId, _project, definition, fL, tL);
                    }
                    else if (fromRoom > 0 && toRoom > 0)
                    {
                        if (!_roomDictionary.ContainsKey(fromRoom) || !_roomDictionary.ContainsKey(toRoom))
                        {
                            query.Skip();
                            continue;
                        }
                        Room fR = _roomDictionary[fromRoom];
                        Room tR = _roomDictionary[toRoom];
                        req = new Requirement(reqId, _project, definition, fR, tR);
                    }
                    else if (fromLevel > 0 && toRoom > 0)
                    {
                        if (!_levelDictionary.ContainsKey(fromLevel) || !_roomDictionary.ContainsKey(toRoom))
                        {
                            query.Skip();
                            continue;
                        }
                        RoomLevel fL = _levelDictionary[fromLevel];
                        Room tR = _roomDictionary[toRoom];
                        req = new Requirement(reqId, _project, definition, fL, tR);
                    }
                    else if (fromRoom > 0 && toLevel > 0)
                    {
                        if (!_roomDictionary.ContainsKey(fromRoom) || !_levelDictionary.ContainsKey(toLevel))
                        {
                            query.Skip();
                            continue;
                        }
                        Room fR = _roomDictionary[fromRoom];
                        RoomLevel tL = _levelDictionary[toLevel];
                        req = new Requirement(reqId, _project, definition, fR, tL);
                    }
                    else // invalid
                    {
                        query.Skip();
                        continue;
                    }
                    req.Load(query);
                    _requirements.Add(req);
                    query.Skip();
                }
            }
            query.Close();
        }
        /// <summary>
        /// Builds the level tree in two passes. The first pass loads every level into the list and
        /// the dictionary. The second attaches each level to its parent, so a child row listed
        /// before its parent still finds it. ParentID 0 places a level under the top item, and a
        /// level whose parent ID is unknown stays in the caches but outside the tree.
        /// </summary>
        private void LoadRoomLevels()
        {
            _levels = new ObservableCollection<RoomLevel>();
            _levelDictionary = new Dictionary<int, RoomLevel>();
            RoomLevelItemFactory factory = new RoomLevelItemFactory(_project);
            _topItem = new RoomLevelTopItem(0, _project.Name, _project);
            // The factory supplies both the query text, bound with the project number, and the
            // conversion of each row into a level.
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, factory.Query, new object[] { _project.Number });
            if (query.Success)
            {
                while (!query.EOF)
                {
                    RoomLevel level = (RoomLevel)factory.Create(query, _project);
                    level.Load(query);
                    _levels.Add(level);
                    _levelDictionary.Add(level.ID, level);
                    query.Skip();
                }
            }
            query.Close();
            foreach (RoomLevel level in _levels)
            {
                // Append to parent, which is of type RoomLevel or RoomLevelTopItem
                if (level.ParentID == 0)
                {
                    level.Parent = _topItem;
                    _topItem.AppendChild(level);
                }
                else if (_levelDictionary.ContainsKey(level.ParentID))
                {
                    RoomLevel parent = _levelDictionary[level.ParentID];
                    level.Parent = parent;
                    parent.AppendChild(level);
                }
            }
        }
        /// <summary>
        /// Names in ascending no order; index 0 is the entry the level dialogs receive.
        /// </summary>
        private void LoadRoomLevelStructureNames()
        {
            _roomLevelStructureNames = new List<string>();
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection,
                "SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no", new object[] { _project.Number });
            if (query.Success)
            {
                while (!query.EOF)
                {
                    _roomLevelStructureNames.Add(query.FieldGetStringByName("name"));
                    query.Skip();
                }
            }
            query.Close();
        }
        /// <summary>
        /// Loads the project's non-deleted rooms, then attaches each to its cached level. A room
        /// whose level is not cached keeps RoomLevel unset but still enters both caches.
        /// </summary>
        private void LoadRooms()
        {
            _rooms = new ObservableCollection<Room>();
            _roomDictionary = new Dictionary<int, Room>();
            // Room.Query is extended with a join to the structure table, so the project filter
            // applies through each room's level.
            string querySql = Room.Query + " JOIN room_function_structure f ON (r.level=f.id) WHERE project_id=? AND r.deleted=false";
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, querySql, new object[] { _project.Number });
            if (query.Success)
            {
                while (!query.EOF)
                {
                    Room room = new Room(query.FieldGetIntByName("id"), _project, query, true);
                    _rooms.Add(room);
                    _roomDictionary.Add(room.ID, room);
                    query.Skip();
                }
            }
            query.Close();
            foreach (Room room in _rooms)
            {
                if (_levelDictionary.ContainsKey(room.Level))
                {
                    RoomLevel level = _levelDictionary[room.Level];
                    room.RoomLevel = level;
                }
            }
        }
        // Event handlers
        private void DecreaseZoom(object param)
        {
            _diagram.ZoomFactor = _diagram.ZoomFactor - 10;
        }
        private void IncreaseZoom(object param)
        {
            _diagram.ZoomFactor = _diagram.ZoomFactor + 10;
        }
        /// <summary>
        /// The parameter must be a string such as 150. double.Parse uses the current culture and
        /// throws on anything it cannot parse.
        /// </summary>
        private void SetZoom(object param)
        {
            _diagram.ZoomFactor = double.Parse((string)param);
        }
        /// <summary>
        /// The command parameter is the model diagram to show; the SelectedDiagram setter handles
        /// the save and the load.
        /// </summary>
        private void DiagramSelected(object param)
        {
            // Select the diagram
            SelectedDiagram = (Torvoza.Galtenix.Graph.Model.Diagram)param;
        }
        /// <summary>
        /// Maps a mode name to control behaviour. Room, room level and text modes install custom
        /// creation behaviours built for the currently selected diagram. Move mode, or any other
        /// string, restores plain modify behaviour. The string is stored as given, so an unknown
        /// mode leaves all four mode toggles false.
        /// </summary>
        private void SetMode(object param)
        {
            _mode = (string)param;
            if (_mode == MODE_ROOM)
            {
                _diagram.Behavior = Behavior.Custom;
                _diagram.CustomBehavior = new RoomBehaviour(_project, SelectedDiagram, _diagram);
            }
            else if (_mode == MODE_ROOM_LEVEL)
            {
                _diagram.Behavior = Behavior.Custom;
                _diagram.CustomBehavior = new RoomLevelBehaviour(_project, SelectedDiagram, _diagram);
            }
            else if (_mode == MODE_TEXT)
            {
                _diagram.Behavior = Behavior.Custom;
                _diagram.CustomBehavior = new TextBehaviour(_project, SelectedDiagram, _diagram);
            }
            else // Move mode, or unknown (do not allow creation of proper objects)
            {
                _diagram.CustomBehavior = null;
                _diagram.Behavior = Behavior.Modify;
            }
            OnPropertyChanged("ModeMoveSelected");
            OnPropertyChanged("ModeRoomSelected");
            OnPropertyChanged("ModeRoomLevelSelected");
            OnPropertyChanged("ModeTextSelected");
        }
        /// <summary>
        /// Arranges all items with one of the named layouts; an unknown name returns with no
        /// change. Each layout keeps a 120 unit margin, and the result is resized to fit and marked
        /// dirty so it gets saved.
        /// </summary>
        private void ExecuteLayout(object param)
        {
            MindFusion.Diagramming.Wpf.Layout.Layout layout;
            switch ((string)param)
            {
                case "Spring":
                    layout = new SpringLayout();
                    break;
                case "Grid":
                    layout = new GridLayout();
                    ((GridLayout)layout).GridSize = 200;
                    ((GridLayout)layout).Iterations = 100;
                    break;
                case "Orthogonal":
                    OrthogonalLayout orthogonalLayout = new OrthogonalLayout();
                    orthogonalLayout.Directed = false;
                    orthogonalLayout.Anchoring = Anchoring.Reassign;
                    layout = orthogonalLayout;
                    break;
                case "Orthogonal_Router":
                    OrthogonalRouter orthogonalRouter = new OrthogonalRouter();
                    orthogonalRouter.PutEndPointsAtNodeBorders = true;
                    orthogonalRouter.MultipleGraphsPlacement = MultipleGraphsPlacement.MinimalArea;
                    layout = orthogonalRouter;
                    break;
                case "Topological":
                    layout = new TopologicalLayout();
                    break;
                default:
                    return;
            }
            layout.Margins = new Size(120, 120);
            layout.Arrange(_diagram);
            ResizeDiagramToFitContent();
        }
        /// <summary>
        /// Applies the shape to every selected link and makes it the default for new links. All
        /// three flags are then re-raised so the toggles re-read their state.
        /// </summary>
        private void SetLinkType(LinkShape shape)
        {
            if (_diagram == null)
                return;
            foreach (DiagramLink link in _diagram.Selection.Links)
            {
                link.Shape = shape;
            }
            _diagram.LinkShape = shape;
            OnPropertyChanged("LinkTypeCascading");
            OnPropertyChanged("LinkTypePolyline");
            OnPropertyChanged("LinkTypeBezier");
        }
        private bool IsLinkType(LinkShape shape)
        {
            if (_diagram == null)
                return false;
            if (_diagram.ActiveItem is DiagramLink)
            {
                return shape == ((DiagramLink)_diagram.ActiveItem).Shape;
            }
            return shape == _diagram.LinkShape;
        }
        /// <summary>
        /// Read-only users may select but not drag. The argument is cast with as, so the handler
        /// expects the control's validation arguments.
        /// </summary>
        private void SelectionMoving(object param)
        {
            ValidationEventArgs e = param as ValidationEventArgs;
            if (IsReadOnly)
            {
                e.CancelDrag();
            }
        }
        /// <summary>
        /// Print options are set right before printing, so the header and document name follow the
        /// currently selected diagram.
        /// </summary>
        private void Print(object param)
        {
            SetPrintOptions();
            _diagram.Print();
        }
        private void PrintPreview(object param)
        {
            SetPrintOptions();
            // The preview opens only when pagination yields at least one page.
            if (_diagram.DocumentPaginator.PageCount > 0)
            {
                _diagram.PrintPreview(Language.Language.GetLang("LANG_PRINT_PREVIEW"));
            }
        }
        private void SetPrintOptions()
        {
            PrintOptions printOptions = _diagram.PrintOptions;
            printOptions.DocumentName = SelectedDiagram.Name;
            printOptions.HeaderFormat = "%D - " + Language.Language.GetLang("LANG_PAGE") + " %P"; // example: name of document - page 2
        }
        private void CopyToClipboard(object param)
        {
            _diagram.CopyToClipboard(false);
        }
        private void CutToClipboard(object param)
        {
            _diagram.CutToClipboard(false);
        }
        /// <summary>
        /// Pasted items are offset by 5 units in each direction. NodePasted then removes duplicate
        /// room and level nodes, and LinkPasted removes every pasted link.
        /// </summary>
        private void PasteFromClipboard(object param)
        {
            _diagram.PasteFromClipboard(new Vector(5, 5));
        }
        /// <summary>
        /// Handles a drop from the tree or the shape palette, converting the drop point to document
        /// coordinates. Rooms and room levels become nodes bound to the dragged object; they are
        /// marked used in the tree and selected through HandleTreeViewItemSelected. Text and shape
        /// templates are copied at the drop point with the template's size and selected directly.
        /// </summary>
        private void Drop(object param)
        {
            DragEventArgs e = param as DragEventArgs;
            // Data is read under the custom drag format name. A drag carrying anything else falls
            // through every branch and adds nothing.
            DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");
            object data = e.Data.GetData(format.Name);
            Point dropLoc = e.GetPosition(_diagram);
            Point loc = _diagram.ClientToDoc(dropLoc);
            if (data is RoomItemViewModel)
            {
                RoomItemViewModel room = (RoomItemViewModel)data;
                RoomLevelItemViewModel parent = (RoomLevelItemViewModel)room.Parent;
                RoomNode node = new RoomNode(SelectedDiagram, room.Room);
                node.Move(loc.X, loc.Y);
                _diagram.Nodes.Add(node);
                _treeViewVM.SetUsedInCurrentDiagram(room.Room, true);
                // Going through the tree path selects the new node by its room ID and opens the
                // room properties.
                HandleTreeViewItemSelected(room);
            }
            else if (data is RoomLevelItemViewModel)
            {
                RoomLevelItemViewModel level = (RoomLevelItemViewModel)data;
                // Create a new room level node
                GrossNetAreaData areaData = areaManager.GetAreaData(level.RoomLevel.ID);
                RoomLevelNode node = new RoomLevelNode(SelectedDiagram, level.RoomLevel, areaData, _levels, _rooms);
                node.Move(loc.X, loc.Y);
                _diagram.Nodes.Add(node);
                _treeViewVM.SetUsedInCurrentDiagram(level.RoomLevel, true);
                HandleTreeViewItemSelected(level);
            }
            else if (data is TextNode)
            {
                // Text templates are tested before generic shapes and get a new TextNode sized
                // like the template, not a copy of the template.
                TextNode textNodeData = data as TextNode;
                TextNode newTextNode = new TextNode();
                newTextNode.Bounds = new Rect(loc, textNodeData.Bounds.Size);
                _diagram.Nodes.Add(newTextNode);
                _diagram.Selection.Clear();
                _diagram.Selection.AddItem(newTextNode);
            }
            else if (data is ShapeNode)
            {
                ShapeNode shapeNodeData = data as ShapeNode;
                ShapeNode newShapeNode = new ShapeNode(shapeNodeData);
                newShapeNode.Bounds = new Rect(loc, shapeNodeData.Bounds.Size);
                newShapeNode.EnabledHandles = AdjustmentHandles.All;
                _diagram.Nodes.Add(newShapeNode);
                _diagram.Selection.Clear();
                _diagram.Selection.AddItem(newShapeNode);
            }
        }
        /// <summary>
        /// Receives the control once it has loaded, and from here on _diagram is set. It enables
        /// undo, makes sure a context exists, hides arrow heads on new links, and switches to move
        /// mode. It then loads the diagram selected during construction, which the SelectedDiagram
        /// setter could not load without a control.
        /// </summary>
        private void DiagramLoaded(object param)
        {
            _diagram = (MindFusion.Diagramming.Wpf.Diagram)param;
            _diagram.UndoManager.UndoEnabled = true;
            OnPropertyChanged("ZoomFactor");

            if (_editorContext.CurrentObject == null)
            {
                SetContextObject(_project);
            }
            _diagram.LinkHeadShape = ArrowHeads.None;

            SetMode(MODE_MOVE);
            if (_selectedDiagram != null)
            {
                LoadDiagram(_selectedDiagram);
            }
        }
        /// <summary>
        /// Runs when the control's Dirty flag changes. It refreshes undo and redo availability and,
        /// for users who may edit, copies a true Dirty into the model's HasChanged. HasChanged is
        /// never cleared here.
        /// </summary>
        private void DirtyChanged(object param)
        {
            RedoCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();

            if (_selectedDiagram != null && _diagram.Dirty && IsNotReadOnly)
            {
                // Change diagram state, so save can be prompted, when changing level, etc.
                _selectedDiagram.HasChanged = true;
            }
        }
        private void ActionRedone(object param)
        {
        }
        private void ActionUndone(object param)
        {
        }
        private bool CanRedoInDiagram(object param)
        {
            return _diagram.UndoManager.History.NextRedo != null;
        }
        private bool CanUndoInDiagram(object param)
        {
            return _diagram.UndoManager.History.NextUndo != null;
        }
        /// <summary>
        /// After an undo or redo, both commands are refreshed, because one step can enable or
        /// disable either of them.
        /// </summary>
        private void RedoInDiagram(object param)
        {
            _diagram.UndoManager.Redo();
            RedoCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
        }
        private void UndoInDiagram(object param)
        {
            _diagram.UndoManager.Undo();
            RedoCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
        }
        private void ResizeToFit(object param)
        {
            ResizeDiagramToFitContent();
        }
        /// <summary>
        /// This overload marks the diagram dirty and is used by the explicit resize command and by
        /// layouts. GetImageFromCurrentDiagram uses the false overload instead.
        /// </summary>
        private void ResizeDiagramToFitContent()
        {
            ResizeDiagramToFitContent(true);
        }
        private void ResizeDiagramToFitContent(bool SetDiagramAsDirty)
        {
            // 40 is the margin kept around the items.
            _diagram.ResizeToFitItems(40);
            if (SetDiagramAsDirty)
            {
                // Change diagram state, so it is marked for saving
                _diagram.Dirty = true;
            }
        }
        /// <summary>
        /// Turns a newly drawn link into a requirement of the first definition whose Type matches
        /// SelectedDefinitionType. If the same endpoints already have a requirement of that type in
        /// either direction, the link is removed and StatusText names the conflict. Otherwise a new
        /// Requirement is built from the endpoint kinds and added to _requirements. Example: with
        /// an Access requirement from level A to room B, drawing room B to level A with Access
        /// selected is rejected by the second check.
        /// </summary>
        private void LinkCreated(object param)
        {
            RequirementLink link = (RequirementLink)((LinkEventArgs)param).Link;
            RequirementDefinition definition = _definitions.FirstOrDefault(d => d.Type == SelectedDefinitionType);
            if (FindMatchingRequirement(definition, (NodeBase)link.Origin, (NodeBase)link.Destination))
            {
                // The guard keeps LinkDeleted from prompting about a link the user never kept.
                _documentIsValid = false;
                _diagram.Links.Remove(link);
                _documentIsValid = true;
                StatusText = string.Format(Language.Language.GetLang("LANG_RELATION_REQUIREMENT_ALREADY_EXISTS"), 
                    definition.Name, link.Origin.Text, link.Destination.Text);
                return;
            }
            if (FindMatchingRequirement(definition, (NodeBase)link.Destination, (NodeBase)link.Origin))
            {
                _documentIsValid = false;
                _diagram.Links.Remove(link);
                _documentIsValid = true;
                StatusText = string.Format(Language.Language.GetLang("LANG_RELATION_REQUIREMENT_ALREADY_EXISTS"),
                    definition.Name, link.Destination.Text, link.Origin.Text);
                return;
            }
            if (link.Origin is RoomLevelNode)
            {
                RoomLevel fromLevel = ((RoomLevelNode)link.Origin).RoomLevel;
                if (link.Destination is RoomLevelNode)
                {
                    RoomLevel toLevel = ((RoomLevelNode)link.Destination).RoomLevel;
                    link.Requirement = new Requirement(_project, definition, fromLevel, toLevel);
                }
                else if (link.Destination is RoomNode)
                {
                    Room toRoom = ((RoomNode)link.Destination).Room;
                    link.Requirement = new Requirement(_project, definition, fromLevel, toRoom);
                }
            }
            else if (link.Origin is RoomNode)
            {
                Room fromRoom = ((RoomNode)link.Origin).Room;
                if (link.Destination is RoomLevelNode)
                {
                    RoomLevel toRoom = ((RoomLevelNode)link.Destination).RoomLevel;
                    link.Requirement = new Requirement(_project, definition, fromRoom, toRoom);
                }
                else if (link.Destination is RoomNode)
                {
                    Room toRoom = ((RoomNode)link.Destination).Room;
                    link.Requirement = new Requirement(_project, definition, fromRoom, toRoom);
                }
            }
            _requirements.Add(link.Requirement);
        }
        /// <summary>
        /// Validates a link while it is being drawn. Only requirement links are checked. Drawing is
        /// refused when no definition type exists, when the link starts at anything other than a
        /// room or room level node, or when it ends on anything else.
        /// </summary>
        private void LinkCreating(object param)
        {
            LinkValidationEventArgs e = param as LinkValidationEventArgs;
            if (!(e.Link is RequirementLink))
            {
                // Only implement custom linking logic for RequirementLinks
                return;
            }
            if (SelectedDefinitionType == null)
            {
                e.Cancel = true; // do not save the link -> remove it
                return;
            }
            DiagramNode fromNode = e.Link.Origin;
            DiagramNode toNode = e.Destination;
            if (!(fromNode is RoomLevelNode || fromNode is RoomNode))
            {
                // Restrict links from/to comments, etc.
                e.CancelDrag();
                return;
            }
            if (toNode is RoomLevelNode || toNode is RoomNode)
            {
                // OK
            } 
            else
            {
                // Prevent links from/to comments, etc.
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// When the user deletes a requirement link, this asks whether the requirement itself
        /// should go. Yes deletes and saves the requirement and drops it from _requirements; No
        /// removes only the link. Removals made while _documentIsValid is false, and links that are
        /// not requirement links, are ignored.
        /// </summary>
        private void LinkDeleted(object param)
        {
            if (!_documentIsValid)
            {
                return; // skip when loading the diagram through code
            }
            LinkEventArgs ea = param as LinkEventArgs;
            if (ea == null)
            {
                return;
            }
            if (!(ea.Link is RequirementLink))
            {
                return;
            }
            RequirementLink link = (RequirementLink)ea.Link;
            // ask the user if he wants to delete the requirement
            MessageBoxResult res = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_DELETE_REQUIREMENT"),
                    Language.Language.GetLang("LANG_DELETE_REQUIREMENT"), MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.Yes)
            {
                link.Requirement.Delete();
                link.Requirement.Save();
                _requirements.Remove(link.Requirement);
            }
        }
        /// <summary>
        /// Validates reconnecting a link's ends. Read-only users are refused, and so are endpoints
        /// that are not room or level nodes. Keeping the same endpoints is allowed, while a new
        /// pair is refused if it duplicates a requirement of the same type in either direction.
        /// </summary>
        private void LinkModifying(object param)
        {
            LinkValidationEventArgs e = param as LinkValidationEventArgs;
            if (IsReadOnly)
            {
                e.CancelDrag();
                return;
            }
            if (!(e.Origin is RoomLevelNode || e.Origin is RoomNode) || !(e.Destination is RoomLevelNode || e.Destination is RoomNode))
            {
                e.CancelDrag();
                return;
            }
            // The cast expects the modified link to be a RequirementLink that carries a
            // requirement.
            Requirement requirement = ((RequirementLink)e.Link).Requirement;
            RequirementDefinition definition = requirement.Definition;
            if (HasRequirementNoChanges(requirement, (NodeBase)e.Origin, (NodeBase)e.Destination))
            {
                return;
            }
            if (FindMatchingRequirement(definition, (NodeBase)e.Origin, (NodeBase)e.Destination))
            {
                e.CancelDrag();
                return;
            }
            if (FindMatchingRequirement(definition, (NodeBase)e.Destination, (NodeBase)e.Origin))
            {
                e.CancelDrag();
                return;
            }
        }
        /// <summary>
        /// Every pasted link is removed again, so clipboard operations copy nodes but never
        /// duplicate requirements.
        /// </summary>
        private void LinkPasted(object param)
        {
            LinkEventArgs e = param as LinkEventArgs;
            _diagram.Links.Remove(e.Link);
        }
        /// <summary>
        /// True when the proposed endpoints are the requirement's current ones, compared by kind
        /// and ID. A requirement from level 3 to room 7 checked against level node 3 and room node
        /// 7 returns true; against room node 8 it returns false. The else branches treat every
        /// non-level node as a room node, which LinkModifying guarantees before calling.
        /// </summary>
        private bool HasRequirementNoChanges(Requirement requirement, NodeBase newFromNode, NodeBase newToNode)
        {
            if (newFromNode is RoomLevelNode)
            {
                RoomLevel fromRoomLevel = ((RoomLevelNode)newFromNode).RoomLevel;
                if (newToNode is RoomLevelNode)
                {
                    RoomLevel toRoomLevel = ((RoomLevelNode)newToNode).RoomLevel;
                    if (requirement.FromLevel != null && requirement.FromLevel.ID == fromRoomLevel.ID &&
                        requirement.ToLevel != null && requirement.ToLevel.ID == toRoomLevel.ID)
                    {
                        return true;
                    }
                }
                else
                {
                    Room toRoom = ((RoomNode)newToNode).Room;
                    if (requirement.FromLevel != null && requirement.FromLevel.ID == fromRoomLevel.ID &&
                        requirement.ToRoom != null && requirement.ToRoom.ID == toRoom.ID)
                    {
                        return true;
                    }
                }
            }
            else
            {
                Room fromRoom = ((RoomNode)newFromNode).Room;
                if (newToNode is RoomLevelNode)
                {
                    RoomLevel toRoomLevel = ((RoomLevelNode)newToNode).RoomLevel;
                    if (requirement.FromRoom != null && requirement.FromRoom.ID == fromRoom.ID &&
                        requirement.ToLevel != null && requirement.ToLevel.ID == toRoomLevel.ID)
                    {
                        return true;
                    }
                }
                else
                {
                    Room toRoom = ((RoomNode)newToNode).Room;
                    if (requirement.FromRoom != null && requirement.FromRoom.ID == fromRoom.ID &&
                        requirement.ToRoom != null && requirement.ToRoom.ID == toRoom.ID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Searches _requirements for one that runs from origin to destination with the same
        /// definition Type. Direction matters, so callers ask twice with the ends swapped. Matching
        /// on Type rather than on the definition itself means two definitions that share a Type
        /// count as one. Non-level origins are treated as room nodes, and a destination of any
        /// other kind yields false.
        /// </summary>
        private bool FindMatchingRequirement(RequirementDefinition definition, NodeBase origin, NodeBase destination)
        {
            if (origin is RoomLevelNode)
            {
                RoomLevel fromRoomLevel = ((RoomLevelNode)origin).RoomLevel;
                if (destination is RoomLevelNode)
                {
                    RoomLevel toRoomLevel = ((RoomLevelNode)destination).RoomLevel;
                    foreach (Requirement r in _requirements)
                    {
                        if (r.FromLevel != null && r.ToLevel != null &&
                            r.FromLevel.ID == fromRoomLevel.ID && r.ToLevel.ID == toRoomLevel.ID &&
                            r.Definition.Type == definition.Type)
                        {
                            return true;
                        }
                    }
                }
                else if (destination is RoomNode)
                {
                    Room toRoom = ((RoomNode)destination).Room;
                    foreach (Requirement r in _requirements)
                    {
                        if (r.FromLevel != null && r.ToRoom != null &&
                            r.FromLevel.ID == fromRoomLevel.ID && r.ToRoom.ID == toRoom.ID &&
                            r.Definition.Type == definition.Type)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                Room fromRoom = ((RoomNode)origin).Room;
                if (destination is RoomLevelNode)
                {
                    RoomLevel toRoomLevel = ((RoomLevelNode)destination).RoomLevel;
                    foreach (Requirement r in _requirements)
                    {
                        if (r.FromRoom != null && r.ToLevel != null &&
                            r.FromRoom.ID == fromRoom.ID && r.ToLevel.ID == toRoomLevel.ID &&
                            r.Definition.Type == definition.Type)
                        {
                            return true;
                        }
                    }
                }
                else if (destination is RoomNode)
                {
                    Room toRoom = ((RoomNode)destination).Room;
                    foreach (Requirement r in _requirements)
                    {
                        if (r.FromRoom != null && r.ToRoom != null &&
                            r.FromRoom.ID == fromRoom.ID && r.ToRoom.ID == toRoom.ID &&
                            r.Definition.Type == definition.Type)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// After a paste, the pasted node is already in the collection, so a count above 1 means
        /// the room or level was shown before and the copy is removed. The tree mark is set either
        /// way, because the object remains in the diagram.
        /// </summary>
        private void NodePasted(object param)
        {
            NodeEventArgs e = param as NodeEventArgs;
            // Prevent duplicates
            IEnumerable<DiagramNode> nodes = _diagram.Nodes.Cast<DiagramNode>();
            if (e.Node is RoomLevelNode)
            {
                if (nodes
                    .Where(n => n is RoomLevelNode)
                    .Cast<RoomLevelNode>()
                    .Count(n => n.RoomLevel == ((RoomLevelNode)e.Node).RoomLevel) > 1)
                {
                    _diagram.Nodes.Remove(e.Node);
                }
                _treeViewVM.SetUsedInCurrentDiagram(((RoomLevelNode)e.Node).RoomLevel, true);
            }
            else if (e.Node is RoomNode)
            {
                if (nodes
                    .Where(n => n is RoomNode)
                    .Cast<RoomNode>()
                    .Count(n => n.Room == ((RoomNode)e.Node).Room) > 1)
                {
                    _diagram.Nodes.Remove(e.Node);
                }
                _treeViewVM.SetUsedInCurrentDiagram(((RoomNode)e.Node).Room, true);
            }
        }
        /// <summary>
        /// Built fresh on each read from the active item. Room level nodes get a bold go-to entry
        /// and a checkable child-names toggle; every node adds its own entries and then a delete
        /// entry; requirement links get only delete; anything else yields null. SelectionChanged
        /// and ToggleChildNodeNames raise its change so the menu is rebuilt.
        /// </summary>
        public ObservableCollection<object> ContextMenuItems
        {
            get
            {
                ContextMenuItemViewModel miVM;
                if (_diagram.ActiveItem is NodeBase)
                {
                    NodeBase node = (NodeBase)_diagram.ActiveItem;
                    ObservableCollection<object> cm = new ObservableCollection<object>();
                    if (node is RoomLevelNode)
                    {
                        // Add goto function context item
                        miVM = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_GOTO"), SwitchContextCommand);
                        miVM.IsBold = true;
                        cm.Add(miVM);
                        // Add toggle child node names context item
                        miVM = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_SHOW_ROOMS_AND_FUNCTIONS"), new DelegateCommand(ToggleChildNodeNames));
                        miVM.IsChecked = ((RoomLevelNode)node).IsShowChildNodeNames;
                        cm.Add(miVM);
                    }
                    node.CreateContextMenuItems(cm);
                    // Add delete context item
                    miVM = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_DELETE"), new DelegateCommand(DeleteNodeBase));
                    cm.Add(miVM);
                    return cm;
                }
                else if (_diagram.ActiveItem is RequirementLink)
                {
                    ObservableCollection<object> cm = new ObservableCollection<object>();
                    // Add delete context item
                    miVM = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_DELETE"), new DelegateCommand(DeleteRequirementLink));
                    cm.Add(miVM);
                    return cm;
                }
                return null;
            }
        }
        /// <summary>
        /// Acts on the active item, not on the command parameter. Removing the node from the
        /// collection lets NodeDeleted update the tree.
        /// </summary>
        private void DeleteNodeBase(object param)
        {
            NodeBase node = (NodeBase)_diagram.ActiveItem;
            _diagram.Nodes.Remove(node);
        }
        /// <summary>
        /// Removed while _documentIsValid is true, so LinkDeleted asks whether to delete the
        /// requirement as well.
        /// </summary>
        private void DeleteRequirementLink(object param)
        {
            RequirementLink link = (RequirementLink)_diagram.ActiveItem;
            _diagram.Links.Remove(link);
        }
        /// <summary>
        /// Flips the active level node's child-name display and raises ContextMenuItems so the
        /// check mark is rebuilt.
        /// </summary>
        private void ToggleChildNodeNames(object param)
        {
            RoomLevelNode node = _diagram.ActiveItem as RoomLevelNode;
            if (node != null)
            {
                node.IsShowChildNodeNames = !node.IsShowChildNodeNames;
                OnPropertyChanged("ContextMenuItems");
            }
        }
        /// <summary>
        /// Reorders only when exactly one node and no links are selected. The parameter string
        /// picks bottom, one step down, one step up or top; any other string does nothing.
        /// </summary>
        private void ChangeZLevel(object param)
        {
            if (_diagram.Selection.Links.Count > 0)
            {
                return;
            }
            if (_diagram.Selection.Nodes.Count != 1)
            {
                return;
            }
            if (_diagram.Selection.Nodes[0] == null)
            {
                return;
            }
            DiagramNode node = _diagram.Selection.Nodes[0];
            string par = (string)param;
            if (par == "ZLevelBottom")
            {
                node.ZBottom();
            }
            else if (par == "ZLevelDecrease")
            {
                node.ZLevelDown();
            }
            else if (par == "ZLevelIncrease")
            {
                node.ZLevelUp();
            }
            else if (par == "ZLevelTop")
            {
                node.ZTop();
            }
        }
        /// <summary>
        /// Refuses new room nodes where rooms cannot live: in the project diagram, and in the
        /// diagram of a level that has child levels. Example: in level 4, any level with ParentID 4
        /// cancels the drag. Other node types pass unchecked.
        /// </summary>
        private void NodeCreating(object param)
        {
            NodeValidationEventArgs e = param as NodeValidationEventArgs;
            if (e.Node is RoomNode)
            {
                if (_editorContext.CurrentObject is Project)
                {
                    // Rooms cannot be created in project diagrams
                    e.CancelDrag();
                }
                if (_editorContext.CurrentObject is RoomLevel)
                {
                    // Rooms can only be created in room level diagrams, if the level has no sub levels
                    RoomLevel level = _editorContext.CurrentObject as RoomLevel;
                    if (_levels.Where(l => l.ParentID == level.ID).Count() > 0)
                    {
                        e.CancelDrag();
                    }
                }
            }
        }
        /// <summary>
        /// Completes nodes drawn with the creation behaviours. A level node holding a new level
        /// opens the level dialog through CreateRoomLevel and is removed if the level is still new
        /// afterwards, which means the dialog was cancelled. A room node without a room asks for
        /// confirmation, creates the room under the current level with the node's area in
        /// ProgrammedSqmAsDouble, and is removed on No or on failure.
        /// </summary>
        private void NodeCreated(object param)
        {   
            NodeEventArgs e = param as NodeEventArgs;
            if (e.Node is RoomLevelNode)
            {
                RoomLevelNode node = (RoomLevelNode)e.Node;
                if (node.RoomLevel.IsNew)
                {
                    // A new room level was created in diagram
                    CreateRoomLevel(_editorContext.CurrentObject, node.RoomLevel);
                    if (node.RoomLevel.IsNew)
                    {
                        // If creation was canceled in the dialog, delete node from diagram
                        _diagram.Nodes.Remove(node);
                        return;
                    }
                    // Get the RoomLevel's reference GrossNet Area data, and add to the link node
                    node.AreaData = areaManager.GetAreaData(node.RoomLevel.ID);
                }
                _treeViewVM.SetUsedInCurrentDiagram(node.RoomLevel, true);
            }
            else if (e.Node is RoomNode)
            {
                RoomNode node = (RoomNode)e.Node;
                if (node.Room == null)
                {
                    Room newRoom = null;
                    // New room creation
                    MessageBoxResult result = MessageBox.Show(Language.Language.GetLang("LANG_CONFIRM_ADD_ROOM"),
                        Language.Language.GetLang("LANG_CREATE_ROOM"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        // The cast relies on NodeCreating having refused room nodes in the project
                        // context, so the current object is a room level here.
                        newRoom = CreateRoom((RoomLevel)_editorContext.CurrentObject, node);
                        newRoom.ProgrammedSqmAsDouble = (double)node.Area;
                    }
                    if (newRoom != null && !newRoom.IsNew)
                    {
                        node.Room = newRoom;
                        _treeViewVM.SetUsedInCurrentDiagram(newRoom, true);
                    }
                    else
                    {
                        _diagram.Nodes.Remove(e.Node);
                    }
                }
            }
        }
        /// <summary>
        /// Tells the node and the tree that a persisted object has left the diagram. Nodes never
        /// bound to an object, and objects that are new or already deleted, are skipped.
        /// </summary>
        private void NodeDeleted(object param)
        {
            NodeEventArgs e = param as NodeEventArgs;
            if (e.Node is RoomLevelNode)
            {
                RoomLevelNode node = (RoomLevelNode)e.Node;
                if (node.RoomLevel == null)
                {
                    // Do not perform set to used in diagram logic
                    return;
                }
                if (!node.RoomLevel.IsNew && !node.RoomLevel.IsDeleted)
                {
                    node.NotifyNodeDeleted();
                    _treeViewVM.NotifyRoomLevelNodeDeleted(node.RoomLevel);
                }
            }
            else if (e.Node is RoomNode)
            {
                RoomNode node = (RoomNode)e.Node;
                if (node.Room == null)
                {
                    // Do not perform set to used in diagram logic
                    return;
                }
                if (!node.Room.IsNew && !node.Room.IsDeleted)
                {
                    node.NotifyNodeDeleted();
                    _treeViewVM.NotifyRoomNodeDeleted(node.Room);
                }
            }
        }
        /// <summary>
        /// Updates the properties panel only when no programmatic load is running, but always
        /// re-raises the link and context-menu bindings that depend on the active item.
        /// </summary>
        private void SelectionChanged(object param)
        {
            if (_documentIsValid)
            {
                HandleObjectSelected(_diagram.ActiveItem);
            }
            OnPropertyChanged("DynamicLinks");
            OnPropertyChanged("RouteLinks");
            OnPropertyChanged("LinkTypeBezier");
            OnPropertyChanged("LinkTypeCascading");
            OnPropertyChanged("LinkTypePolyline");
            OnPropertyChanged("ContextMenuItems");
        }
        /// <summary>
        /// Enters the diagram of a room level. The level comes from the event's node for link
        /// clicks, or from the active item for double clicks and the context menu; any other node
        /// leaves the context unchanged.
        /// </summary>
        private void SwitchContext(object param)
        {
            NodeEventArgs nodeEa = param as NodeEventArgs;
            RoomLevelNode node;
            if (nodeEa == null) // Double clicked or context menu context
            {
                node = _diagram.ActiveItem as RoomLevelNode;
            }
            else // node link was clicked/double clicked
            {
                node = nodeEa.Node as RoomLevelNode;
            }
            if (node != null)
            {
                SetContextObject(node.RoomLevel);
            }
        }
        /// <summary>
        /// Validates resizing. Read-only users are stopped, and level nodes with children cannot be
        /// resized from corners. While LockNetArea of the level properties is on, corner drags are
        /// refused and edge drags lock one axis: dragging ResizeMiddleRight sets LockY and
        /// ResizeTopCenter sets LockX. With the lock off, LockMode returns to None.
        /// </summary>
        private void NodeModifying(object param)
        {
            NodeValidationEventArgs eArgs = param as NodeValidationEventArgs;
            if (IsReadOnly)
            {
                eArgs.CancelDrag();
                return;
            }
            if (eArgs.Node is RoomLevelNode)
            {
                RoomLevelNode node = (RoomLevelNode)eArgs.Node;
                bool lockNetArea = _roomLevelPropertiesVM.LockNetArea;
                // A plain move matches no resize handle, so while the lock is on it leaves
                // LockMode as it was.
                if ((int)(eArgs.AdjustmentHandle & ResizeHandles) != 0)
                {
                    // Disallow resize with corner handles when node has children
                    if (node.HasChildren() && ((int)(eArgs.AdjustmentHandle & CornerHandles) != 0))
                    {
                        eArgs.CancelDrag();
                        return;
                    }
                    if (lockNetArea)
                    {
                        // Disallow resizing with corner handles
                        if ((int)(eArgs.AdjustmentHandle & CornerHandles) != 0)
                        {
                            eArgs.CancelDrag();
                            return;
                        }
                        // Allow resizing with left or right handles
                        if ((int)(eArgs.AdjustmentHandle & LeftHandles) != 0 || (int)(eArgs.AdjustmentHandle & RightHandles) != 0)
                        {
                            node.LockMode = NodeBase.LockNode.LockY;
                        }
                        else
                        {
                            node.LockMode = NodeBase.LockNode.LockX;
                        }
                    }
                }
                if (!lockNetArea)
                {
                    node.LockMode = NodeBase.LockNode.None;
                }
            }
            else if (eArgs.Node is RoomNode)
            {
                // Room nodes follow the same scheme, keyed on LockProgrammedSqm and without the
                // children rule.
                RoomNode node = (RoomNode)eArgs.Node;
                bool lockProgrammedSqm = _roomPropertiesVM.LockProgrammedSqm;
                if (lockProgrammedSqm && (int)(eArgs.AdjustmentHandle & ResizeHandles) != 0)
                {
                    // Disallow resizing with corner handles
                    if ((int)(eArgs.AdjustmentHandle & CornerHandles) != 0)
                    {
                        eArgs.CancelDrag();
                        return;
                    }
                    // Allow resizing with left or right handles
                    if ((int)(eArgs.AdjustmentHandle & LeftHandles) != 0 || (int)(eArgs.AdjustmentHandle & RightHandles) != 0)
                    {
                        node.LockMode = NodeBase.LockNode.LockY;
                    }
                    else
                    {
                        node.LockMode = NodeBase.LockNode.LockX;
                    }
                }
                if (!lockProgrammedSqm)
                {
                    node.LockMode = NodeBase.LockNode.None;
                }
            }
        }
        /// <summary>
        /// Rebinds room and level nodes that enter the diagram with a stored ID but no object. It
        /// sets the owning model and, for levels, area data before the object itself, in the same
        /// order ValidateDiagram uses. The dictionary indexers throw if the ID is not cached.
        /// </summary>
        private void ItemAdded(object param)
        {
            ItemEventArgs e = param as ItemEventArgs;
            if (e.Item is RoomNode)
            {
                RoomNode node = (RoomNode)e.Item;
                if (node.Room == null && node.RoomID > 0)
                {
                    node.Diagram = SelectedDiagram;
                    node.Room = _roomDictionary[node.RoomID];
                }
            }
            else if (e.Item is RoomLevelNode)
            {
                RoomLevelNode node = (RoomLevelNode)e.Item;
                if (node.RoomLevel == null && node.RoomLevelID > 0)
                {
                    node.Diagram = SelectedDiagram;
                    node.AreaData = areaManager.GetAreaData(node.RoomLevelID);
                    node.RoomLevel = _levelDictionary[node.RoomLevelID];
                }
            }
        }
    }
}
