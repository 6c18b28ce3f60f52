using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Collections.Specialized;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    /// <summary>
    /// This ViewModel handles the view logic of the tree view.
    /// </summary>
    public class TreeViewViewModel : ViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Creates a ViewModel for a TreeView and the item and tem tree. Note that the passed project, levels and rooms mut not be null!
        /// </summary>
        /// <param name="diagramVM">The view model for the surrounding diagram.</param>
        /// <param name="project">The project for which the tree should be build.</param>
        /// <param name="levels">The levels of the project.</param>
        /// <param name="roomLevelStructureNames">A list with all possible level structure names.</param>
        public TreeViewViewModel(MainViewModel diagramVM, Project project, ObservableCollection<RoomLevel> levels, Dictionary<int, RoomLevel> levelDictionary, ObservableCollection<Room> rooms, IList<string> roomLevelStructureNames)
        {
            // The fields must be set before the tree is built, because the load methods read
            // _levels and _rooms and every item is given this view model.
            _diagramVM = diagramVM;
            _project = project;
            _levels = levels;
            _levelDictionary = levelDictionary;
            _rooms = rooms;
            _roomLevelStructureNames = roomLevelStructureNames;

            // This flat list is the index that every Find method searches. The root project item
            // is never added to it, so lookups only return level and room items.
            _treeViewItems = new List<TreeViewItemViewModel>();

            //Create the tree.
            _rootItem = new ProjectItemViewModel(this, _project);
            // Levels with ParentID 0 hang directly under the project item. Deeper levels and all
            // rooms are added recursively below them.
            LoadProjectItemChildren(_rootItem);

            //Create the commands.
            TreeViewItemMouseDoubleClickCommand = new DelegateCommand(TreeViewItemMouseDoubleClick);
            TreeViewSelectedItemChangedCommand = new DelegateCommand(TreeViewSelectedItemChanged);

            // From here on the tree follows only Add and Remove notifications. Replace, Move and
            // Reset leave the tree as it is.
            _levels.CollectionChanged += _levels_CollectionChanged;
            _rooms.CollectionChanged += _rooms_CollectionChanged;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The ViewModel from the calling diagram.
        /// </summary>
        public MainViewModel DiagramVM
        {
            get { return _diagramVM; }
        }

        /// <summary>
        /// The names of the possible room level structures.
        /// </summary>
        public IList<string> RoomLevelStructureNames
        {
            get { return _roomLevelStructureNames; }
        }

        private void _levels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Each level is added under its parent level's item, or under the project item when
            // ParentID is 0.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object obj in args.NewItems)
                {
                    RoomLevel level = obj as RoomLevel;
                    AddRoomLevelItem(level);
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object obj in args.OldItems)
                {
                    RoomLevel level = obj as RoomLevel;
                    RemoveRoomLevelItem(level);
                }
            }
        }
        void _rooms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object obj in args.NewItems)
                {
                    // A room whose level id is not in _levelDictionary gets no tree item (see
                    // AddRoomItem).
                    AddRoomItem((Room)obj);
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object obj in args.OldItems)
                {
                    RemoveRoomItem((Room)obj);
                }
            }
        }

        /// <summary>
        /// Command that is executed when the user double clicks a tree view item.
        /// The ViewModel decides if a item can indeed be used to refine the diagram.
        /// </summary>
        public DelegateCommand TreeViewItemMouseDoubleClickCommand { get; set; }

        /// <summary>
        /// Command that is executed when a tree view item is selected.
        /// </summary>
        public DelegateCommand TreeViewSelectedItemChangedCommand { get; set; }

        /// <summary>
        /// Only project and level items can become the diagram context, so room items are ignored.
        /// Nothing happens when there is no selection or when the selected item already is the
        /// context.
        /// </summary>
        private void TreeViewItemMouseDoubleClick(object param)
        {
            if (_selectedItem is ProjectItemViewModel || _selectedItem is RoomLevelItemViewModel)
            {
                if (!_selectedItem.IsContextItem)
                {
                    _diagramVM.SetContextObject(_selectedItem.DataObject);
                }
            }
        }

        private void TreeViewSelectedItemChanged(object param)
        {
            // The parameter is the TreeView's SelectedItemChanged event args. A null NewValue is
            // ignored. A selection made here counts as a user selection, so the diagram view model
            // is notified.
            RoutedPropertyChangedEventArgs<object> args = (RoutedPropertyChangedEventArgs<object>)param;
            if (args.NewValue != null)
            {
                SelectTreeViewItem((TreeViewItemViewModel)args.NewValue, true);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes the selection.
        /// </summary>
        public void ClearSelection()
        {
            // Bound views are told that both the selection and the context menu are gone.
            _rootItem.DeselectItemsInSubTree();
            _selectedItem = null;
            OnPropertyChanged("SelectedItem");
            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// The currently sected tree view item.
        /// </summary>
        public TreeViewItemViewModel SelectedItem
        {
            get { return _selectedItem; }
        }

        /// <summary>
        /// Sets the object that provides the item set for the tree view.
        /// </summary>
        /// <param name="contextObject">The new context for the tree view. Either project or
        /// a RoomLevel object.</param>
        public void SetContextItem(Object contextObject)
        {
            // Only Project and RoomLevel are accepted. Any other object leaves the current context
            // unchanged. The reset over the whole tree runs before the new item is marked.
            TreeViewItemViewModel item;
            if (contextObject is Project)
            {
                item = _rootItem;
            }
            else if (contextObject is RoomLevel)
            {
                RoomLevel level = (RoomLevel)contextObject;
                item = FindRoomLevelItem(level);
            }
            else
            {
                //Invalid context object.
                return;
            }

            //Remove pending context menu items and orphaned UI Commands.
            _rootItem.ResetPropertiesOnContextChange();

            //Make this context menu item and all parents expanded.
            item.IsContextItem = true;
            item.IsExpanded = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every item is registered both in _treeViewItems and in its parent's Children. Lookups
        /// use the former and the view shows the latter, so both must change together. item.Parent
        /// must already be set.
        /// </summary>
        private void AddTreeViewItem(TreeViewItemViewModel item)
        {
            TreeViewItemViewModel parent = item.Parent;
            _treeViewItems.Add(item);
            item.Parent.Children.Add(item);
        }

        /// <summary>
        /// This mirrors AddTreeViewItem: the item leaves both the index and its parent's Children.
        /// </summary>
        private void RemoveTreeViewItem(TreeViewItemViewModel item)
        {
            TreeViewItemViewModel parent = item.Parent;
            _treeViewItems.Remove(item);
            item.Parent.Children.Remove(item);
        }

        /// <summary>
        /// notifyDiagramVM is false for selections made through SelectRoomItem and
        /// SelectRoomLevelItem. In that case the diagram view model is not notified.
        /// </summary>
        private void SelectTreeViewItem(TreeViewItemViewModel item, Boolean notifyDiagramVM)
        {
            //Unselect in case there already was a selection.
            if (item == null)
            {
                return;
            }

            // Reselecting the current item is a no-op and raises no change notices.
            if (_selectedItem != null && _selectedItem == item)
            {
                return;
            }
            _selectedItem = item;
            _selectedItem.IsSelected = true;

            //Normally done via DataBinding but since the selection is made
            //programmatically this has to be done manually.
            _selectedItem.ExpandAllAncestors();

            //If true we are doing an explicit selection (by clicking an item in the tree) - notify the diagramVM.
            if (notifyDiagramVM)
            {
                _diagramVM.HandleTreeViewItemSelected(_selectedItem);
            }

            OnPropertyChanged("SelectedItem");
            OnPropertyChanged("ContextMenuItems");
        }


        #endregion

        #region Project Properties - Public Properties

        /// <summary>
        /// A collection with the TreeViewProjectForViewModels that represent the projects that exist at
        /// the server.
        /// </summary>
        public ICollection<ProjectItemViewModel> ProjectItems
        {
            // This returns a new one-element list on every read, so the project is the only
            // top-level item.
            get { return new List<ProjectItemViewModel>() { _rootItem }; }
        }

        /// <summary>
        /// The root tree view item which holds all other items.
        /// </summary>
        public ProjectItemViewModel RootItem
        {
            get { return _rootItem; }
        }

        #endregion

        void LoadProjectItemChildren(ProjectItemViewModel item)
        {
            // Every entry of _levels must be a LevelItem, otherwise the cast throws
            // InvalidCastException.
            List<RoomLevel> levels = _levels.Where(l => ((LevelItem)l).ParentID == 0).Cast<RoomLevel>().ToList();
            if (levels.Count == 0)
            {
                // No level
                return;
            }
            foreach (RoomLevel level in levels)
            {
                RoomLevelItemViewModel roomLevelItem = new RoomLevelItemViewModel(this, item, level);
                AddTreeViewItem(roomLevelItem);
                LoadRoomLevelItemChildren(roomLevelItem);
            }
        }

        #region RoomLevel Properites - Public Methods
        /// <summary>
        /// Adds a roomItem after a room was added to the project.
        /// </summary>
        /// <param name="room">The room to add.</param>
        public void AddRoomItem(Room room)
        {
            // A room whose Level id is missing from _levelDictionary gets no item, so FindRoomItem
            // returns null for it later.
            if (!_levelDictionary.ContainsKey(room.Level))
            {
                return;
            }
            RoomLevel level = _levelDictionary[room.Level];
            TreeViewItemViewModel parent = FindRoomLevelItem(level);
            // Only the item's IsSelected flag is set here. _selectedItem and the SelectedItem
            // notice are left unchanged.
            AddTreeViewItem(new RoomItemViewModel(this, parent, room) { IsSelected = true });
        }

        /// <summary>
        /// Returns a boolean value that indicates if a room can currently be used in the current diagram,
        /// which means and element with specific room must not be contained in the diagram already.
        /// </summary>
        /// <param name="room">The room which should be checked.</param>
        /// <returns>True if a specific element according to the given room can be used in the current diagram, otherwise false.</returns>
        public bool CanUseRoomInCurrentDiagram(Room room)
        {
            // A room without a tree item is not usable. A room already used in the diagram counts
            // as usable, and otherwise the item's own flag decides.
            RoomItemViewModel roomItem = FindRoomItem(room);
            if (roomItem == null)
            {
                return false;
            }
            if (roomItem.IsUsedInCurrentDiagram)
            {
                return true;
            }
            return roomItem.IsCanBeUsedInCurrentDiagram;
        }

        /// <summary>
        /// Informs the TreeView about a deleted node in the diagram. The tree updates the associated item.
        /// </summary>
        /// <param name="room">The room for wich to reset the "is used in current diagram"-state.</param>
        public void NotifyRoomNodeDeleted(Room room)
        {
            RoomItemViewModel roomItem = FindRoomItem(room);
            roomItem.IsUsedInCurrentDiagram = false;
            // The current selection, which may be null, is re-sent to the diagram view model after
            // the used flag changes.
            _diagramVM.HandleTreeViewItemSelected(_selectedItem);
        }

        /// <summary>
        /// Removes a roomItem after a room was removed from the project.
        /// </summary>
        /// <param name="room">The room to remove.</param>
        public void RemoveRoomItem(Room room)
        {
            RoomItemViewModel item = FindRoomItem(room);
            if (item == null)
            {
                return;
            }
            RemoveTreeViewItem(item);
        }

        /// <summary>
        /// Selects a roomItem associated with the given room.
        /// If the associated item could not be found nothing happens.
        /// </summary>
        /// <param name="room">The room to select in the tree view.</param>
        public void SelectRoomItem(Room room)
        {
            // FindRoomItem returns null for an unknown room and SelectTreeViewItem ignores null,
            // which gives the no-op described above.
            RoomItemViewModel item = FindRoomItem(room);
            SelectTreeViewItem(item, false);
        }

        /// <summary>
        /// Sets a boolean value if a specific element according to the given room is used in the current diagram.
        /// </summary>
        public void SetUsedInCurrentDiagram(Room room, bool used)
        {
            FindRoomItem(room).IsUsedInCurrentDiagram = used;
        }
        #endregion

        #region RoomLevel Properites - Private Methods

        private RoomItemViewModel FindRoomItem(Room room)
        {
            // The match uses ==, so the same Room instance must be passed unless Room defines its
            // own equality operator. The first match wins, and null is returned if there is none.
            return _treeViewItems.OfType<RoomItemViewModel>().FirstOrDefault(item => item.Room == room);
        }
        #endregion

        #region WorkingAreas Properties - Public Methods
        /// <summary>
        /// Adds a roomLevelItem after a room level was added to the project.
        /// </summary>
        /// <param name="level">The room level to add.</param>
        public void AddRoomLevelItem(RoomLevel level)
        {
            // A level whose ParentID is not in _levelDictionary is skipped. Otherwise the parent
            // level's item must already be in the tree.
            TreeViewItemViewModel parent = null;
            if (level.ParentID == 0)
            {
                parent = _rootItem;
            }
            else
            {
                if (!_levelDictionary.ContainsKey(level.ParentID))
                {
                    return;
                }
                RoomLevel parentLevel = _levelDictionary[level.ParentID];
                parent = FindRoomLevelItem(parentLevel);
            }
            AddTreeViewItem(new RoomLevelItemViewModel(this, parent, level) { IsSelected = true });
        }

        /// <summary>
        /// Returns a boolean value that indicates if a room level can currently be used in the current diagram,
        /// which means and element with specific room level must not be contained in the diagram already.
        /// </summary>
        /// <param name="level">The level of which the associated room level should be checked.</param>
        /// <returns>True if a specific element according to the given room level can be used in the current diagram, otherwise false.</returns>
        public bool CanUseRoomLevelInCurrentDiagram(RoomLevel level)
        {
            // The level must already have a tree item here.
            RoomLevelItemViewModel levelItem = FindRoomLevelItem(level);
            if (levelItem.IsUsedInCurrentDiagram)
            {
                return true;
            }
            return levelItem.IsCanBeUsedInCurrentDiagram;
        }

        public bool ContainsChildren(RoomLevel level)
        {
            return FindRoomLevelItem(level).ContainsChildren();
        }

        /// <summary>
        /// Informs the TreeView about a deleted node in the diagram. The tree updates the associated item.
        /// </summary>
        /// <param name="level">The room level for wich to reset the "is used in current diagram"-state.</param>
        public void NotifyRoomLevelNodeDeleted(RoomLevel level)
        {
            RoomLevelItemViewModel levelItem = FindRoomLevelItem(level);
            levelItem.IsUsedInCurrentDiagram = false;
            _diagramVM.HandleTreeViewItemSelected(_selectedItem);
        }

        /// <summary>
        /// Removes a roomLevelItem after a room level was removed from the project.
        /// </summary>
        /// <param name="level">The room level to remove.</param>
        public void RemoveRoomLevelItem(RoomLevel level)
        {
            RoomLevelItemViewModel item = FindRoomLevelItem(level);
            RemoveTreeViewItem(item);
        }

        /// <summary>
        /// Selects a roomLevelItem associated with the given roomLevel.
        /// If the associated item could not be found nothing happens.
        /// </summary>
        /// <param name="level">The roomLevel to select in the tree view.</param>
        public void SelectRoomLevelItem(RoomLevel level)
        {
            RoomLevelItemViewModel item = FindRoomLevelItem(level);
            SelectTreeViewItem(item, false);
        }

        /// <summary>
        /// Sets a boolean value if a specific element according to the given room level is used in the current diagram.
        /// </summary>
        public void SetUsedInCurrentDiagram(RoomLevel level, bool used)
        {
            FindRoomLevelItem(level).IsUsedInCurrentDiagram = used;
        }
        #endregion

        #region WorkingAreas Properites - Private Methods

        private RoomLevelItemViewModel FindRoomLevelItem(RoomLevel level)
        {
            return _treeViewItems.OfType<RoomLevelItemViewModel>().FirstOrDefault(item => item.RoomLevel == level);
        }

        private void LoadRoomLevelItemChildren(RoomLevelItemViewModel item)
        {
            // Recursion is depth first: each child level's whole subtree is built before the next
            // sibling. All child levels come before the rooms of this level.
            List<RoomLevel> childLevels = _levels.Where(l => ((LevelItem)l).ParentID == item.RoomLevel.ID).ToList();
            if (childLevels.Count > 0)
            {
                foreach (RoomLevel childLevel in childLevels)
                {
                    RoomLevelItemViewModel childLevelItem = new RoomLevelItemViewModel(this, item, childLevel);
                    // The model's Parent link is filled while the tree is loaded. AddRoomLevelItem
                    // does not set it for levels added later.
                    childLevelItem.RoomLevel.Parent = item.RoomLevel;
                    AddTreeViewItem(childLevelItem);
                    LoadRoomLevelItemChildren(childLevelItem);
                }
            }

            //now, get all elements of this level
            List<Room> rooms = _rooms.Where(r => r.Level == item.RoomLevel.ID).ToList();
            if (rooms.Count > 0)
            {
                foreach (Room room in rooms)
                {
                    RoomItemViewModel roomItem = new RoomItemViewModel(this, item, room);
                    AddTreeViewItem(roomItem);
                }
            }
        }
        #endregion

        #region Context Menu
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Without a selection there is no context menu.
                if (_selectedItem == null)
                {
                    return null;
                }

                // The Goto entry is inserted at the top of the selected item's own collection on
                // every read of this property. Goto runs the double-click handler, so it only acts
                // on project and level items.
                ObservableCollection<ContextMenuItemViewModel> items = _selectedItem.ContextMenuItems;
                ContextMenuItemViewModel gotoMenuItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_GOTO"), new DelegateCommand(TreeViewItemMouseDoubleClick));
                gotoMenuItem.IsBold = true;
                items.Insert(0, gotoMenuItem);
                return items;
            }
        }
        #endregion

        #region Private Properties
        private readonly MainViewModel _diagramVM;
        private readonly Project _project;

        private ObservableCollection<RoomLevel> _levels;
        private Dictionary<int, RoomLevel> _levelDictionary;
        private ObservableCollection<Room> _rooms;

        private readonly IList<string> _roomLevelStructureNames;
        private readonly List<TreeViewItemViewModel> _treeViewItems;
        private readonly ProjectItemViewModel _rootItem;
        private TreeViewItemViewModel _selectedItem;
        #endregion
    }
}
