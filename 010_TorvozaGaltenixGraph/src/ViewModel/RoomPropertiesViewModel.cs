using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using System.Windows.Data;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Graph.ViewModel {
    /// <summary>
    /// ViewModel for Room properties.
    /// </summary>
    internal class RoomPropertiesViewModel : PropertiesViewModel {
        #region Attributes
        /// <summary>
        /// List of all requirements, not only the ones visible in the diagram.
        /// </summary>
        private IEnumerable<Model.Requirement> _requirements;
        /// <summary>
        /// ViewModel of the MainViewModel.
        /// </summary>
        private MainViewModel _diagramVM;
        /// <summary>
        /// Selected room.
        /// </summary>
        private Classes.Room _currentRoom;
        /// <summary>
        /// If the user changes the value of sqm manually, the changes are not overwritten.
        /// </summary>
        private bool _lockProgrammedSqm;
        /// <summary>
        /// Selected requirement in the datagrid.
        /// </summary>
        private RequirementListItemViewModel _selectedRequirementListItem;
        /// <summary>
        /// Command for the entry "add to diagram" in the requirement context menu.
        /// </summary>
        private DelegateCommand _addRequirementToDiagramCommand;
        /// <summary>
        /// Command for the entry "delete" in the requirement context menu.
        /// </summary>
        private DelegateCommand _removeRequirementFromDatabaseCommand;
        /// <summary>
        /// Command for the entry "remove from diagram" in the requirement context menu.
        /// </summary>
        private DelegateCommand _removeRequirementFromDiagramCommand;
        #endregion
        #region Events
        /// <summary>
        /// Handles changes of the requirements.
        /// Refreshes the requirement list bindings.
        /// </summary>
        private PropertyChangedEventHandler RequirementsCollectionChangedEventHandler;
        /// <summary>
        /// Handles property changes of the current room.
        /// </summary>
        private PropertyChangedEventHandler RoomChangedEventHandler;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor of the class RoomPropertiesViewModel.
        /// </summary>
        /// <param name="p">Project</param>
        /// <param name="requirements">List of all requirements.</param>
        /// <param name="vm">Main ViewModel.</param>
        public RoomPropertiesViewModel(Classes.Project p, IEnumerable<Model.Requirement> requirements, MainViewModel vm)
            : base(p, vm.IsReadOnly) {
            _requirements = requirements;
            _diagramVM = vm;

            // The handlers are kept in fields so the same delegate is attached to and detached
            // from each room's PropertyChanged.
            RequirementsCollectionChangedEventHandler = new PropertyChangedEventHandler(HandleRequirementsChanged);
            RoomChangedEventHandler = new PropertyChangedEventHandler(HandleRoomChanged);

            _addRequirementToDiagramCommand = new DelegateCommand(AddRequirementToDiagram);
            _removeRequirementFromDatabaseCommand = new DelegateCommand(RemoveRequirementFromDatabase);
            _removeRequirementFromDiagramCommand = new DelegateCommand(RemoveRequirementFromDiagram);
            // Starts empty so bindings have a collection before any room is chosen.
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The selected room.
        /// </summary>
        public Classes.Room CurrentRoom { get { return _currentRoom; } }

        /// <summary>
        /// True, if the view can be in editing mode.
        /// </summary>
        public bool IsRoomDescriptionsEditable { get { return !_diagramVM.IsReadOnly; } }

        /// <summary>
        /// True, if the view should be readonly.
        /// </summary>
        public bool IsRoomDescriptionsReadOnly { get { return _diagramVM.IsReadOnly; } }

        /// <summary>
        /// True, if the view can be in editing mode.
        /// </summary>
        public bool IsRoomNamesEditable { get { return !_diagramVM.IsReadOnly; } }

        /// <summary>
        /// True, if the view should be readonly.
        /// </summary>
        public bool IsRoomNamesReadOnly { get { return _diagramVM.IsReadOnly; } }

        /// <summary>
        /// Sqms are automatically updated using the CalculationService.
        /// If the user changes the value manually, the value can be locked.
        /// </summary>
        public bool LockProgrammedSqm {
            get { return _lockProgrammedSqm; }
            // Raised on every set, even when the value is unchanged.
            set { _lockProgrammedSqm = value; OnPropertyChanged("LockProgrammedSqm"); }
        }

        /// <summary>
        /// Collection of all room preferences.
        /// </summary>
        public ObservableCollection<string> RoomDescriptions {
            get {
                if (_currentRoom == null)
                    return null;
                // Descriptions are kept per room name, so renaming the room switches to another
                // suggestion list. Without a current room there is no list and null is returned.
                return _project.RoomPreferencesManager.GetRoomDescriptions(((Classes.DBRecord)_currentRoom).Name);
            }
        }
        /// <summary>
        /// Collection of all room names.
        /// </summary>
        public ObservableCollection<string> RoomNames { get { return _project.RoomPreferencesManager.RoomNamesCollection; } }
        /// <summary>
        /// Description of the selected room.
        /// Shows a message, if the value is not stored in the central project database and if the user
        /// wants to store the value of every new description to use the list as suggestions.
        /// </summary>
        public string RoomDescription {
            get { return _currentRoom.Description; }
            set {
                // Assigning the current value again is ignored, so no dialog appears.
                if (_currentRoom.Description != value) {
                    var roomDescriptions = RoomDescriptions;
                    
                    // A description already in the suggestion list is applied without asking.
                    if (roomDescriptions != null && roomDescriptions.Contains(value)) {
                        // don't show a dialog if the new description is already in the database
                        _currentRoom.Description = value;
                    } else {
                        // ask for confirmation if the new value should be added to the database
                        var result = MessageBox.Show(Galtenix.Language.Language.GetLang("LANG_ADD_ROOMDESCRIPTION"), Galtenix.Language.Language.GetLang("LANG_ROOM_DESCRIPTION"), MessageBoxButton.YesNoCancel);
                        // Yes applies and stores the description, and No only applies it. Cancel
                        // returns before any notification, so the room keeps its old description.
                        if (result == MessageBoxResult.Yes) {
                            // the new description should be added to the database
                            _currentRoom.Description = value;
                            // Stored from the room after assignment, under the room's current
                            // name.
                            _project.RoomPreferencesManager.AddRoomDescription(((Classes.DBRecord)_currentRoom).Name, _currentRoom.Description);
                        } else if (result == MessageBoxResult.No) {
                            // the new description should not be added to the database
                            _currentRoom.Description = value;
                        } else if (result == MessageBoxResult.Cancel) {
                            // cancel the acceptance of the changed value
                            return;
                        }
                    }
                    // Raised after any applied change so the text and its suggestion list refresh;
                    // the list may have grown by one entry.
                    OnPropertyChanged("RoomDescription");
                    OnPropertyChanged("RoomDescriptions");
                }
            }
        }
        /// <summary>
        /// Name of the selected room.
        /// Shows a message, if the value is not stored in the central project database and if the user
        /// wants to store the value of every new name to use the list as suggestions.
        /// </summary>
        public string RoomName {
            get { return ((Classes.DBRecord)_currentRoom).Name; }
            set {
                if(((Classes.DBRecord)_currentRoom).Name != value) {
                    // A known name is applied without asking. For a new name, only Yes applies it
                    // and adds it to the suggestion list; No leaves the name as it was.
                    if (RoomNames.Contains(value)) {
                        // don't show a dialog if the new name is already in the database
                        ((Classes.DBRecord)_currentRoom).Name = value;
                    } else {
                        // ask for confirmation if the new value should be added to the database
                        if (MessageBox.Show(Galtenix.Language.Language.GetLang("LANG_ADD_ROOMNAME"), Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                            // the new name should be added to the database
                            ((Classes.DBRecord)_currentRoom).Name = value;
                            _project.RoomPreferencesManager.AddRoomName(((Classes.DBRecord)_currentRoom).Name);
                        }
                        // else: the new name is not applied
                    }
                    // Raised even when No left the name unchanged, so bound controls read back the
                    // current name, which is then the old one. RoomDescriptions is raised as well
                    // because the description suggestions are keyed by the room name.
                    OnPropertyChanged("RoomName");
                    OnPropertyChanged("RoomNames");
                    OnPropertyChanged("RoomDescriptions");
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Everything in the panel depends on the current room or on the main view model's
        /// read-only flag, so all of it is re-announced, including the context menu, which is
        /// rebuilt on each read.
        /// </summary>
        protected override void OnCurrentObjectChanged() {
            OnPropertyChanged("CurrentRoom");
            OnPropertyChanged("RoomName");
            OnPropertyChanged("RoomNames");
            OnPropertyChanged("RoomDescription");
            OnPropertyChanged("RoomDescriptions");
            OnPropertyChanged("IsRoomNamesEditable");
            OnPropertyChanged("IsRoomNamesReadOnly");
            OnPropertyChanged("IsRoomDescriptionsEditable");
            OnPropertyChanged("IsRoomDescriptionsReadOnly");
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Unregisters the event handler of the current item.
        /// Registers the event handler of the new item.
        /// </summary>
        /// <param name="oldObject">Current item for unregistering the event handler.</param>
        /// <param name="newObject">New item for registering the event handler.</param>
        protected override void OnCurrentObjectChanging(object oldObject, object newObject) {
            // Base handling runs first. The old room is unsubscribed before the new one is
            // subscribed, so a room that is no longer current stops raising into this view model.
            base.OnCurrentObjectChanging(oldObject, newObject);

            // unregister EventHandler for the old item
            if (oldObject != null) {
                if(oldObject is RoomItemViewModel) {
                    ((Classes.DBRecord)((RoomItemViewModel)oldObject).Room).PropertyChanged -= RoomChangedEventHandler;
                } else if(oldObject is RoomNode){
                    ((Classes.DBRecord)((RoomNode)oldObject).Room).PropertyChanged -= RoomChangedEventHandler;
                }
            }

            // register EventHandler for the new item
            if (newObject != null) {
                // Tree items and diagram room nodes both carry a room and lead to the same state.
                // The requirement list is rebuilt as a new collection, and OnCurrentObjectChanged
                // raises RequirementListItems so bindings pick it up.
                if(newObject is RoomItemViewModel) {
                    _currentObject = newObject;
                    _currentRoom = ((RoomItemViewModel)_currentObject).Room;
                    ((Classes.DBRecord)_currentRoom).PropertyChanged += RoomChangedEventHandler;
                    LoadRequirementListItems();
                } else if(newObject is RoomNode) {
                    _currentObject = newObject;
                    _currentRoom = ((RoomNode)_currentObject).Room;
                    ((Classes.DBRecord)_currentRoom).PropertyChanged += RoomChangedEventHandler;
                    LoadRequirementListItems();
                }
            } else {
                _currentObject = null;
                _currentRoom = null;
            }
        }

        /// <summary>
        /// Handels change events of properties of the current room.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Event parameters.</param>
        private void HandleRoomChanged(object sender, PropertyChangedEventArgs e) {
        }
        #endregion

        #region RequirementList
        /// <summary>
        /// Context menu of a requirement in the datagrid.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> RequirementContextMenuItems {
            // A new list is built on every read, so its entries match the diagram state at that
            // moment. Every action that changes the diagram raises this property to force a
            // rebuild.
            get {
                // Read-only mode and an empty selection both give no menu at all rather than an
                // empty one.
                if (IsReadOnly) return null;
                // do not show a context menu if no requirement is selected
                if (SelectedRequirementListItem == null)
                    return null;

                ObservableCollection<ContextMenuItemViewModel> itemsList = new ObservableCollection<ContextMenuItemViewModel>();
                ContextMenuItemViewModel cmItem;

                // only add the entry to add a linked department / level to the diagram if it is not already in the diagram
                if (_diagramVM.CanCreateRequirementInDiagram(SelectedRequirementListItem.Requirement)) {
                    cmItem = new ContextMenuItemViewModel(Galtenix.Language.Language.GetLang("LANG_ADD_TO_DIAGRAM"), _addRequirementToDiagramCommand);
                    itemsList.Add(cmItem);
                }

                // only add the entry to remove the link from the diagram, if it is even shown in it.
                if (_diagramVM.RequirementExistsInDiagram(SelectedRequirementListItem.Requirement)) {
                    cmItem = new ContextMenuItemViewModel(Galtenix.Language.Language.GetLang("LANG_REMOVE_FROM_DIAGRAM"), _removeRequirementFromDiagramCommand);
                    itemsList.Add(cmItem);
                }

                // add the entry to remove the link from the database
                cmItem = new ContextMenuItemViewModel(Galtenix.Language.Language.GetLang("LANG_DELETE"), _removeRequirementFromDatabaseCommand);
                itemsList.Add(cmItem);
                return itemsList;
            }
        }

        /// <summary>
        /// List of all requirements of the selected room.
        /// </summary>
        public ObservableCollection<RequirementListItemViewModel> RequirementListItems { get; private set; }

        /// <summary>
        /// Currently selected requirement in the datagrid.
        /// </summary>
        public RequirementListItemViewModel SelectedRequirementListItem {
            get { return _selectedRequirementListItem; }
            set {
                _selectedRequirementListItem = value;
                // Which entries appear depends on the selected requirement, so each selection
                // change rebuilds the menu.
                OnPropertyChanged("RequirementContextMenuItems");
            }
        }

        /// <summary>
        /// Places the selected requirement in the diagram.
        /// </summary>
        /// <param name="param">Unused parameter.</param>
        private void AddRequirementToDiagram(object param) {
            // Relies on a selected requirement, which the menu only offers when one exists.
            _diagramVM.AddRequirementToDiagram(SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Refreshes the requirement list bindings.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event parameters.</param>
        private void HandleRequirementsChanged(object sender, PropertyChangedEventArgs e) {
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Creates the requirement list.
        /// </summary>
        private void LoadRequirementListItems() {
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
            // Deleted requirements are left out. A requirement is listed when the current room is
            // at either end; one with this room at both ends is listed once, as outgoing.
            var requirements = _requirements.Where(r => !r.IsDeleted && (r.FromRoom == _currentRoom || r.ToRoom == _currentRoom)).ToList();
            foreach (var requirement in requirements) {
                // Each row shows the far end. For an outgoing requirement a target level takes
                // precedence over the target room, and for an incoming one the source level over
                // the source room. Example: a requirement from this room to a level is shown with
                // that level as the other member, whatever ToRoom holds.
                if(requirement.FromRoom == _currentRoom) {
                    if(requirement.ToLevel != null)
                        RequirementListItems.Add(new RequirementListItemViewModel(requirement, requirement.ToLevel));
                    else
                        RequirementListItems.Add(new RequirementListItemViewModel(requirement, requirement.ToRoom));
                } else {
                    if(requirement.FromLevel != null)
                        RequirementListItems.Add(new RequirementListItemViewModel(requirement, requirement.FromLevel));
                    else
                        RequirementListItems.Add(new RequirementListItemViewModel(requirement, requirement.FromRoom));
                }
            }
            SortRequirementListItems();
        }

        /// <summary>
        /// Removes the selected requirement from the database.
        /// </summary>
        /// <param name="param">Unused parameter.</param>
        private void RemoveRequirementFromDatabase(object param) {
            _diagramVM.RemoveRequirementLink(SelectedRequirementListItem.Requirement);
            LoadRequirementListItems();
            // LoadRequirementListItems replaces the collection with a new instance, so bindings
            // only see it after this notification. The menu is rebuilt because the selection now
            // points at the removed requirement.
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Removes the selected requirement from the diagram.
        /// </summary>
        /// <param name="param">Unused parameter.</param>
        private void RemoveRequirementFromDiagram(object param) {
            _diagramVM.RemoveRequirementFromDiagram(SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Sorts the requirement list.
        /// </summary>
        private void SortRequirementListItems() {
            // The default view of a plain ObservableCollection is a ListCollectionView, which this
            // cast relies on. Each load creates a new collection, so these sort descriptions are
            // added once per instance and never pile up.
            ListCollectionView viewSource = (ListCollectionView)CollectionViewSource.GetDefaultView(RequirementListItems);
            // sort by department / level label of the other member
            viewSource.SortDescriptions.Add(new SortDescription("OtherMemberLabel", ListSortDirection.Ascending));
            // sort by requirement name
            viewSource.SortDescriptions.Add(new SortDescription("Requirement.LongLabel", ListSortDirection.Ascending));
        }
        #endregion

    }
}
