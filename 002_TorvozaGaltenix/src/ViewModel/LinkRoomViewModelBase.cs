/*
 * Base view model for a WPF window that links a project model object to a room, room template or
 * room level stored in the database. The constructor restores the last search text, search field
 * and level from the registry, builds the level tree and wires up the commands.
 * HandleWindowClosing writes those settings back. RefreshDbItemList merges a text filter, the
 * selected level subtree and an optional model filter into one query, then drops rooms already
 * placed in the model. NewItem creates and saves an item for the current tab and passes it to the
 * derived class's LinkRoom.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes;
using Registry = Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.View;

using Torvoza.MVVM;
using Torvoza.Wpf.Controls;
using System.Windows.Controls.Primitives;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ViewModel {
    public abstract class LinkRoomViewModelBase : LinkViewModelBase {
        private readonly AttributeDefinitionGridListColumnBuilder listbuilder;

        /// <summary>
        /// Tab indices are compared with SelectedTab. NewItem and NewCommandCanExecute use the same
        /// numbers as literals, so these values and those switch cases must stay in step.
        /// </summary>
        protected const int RoomTab = 0;
        protected const int TemplatesTab = 1;
        protected const int LevelsTab = 2;

        /// <summary> Describes which type of object is to link.</summary>
        public enum SelectedObjectTypes { None, Room, Space, Area };
        private SelectedObjectTypes selectedObjectType;
        public SelectedObjectTypes SelectedObjectType {
            get { return selectedObjectType; }
            // Both area-mode flags are computed from this field, so their bindings are notified
            // whenever it changes.
            set {
                this.selectedObjectType = value;
                OnPropertyChanged("IsInAreaLinkMode");
                OnPropertyChanged("IsNotInAreaLinkMode");
            }
        }

        /// <summary>
        /// The getter casts the shared SelectedGaltenixItem to Room, so it returns null while a
        /// template or level is selected. The setter re-evaluates LinkCommand because
        /// SelectRoomCanExecute depends on the selected item.
        /// </summary>
        public override DbItem SelectedDbItem {
            get {
                return SelectedGaltenixItem as Room;
            }
            set {
                this.SelectedGaltenixItem = value;
                OnPropertyChanged("SelectedDbItem");
                this.LinkCommand.RaiseCanExecuteChanged();
            }
        }

        public IProject Project { get { return CSProject.CurrentInstance; } }

        public sealed override List<DbAttributeDefinition> DbItemAttributes {
            get {
                return CSProject.CurrentInstance.RoomBuilder.GetSearchAttributeDefinitions();
            }
        }

        /// <summary>
        /// Chooses the attribute configuration for the active tab. Any tab other than TemplatesTab
        /// or LevelsTab falls back to the room configuration, and a missing configuration gives an
        /// empty string.
        /// </summary>
        public override String AttributeConfigurationName {
            get {
                if (SelectedTab == TemplatesTab) {
                    if (StandardroomAttributeConfiguration != null)
                        return StandardroomAttributeConfiguration.Name;
                    else
                        return string.Empty;
                }
                else if (SelectedTab == LevelsTab) {
                    if (RoomLevelAttributeConfiguration != null)
                        return RoomLevelAttributeConfiguration.Name;
                    else
                        return string.Empty;
                }
                else {
                    if (RoomAttributeConfiguration != null)
                        return RoomAttributeConfiguration.Name;
                    else
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The list of templates to display in the templates tab.
        /// </summary>
        public IList<StandardRoom> GaltenixTemplates { get; protected set; }
        /// <summary>
        /// The currently selected template in the templates tab.
        /// </summary>
        public StandardRoom SelectedGaltenixTemplate {
            // Shares the SelectedGaltenixItem backing with SelectedDbItem, so selecting a template
            // replaces a selected room and the reverse.
            get {
                return SelectedGaltenixItem as StandardRoom;
            }
            set {
                this.SelectedGaltenixItem = value;
                OnPropertyChanged("SelectedGaltenixTemplate");
                this.LinkCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsNotInAreaLinkMode { get { return !(selectedObjectType == SelectedObjectTypes.Area); } }
        public bool IsInAreaLinkMode { get { return selectedObjectType == SelectedObjectTypes.Area; } }
        public virtual bool IsRoomTemplatesTabEnabled { get { return IsNotInAreaLinkMode; } }

        public DelegateCommand RemoveExtraFilter { get; protected set; }

        public abstract Visibility TemplatesTabVisibility { get; }
        public abstract Visibility FunctionsTabVisibility { get; }

        private int selectedPage;
        /// <summary>
        /// Re-evaluates NewCommand because NewCommandCanExecute depends on the page. It then asks
        /// the derived class to reload the list for the tab, even when the same value is set again.
        /// </summary>
        public int SelectedTab {
            get { return selectedPage; }
            set {
                selectedPage = value;
                this.NewCommand.RaiseCanExecuteChanged();
                RefreshCurrentList();
            }
        }

        /// <summary>
        /// Collapsed when no model filter object exists, so the extra-filter UI only appears after
        /// ModelFilter is assigned.
        /// </summary>
        public Visibility ModelFilterVisibility {
            get {
                if (ModelFilter != null) 
                    return ModelFilter.ExtraFilterVisibility;
                else
                    return Visibility.Collapsed;
            }
        }   

        //information about filtering based on model rooms
        public class ModelFilterInfo : ViewModelBase {
            public DbAttributeDefinition DbAttributeDefinition { get; set; }

            /// <summary>
            /// The extra filter which limits the search to elements in the project model.
            /// </summary>
            private DbFilter modelFilter;
            /// <summary>
            /// When this filter is set, RefreshDbItemList ANDs it into every room query.
            /// </summary>
            public DbFilter ModelFilter {
                get { return modelFilter; }
                set {
                    modelFilter = value;
                    OnPropertyChanged("ModelFilter");
                }
            }

            private Visibility extraFilterVisibility = Visibility.Collapsed;
            public Visibility ExtraFilterVisibility {
                get { return extraFilterVisibility; }
                set {
                    extraFilterVisibility = value;
                    OnPropertyChanged("ExtraFilterVisibility");
                }
            }

            private string extraFilterText = String.Empty;
            public string ExtraFilterText {
                get { return extraFilterText; }
                set {
                    extraFilterText = value;
                    OnPropertyChanged("ExtraFilterText");
                }
            }

            public bool IsSet { get { return ModelFilter != null; } }

            /// <summary>
            /// Clears the filter, its text and its visibility together, so the UI no longer shows a
            /// filter that is not applied.
            /// </summary>
            public void RemoveFilter() {
                ModelFilter = null;
                ExtraFilterText = null;
                ExtraFilterVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Additional information about the room level we're trying to create.
        /// This class provides Number and Name to be set in the CreateNewItem dialog.
        /// </summary>
        public class RoomLevelVM : ViewModelBase {
            private string name;
            /// <summary>
            /// Re-evaluates OKCommand on each change, because its can-execute test reads Name and
            /// Number.
            /// </summary>
            public string Name {
                get { return name; }
                set {
                    name = value;
                    OKCommand.RaiseCanExecuteChanged();
                }
            }

            private string number;
            public string Number {
                get { return number; }
                set {
                    number = value;
                    OKCommand.RaiseCanExecuteChanged();
                }
            }

            public bool OK { get; set; }

            public DelegateCommand OKCommand { get; set; }

            public RoomLevelVM() {
                // OK stays false unless the user confirms with both Name and Number non-empty.
                // NewItem reads OK after the dialog returns to decide whether to create the level.
                OKCommand = new DelegateCommand(a => { OK = true; Close(); }, o => !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Number)); 
            }
        }

        public ModelFilterInfo ModelFilter { get; set; }

        /// <summary>
        /// Key attribute values of rooms already placed in the model. RefreshDbItemList hides rooms
        /// whose key is in this set.
        /// </summary>
        protected HashSet<string> PlacedModelRooms { get; set; }
        /// <summary>
        /// Class DbItem can be either a Room, a StandardRoom or a RoomLevel, all from Galtenix.
        /// </summary>
        protected DbItem SelectedGaltenixItem { get; set; }

        protected AttributeConfigurationBuilder StandardroomConfigurationBuilder { get; set; }
        protected AttributeConfigurationBuilder RoomLevelConfigurationBuilder { get; set; }

        protected AttributeConfiguration StandardroomAttributeConfiguration { get; set; }
        protected AttributeConfiguration RoomLevelAttributeConfiguration { get; set; }
        protected AttributeConfiguration RoomAttributeConfiguration { get; set; }

        protected string CurrentModelElementName { get; set; } //the name of the currently selected project model object(e.g. mass element)
        public override bool IsWriteToGaltenixExpected { get { return true; } }

        /// <summary>
        /// Does nothing without a room attribute configuration or in area mode, because area
        /// linking does not list rooms.
        /// </summary>
        protected override void RefreshDbItemList() {
            if (RoomAttributeConfiguration == null || SelectedObjectType == SelectedObjectTypes.Area)
                return;

            DbFilter dbItemFilter = null;

            if (SelectedDbItemsFilterAttribute != null && !string.IsNullOrEmpty(DbItemsFilter)) {
                DbFilterAttribute filterAttribute = new DbFilterAttribute(SelectedDbItemsFilterAttribute);
                // ILIKE makes the PostgreSQL match case-insensitive.
                filterAttribute.Operator = "ILIKE";
                // With a '*' the user controls the wildcards: "A*12" becomes "A%12", which matches
                // whole values only. Without one, the text is wrapped as a substring: "lab"
                // becomes "%lab%". Backslashes are doubled so they match literally in LIKE.
                if (DbItemsFilter.Contains("*")) {
                    filterAttribute.Value = DbItemsFilter.Trim().Replace("*", "%").Replace(@"\", @"\\");
                } else {
                    filterAttribute.Value = "%" + DbItemsFilter.Trim().Replace(@"\", @"\\") + "%";
                }
                dbItemFilter = new DbFilter(filterAttribute);
            }

            if (SelectedLevel != null && SelectedLevel.DataObject != null) {
                Dictionary<string, object> parameters = new Dictionary<string, object> { { ":parent_id", ((RoomLevel)SelectedLevel.DataObject).Id } };
                // Matches rooms on the level itself or on any level listed as its child in the
                // structure tree helper table. The single :parent_id parameter is used twice.
                DbFilter levelFilter = new DbFilter("(level = :parent_id OR level IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id=:parent_id))", parameters);
                dbItemFilter = DbFilter.And(dbItemFilter, levelFilter);
            }
            else {
                // Only null counts as "no search". An empty string passes through, and the query
                // then runs with neither a text nor a level condition.
                if (DbItemsFilter == null) { //no level selected and no search string entered... -> no rooms
                    DbItemsOnSelectedLevel.Clear();
                    OnPropertyChanged("DbItemsOnSelectedLevel");
                    return;
                }
            }

            // The key and id attributes are always requested on top of the visible columns,
            // because the placed-room exclusion below reads the key. AddUnique keeps them from
            // being added twice when they are already columns.
            List<DbAttributeDefinition> requestedAttributes = listbuilder.GetCurrentAttributes();
            requestedAttributes.AddUnique(RoomAttributeConfiguration.GaltenixAttributeKeyDefinition);
            requestedAttributes.AddUnique(RoomAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("id"));
            // add additional filter
            if (ModelFilter != null) {
                dbItemFilter = DbFilter.And(dbItemFilter, ModelFilter.ModelFilter);
            }
            DbItemsOnSelectedLevel = new List<DbItem>(CSProject.CurrentInstance.RoomBuilder.GetItems(requestedAttributes, dbItemFilter));
            if (DbItemsOnSelectedLevel.Count > 0 && PlacedModelRooms != null && PlacedModelRooms.Count > 0) {
                // Example: if PlacedModelRooms contains "R-101", a room whose key attribute is
                // "R-101" is dropped from the list.
                DbItemsOnSelectedLevel = DbItemsOnSelectedLevel.Where(r => !PlacedModelRooms.Contains(r.GetAttribute(RoomAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue)).ToList();
            }

            OnPropertyChanged("DbItemsOnSelectedLevel");

            if (DbItemsOnSelectedLevel.Count > 0) {
                // Auto-selects the first result, and the setter re-enables LinkCommand. If nothing
                // is found, the previous selection is kept.
                SelectedDbItem = DbItemsOnSelectedLevel.First();
            }
        }

        protected LinkRoomViewModelBase() {
            selectedObjectType = SelectedObjectTypes.None;
            DbItemsFilter = Registry.ReadString(Registry.Key.GaltenixRoomFilter);
            // Restores the saved search field by matching its StringId. If no attribute matches,
            // this is null and the text filter is skipped in RefreshDbItemList.
            SelectedDbItemsFilterAttribute = DbItemAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(Registry.Key.GaltenixRoomFilterField));
            OnPropertyChanged("SelectedDbItemsFilterAttribute");

            // false marks an existing database item. NewItem calls LinkRoom(true) for items it has
            // just created.
            LinkCommand = new DelegateCommand(o => LinkRoom(false), SelectRoomCanExecute);
            UnlinkCommand = new DelegateCommand(UnlinkRoom, UnlinkRoomCanExecute);
            RefreshDbItemsCommand = new DelegateCommand(RefreshRoomSearch);
            ViewModelCloseCommand = new DelegateCommand(o => Close());
            WindowCloseCommand = new DelegateCommand(HandleWindowClosing);
            BuildDbItemsOnSelectedLevelCommand = new DelegateCommand(o => RefreshDbItemList());
            NewCommand = new DelegateCommand(o => NewItem(), NewCommandCanExecute);

            // Only a RoomRights value of exactly 1 grants write access. Without it, the saved
            // "update when linking" preference is ignored and forced off.
            if (CSProject.CurrentInstance.CurrentUser.RoomRights == 1) {
                this.UserHasGaltenixWriteAccess = true;
                this.UpdateGaltenixData = Registry.ReadBoolean(Registry.Key.UpdateRoomWhenLink);
            }
            else {
                this.UserHasGaltenixWriteAccess = false;
                this.UpdateGaltenixData = false;
            }

            RoomLevelBuilder rlb = new RoomLevelBuilder(CSProject.CurrentInstance);
            IList<RoomLevel> roomLevels = rlb.GetAllItems();
            // Two passes build the tree. First one view model is made per level, keyed by Id;
            // Dictionary.Add throws if an Id appears twice. Then each level is attached to its
            // parent, and ParentId 0 or an unknown parent leaves the level unattached.
            Dictionary<int, RoomLevelViewModel> levelVms = new Dictionary<int, RoomLevelViewModel>();
            roomLevels.ForEach(l => levelVms.Add(l.Id, new RoomLevelViewModel(l)));
            foreach (RoomLevel level in roomLevels) {
                if (level.ParentId != 0 && levelVms.ContainsKey(level.ParentId)) {
                    levelVms[level.ParentId].AddChild(levelVms[level.Id]);
                }
            }
            ProjectLevelViewModel topLevel = new ProjectLevelViewModel() { IsExpanded = true };
            // Levels still without a Parent after the second pass become children of a single
            // expanded project node, which is the only root of Levels.
            levelVms.Where(vm => vm.Value.Parent == null).ForEach(vm => topLevel.AddChild(vm.Value));
            this.Levels = new ObservableCollection<TreeViewItemViewModel>() { topLevel };

            int lastlevelid = Registry.ReadInt(Registry.Key.GaltenixLinkRoomLastLevel);
            // HandleWindowClosing stores 0 when no real level was selected. A saved id that no
            // longer exists also falls back to the project node.
            if (lastlevelid > 0 && levelVms.ContainsKey(lastlevelid)) {
                levelVms[lastlevelid].IsExpanded = true;
                SelectedLevel = levelVms[lastlevelid];
            }
            else {
                SelectedLevel = topLevel;
            }

            listbuilder = new AttributeDefinitionGridListColumnBuilder(CSProject.CurrentInstance.RoomBuilder);
            // Default columns and widths used when no saved layout exists. GridListViewSaver then
            // loads any layout stored under "LinkRoomWindow".
            listbuilder.SetDefaultColumn("room_func_no", 80);
            listbuilder.SetDefaultColumn("full_name", 120);
            listbuilder.SetDefaultColumn("programmed_sqm", 60);

            DbItemsListColumns = listbuilder.GetColumnDefinitions();
            GridListViewSaver = new GridListViewRegistrySaver("LinkRoomWindow", CSProject.CurrentInstance);
            GridListViewSaver.Load(DbItemsListColumns);
        }

        /// <summary>
        /// Mirrors the registry reads in the constructor. The search field is only written when one
        /// is selected, so a previously saved field survives otherwise.
        /// </summary>
        protected virtual void HandleWindowClosing(object param) {
            Registry.WriteString(Registry.Key.GaltenixRoomFilter, DbItemsFilter);
            if (SelectedLevel != null && SelectedLevel.DataObject != null) {
                Registry.WriteInt(Registry.Key.GaltenixLinkRoomLastLevel, ((RoomLevel)SelectedLevel.DataObject).Id);
            }
            else {
                Registry.WriteInt(Registry.Key.GaltenixLinkRoomLastLevel, 0);
            }
            if (SelectedDbItemsFilterAttribute != null)
                Registry.WriteString(Registry.Key.GaltenixRoomFilterField, SelectedDbItemsFilterAttribute.StringId);
            Registry.WriteBoolean(Registry.Key.UpdateRoomWhenLink, UpdateGaltenixData);
        }

        /// <summary>
        /// Create a new item - in the currently selected tab - create new function/level/template
        /// </summary>
        protected void NewItem() {
            SpatialDbItem newitem;
            int mode;
            // The tab index decides what is created: 0 rooms, 1 templates, 2 levels. Any other
            // value creates nothing.
            mode = selectedPage;

            switch (mode) {
                case 0: // functions
                    // The room case relies on NewCommandCanExecute, which only enables tab 0 when
                    // SelectedLevel holds a RoomLevel without children, so the cast below
                    // succeeds.
                    if (DialogServiceBase.CommonDialogService.ShowMessageBox(this, String.Format ("This will create new room in {0} and link it. Continue?" , SelectedLevel.Label) , "Create new room in galteNix", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                        return;
                    Room newroom = CSProject.CurrentInstance.RoomBuilder.CreateNewItem();
                    newroom.Level = (RoomLevel)SelectedLevel.DataObject;
                    SelectedDbItem = newroom;
                    newitem = newroom;
                    break;
                case 1: // templates
                    if (DialogServiceBase.CommonDialogService.ShowMessageBox(this, "This will create new template and link it. Continue?", "Create new template in galteNix", MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                        return;
                    newitem = CSProject.CurrentInstance.StandardRoomBuilder.CreateNewItem();
                    break;
                case 2: // Create level as child of the selected node.
                    // The name is prefilled from the current model element. The user can cancel,
                    // or can only confirm once both name and number are filled.
                    RoomLevelVM levelVm = new RoomLevelVM();
                    levelVm.Name = CurrentModelElementName;
                    DialogServiceBase.CommonDialogService.ShowDialog<NumberNameDialog>(this, levelVm);
                    if (!levelVm.OK)
                        return;
                    RoomLevel newlevel = CSProject.CurrentInstance.RoomLevelBuilder.CreateNewItem();
                    newlevel.SetValue("no", levelVm.Number);
                    newlevel.Name = levelVm.Name;
                    RoomLevel selectedRoomLevel = SelectedLevel.DataObject as RoomLevel;
                    // When the project node is selected, there is no RoomLevel to parent to, so
                    // ParentId is left as created.
                    if (selectedRoomLevel != null) {
                        newlevel.ParentId = selectedRoomLevel.Id;
                    }
                    newitem = newlevel;
                    break;
                default:
                    return;
            }
            // Only database errors from Npgsql are caught. They are shown and abort before
            // anything is linked; other exception types propagate to the caller.
            try {
                newitem.Save();
            }
            catch (Npgsql.NpgsqlException ex) {
                DialogServiceBase.CommonDialogService.ShowMessageBox(this, ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // A new level is inserted into the tree under the current node and becomes the
            // selected level, so later rooms can be created on it.
            if (newitem is RoomLevel) {
                RoomLevelViewModel vm = new RoomLevelViewModel((RoomLevel)newitem);
                SelectedLevel.AddChild(vm);
                SelectedLevel = vm;
            }
            // Assigned directly rather than through SelectedDbItem, so no property change is
            // raised before LinkRoom(true) runs with the new item.
            this.SelectedGaltenixItem = newitem;
            LinkRoom(true);
            //update with temporary name... could be overwritten in galtenix later
            if (string.IsNullOrEmpty(newitem.Name)) {
                newitem.Name = CurrentModelElementName;
                newitem.Save();
            }
        }

        protected abstract void LinkRoom(bool newGaltenixItem);
        protected abstract void UnlinkRoom(object o);
        protected abstract bool UnlinkRoomCanExecute(object obj);
        protected abstract void RefreshTemplateList();
        protected abstract void RefreshCurrentList();

        private bool SelectRoomCanExecute(object param) {
            // Linking needs a selected database item. In area mode it instead needs a real room
            // level, because the project node is not a RoomLevelViewModel.
            return (SelectedGaltenixItem != null || (selectedObjectType == SelectedObjectTypes.Area && SelectedLevel as RoomLevelViewModel != null));
        }

        /// <summary>
        /// We may also search for rooms - without a level. In this case we select the project level.
        /// </summary>
        /// <param name="param"></param>
        private void RefreshRoomSearch(object param) {
            // The search runs here only when the project node is already selected. Otherwise this
            // just moves the selection to the project node, which the constructor always places in
            // Levels, so First does not throw.
            if (SelectedLevel as ProjectLevelViewModel != null) {
                RefreshDbItemList();
            }
            else { //select the project level in the list
                SelectedLevel = Levels.First(l => l as ProjectLevelViewModel != null);
            }
        }

        private bool NewCommandCanExecute(object obj) {
            // Example: on tab 0 a level with sub-levels disables New, and a leaf level enables it.
            // Tabs 1 and 2 need only write access, which every tab requires.
            return ((selectedPage == 0 && SelectedLevel != null && SelectedLevel.DataObject is RoomLevel && !SelectedLevel.HasChildren) || (selectedPage != 0)) && (UserHasGaltenixWriteAccess);
        }
    }
}
