/*
 * Backs the property panel for a room level, whether it is chosen as a list item or as a diagram
 * node. OnCurrentObjectChanging moves event handlers from the previous level and its area data to
 * the new ones, fetches the area data from the area manager, and rebuilds the list of requirements
 * touching the level. OnCurrentObjectChanged then works out whether the level has child levels or
 * rooms and announces every bound property. Area figures and locks are read and written through
 * the area data, and its change events are relayed as this view model's own. A context menu adds,
 * removes or deletes the selected requirement through the main diagram view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    class RoomLevelPropertiesViewModel: PropertiesViewModel
    {
        /// <summary>
        /// Shared collections supplied by the caller; they are queried afresh whenever the current
        /// level changes or the requirement list is rebuilt.
        /// </summary>
        private IEnumerable<RoomLevel> levels;
        private IEnumerable<Requirement> requirements;
        private IEnumerable<Room> rooms;
        private MainViewModel diagramVM;
        private RoomLevel currentLevel;
        /// <summary>
        /// True when any level has this level as parent or any room lies on it; computed in
        /// OnCurrentObjectChanged.
        /// </summary>
        private bool hasAnyChildren;
        private bool hasLevelChildren;
        /// <summary>
        /// The user's own lock choice; LockNetArea also reports locked whenever the level has
        /// children.
        /// </summary>
        private bool lockProgrammedNetArea;
        private RequirementListItemViewModel selectedRequirementListItem;

        private DelegateCommand addRequirementToDiagramCommand;
        private DelegateCommand removeRequirementFromDatabaseCommand;
        private DelegateCommand removeRequirementFromDiagramCommand;

        /// <summary>
        /// Handlers are kept in fields so the same delegate instances are attached and later
        /// detached.
        /// </summary>
        private PropertyChangedEventHandler areaDataChangedEventHandler;
        private PropertyChangedEventHandler requirementsCollectionChangedEventHandler;
        private PropertyChangedEventHandler roomLevelChangedEventHandler;


        /// <summary>
        /// Supplies area data per level ID; the shown level's data is cached in currentAreaData.
        /// </summary>
        private GrossNetAreaManager areaManager;
        private GrossNetAreaData currentAreaData;

        public RoomLevelPropertiesViewModel(Project p, IEnumerable<RoomLevel> levels, 
            IEnumerable<Room> rooms, IEnumerable<Requirement> requirements, 
            MainViewModel diagramVM, GrossNetAreaManager areaManager)
            :base(p, diagramVM.IsReadOnly)
        {
            this.levels = levels;
            this.requirements = requirements;
            this.diagramVM = diagramVM;
            this.rooms = rooms;
            this.areaManager = areaManager;

            areaDataChangedEventHandler = new PropertyChangedEventHandler(HandleAreaDataChanged);
            requirementsCollectionChangedEventHandler = new PropertyChangedEventHandler(HandleRequirementsChanged);
            roomLevelChangedEventHandler = new PropertyChangedEventHandler(HandleRoomLevelChanged);

            addRequirementToDiagramCommand = new DelegateCommand(AddRequirementToDiagram);
            removeRequirementFromDatabaseCommand = new DelegateCommand(RemoveRequirementFromDatabase);
            removeRequirementFromDiagramCommand = new DelegateCommand(RemoveRequirementFromDiagram);
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
        }

        public GrossNetAreaData CurrentAreaData
        {
            get { return currentAreaData; }
        }

        public RoomLevel CurrentRoomLevel
        {
            get { return currentLevel; }
        }

        /// <summary>
        /// The view-model names differ from the area data's. GrossArea, GrossNetFactor and NetArea
        /// read the data's Programmed values, while the Programmed properties below read its
        /// FunctionPlanner values. All of them need a current level, since currentAreaData is null
        /// otherwise.
        /// </summary>
        public decimal GrossArea
        {
            get  { return currentAreaData.ProgrammedGrossArea; }
        }

        public decimal GrossNetFactor
        {
            get  { return currentAreaData.ProgrammedGrossNetFactor; }
            // These setters raise no notification themselves; the panel refreshes only when the
            // area data reports the change through HandleAreaDataChanged.
            set
            {
                currentAreaData.ChangeProgrammedGrossNetFactor(value);
            }
        }

        public decimal NetArea
        {
            get  { return currentAreaData.ProgrammedNetArea; }
        }

        public decimal ProgrammedGrossArea
        {
            get { return currentAreaData.FunctionPlannerGrossArea; }
            set
            {
                currentAreaData.ChangeFunctionPlannerGrossArea(value);
            }
        }

        public decimal ProgrammedGrossNetFactor
        {
            get  { return currentAreaData.FunctionPlannerGrossNetFactor; }
            set  { currentAreaData.ChangeFunctionPlannerGrossNetFactor(value);  }
        }

        public decimal ProgrammedNetArea
        {
            get  { return currentAreaData.FunctionPlannerNetArea; }
            // Unlike the other setters, this assigns the area data property directly instead of
            // calling a Change method.
            set  { currentAreaData.FunctionPlannerNetArea = value;  }
        }

        public bool HasChildren
        {
            get { return hasAnyChildren; }
        }

        public bool HasNoLevelChildren
        {
            get { return !hasLevelChildren; }
        }

        public bool IsLockNetAreaEnabled
        {
            // The net-area lock can be toggled only when editing is allowed and the level has
            // neither child levels nor rooms.
            get { return IsNotReadOnly && !hasAnyChildren; }
        }

        /// <summary>
        /// The two enable rules are crossed. The gross area can be edited only while the gross-net
        /// factor is locked, and the factor only while the gross area is locked.
        /// </summary>
        public bool IsProgrammedGrossAreaEnabled
        {
            get { return IsNotReadOnly && LockProgrammedGrossNetFactor; }
        }

        public bool IsProgrammedGrossNetFactorEnabled
        {
            get { return IsNotReadOnly && LockProgrammedGrossArea; }
        }

        public bool LockNetArea
        {
            // Children force the lock on. With a child room and lockProgrammedNetArea false, this
            // still returns true; the setter stores the choice but cannot unlock it.
            get { return lockProgrammedNetArea || hasAnyChildren;  }
            set
            {
                lockProgrammedNetArea = value;
                OnPropertyChanged("LockNetArea");
            }
        }

        public bool LockProgrammedGrossArea
        {
            get  { return currentAreaData.LockFunctionPlannerGrossArea;  }
            set  { currentAreaData.LockFunctionPlannerGrossArea = value;  }
        }

        public bool LockProgrammedGrossNetFactor
        {
            get  { return currentAreaData.LockFunctionPlannerGrossNetFactor;  }
            set  { currentAreaData.LockFunctionPlannerGrossNetFactor = value;  }
        }

        public ObservableCollection<ContextMenuItemViewModel> RequirementContextMenuItems
        {
            // Built anew on every read, so it reflects the current diagram state; returns null in
            // read-only mode or with nothing selected. The add entry appears only when the diagram
            // allows creating the requirement, and the remove-from-diagram entry only when the
            // diagram already shows it. Delete is always offered.
            get
            {
                if (IsReadOnly)
                {
                    return null;
                }

                if (SelectedRequirementListItem == null)
                {
                    return null;
                }

                ObservableCollection<ContextMenuItemViewModel> items = new ObservableCollection<ContextMenuItemViewModel>();
                ContextMenuItemViewModel item;

                if (diagramVM.CanCreateRequirementInDiagram(SelectedRequirementListItem.Requirement))
                {
                    item = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_ADD_TO_DIAGRAM"), addRequirementToDiagramCommand);
                    items.Add(item);
                }

                if (diagramVM.RequirementExistsInDiagram(SelectedRequirementListItem.Requirement))
                {
                    item = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_REMOVE_FROM_DIAGRAM"), removeRequirementFromDiagramCommand);
                    items.Add(item);
                }

                item = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_DELETE"), removeRequirementFromDatabaseCommand);
                items.Add(item);

                return items;
            }
        }

        public ObservableCollection<RequirementListItemViewModel> RequirementListItems { get; private set; }

        public RequirementListItemViewModel SelectedRequirementListItem
        {
            get  { return selectedRequirementListItem;  }
            set
            {
                // The menu property is raised so the bound menu is rebuilt for the new selection.
                selectedRequirementListItem = value;
                OnPropertyChanged("RequirementContextMenuItems");
            }
        }

        /// <summary>
        /// Relies on currentLevel and currentAreaData being set by OnCurrentObjectChanging for the
        /// same object.
        /// </summary>
        protected override void OnCurrentObjectChanged()
        {
            var parentID = currentLevel.ParentID;
            hasLevelChildren = levels.Where(l => l.Parent == currentLevel).Count() > 0;
            // Example: a level with no sub-levels but one room gets hasLevelChildren false and
            // hasAnyChildren true. HasNoLevelChildren is then true, LockNetArea reads true, and
            // the lock toggle is disabled.
            hasAnyChildren = hasLevelChildren || rooms.Where(r => r.RoomLevel == currentLevel).Count() > 0;

            OnPropertyChanged("HasChildren");
            OnPropertyChanged("HasNoLevelChildren");
            OnPropertyChanged("GrossArea");
            OnPropertyChanged("GrossNetFactor");
            OnPropertyChanged("NetArea");
            OnPropertyChanged("ProgrammedGrossArea");
            OnPropertyChanged("ProgrammedGrossNetFactor");
            OnPropertyChanged("ProgrammedNetArea");
            OnPropertyChanged("IsLockNetAreaEnabled");
            OnPropertyChanged("IsProgrammedGrossAreaEnabled");
            OnPropertyChanged("IsProgrammedGrossNetFactorEnabled");
            OnPropertyChanged("LockNetArea");
            OnPropertyChanged("LockProgrammedGrossArea");
            OnPropertyChanged("LockProgrammedGrossNetFactor");
            // Announced here because LoadRequirementListItems replaced the collection without
            // notifying.
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        protected override void OnCurrentObjectChanging(object oldObject, object newObject)
        {
            // The base handler runs first. Both accepted types expose a RoomLevel, and each type
            // is handled the same way.
            base.OnCurrentObjectChanging(oldObject, newObject);
            // Detaches from the previous level and its area data so they no longer drive this
            // panel. The area data is looked up again by level ID, and a missing entry is skipped.
            if (oldObject != null)
            {
                RoomLevel level = null;
                GrossNetAreaData data = null;
                if (oldObject is RoomLevelItemViewModel)
                {
                    level = ((RoomLevelItemViewModel)oldObject).RoomLevel;
                    level.PropertyChanged -= roomLevelChangedEventHandler;
                    data = areaManager.GetAreaData(level.ID);
                    if (data != null)
                    {
                        data.PropertyChanged -= areaDataChangedEventHandler;
                    }
                }
                else if (oldObject is RoomLevelNode)
                {
                    level = ((RoomLevelNode)oldObject).RoomLevel;
                    level.PropertyChanged -= roomLevelChangedEventHandler;
                    data = areaManager.GetAreaData(level.ID);
                    if (data != null)
                    {
                        data.PropertyChanged -= areaDataChangedEventHandler;
                    }
                }
            }

            if (newObject != null)
            {
                // A new list item or diagram node becomes the current object, and its level and
                // area data get the handlers. The requirement list is rebuilt before
                // OnCurrentObjectChanged announces it. A non-null object of any other type leaves
                // these fields as they were.
                if (newObject is RoomLevelItemViewModel)
                {
                    _currentObject = newObject;
                    currentLevel = ((RoomLevelItemViewModel)_currentObject).RoomLevel;
                    currentLevel.PropertyChanged += roomLevelChangedEventHandler;
                    currentAreaData = areaManager.GetAreaData(CurrentRoomLevel.ID);
                    currentAreaData.PropertyChanged += areaDataChangedEventHandler;
                    LoadRequirementListItems();
                    return;
                }
                if (newObject is RoomLevelNode)
                {
                    _currentObject = newObject;
                    currentLevel = ((RoomLevelNode)_currentObject).RoomLevel;
                    currentLevel.PropertyChanged += roomLevelChangedEventHandler;
                    currentAreaData = areaManager.GetAreaData(CurrentRoomLevel.ID);
                    currentAreaData.PropertyChanged += areaDataChangedEventHandler;
                    LoadRequirementListItems();
                    return;
                }
            }
            else
            {
                // Clearing the selection empties the current object, level and area data, so the
                // area properties must not be read until a level is chosen again.
                _currentObject = null;
                currentLevel = null;
                currentAreaData = null;
            }
        }

        /// <summary>
        /// Relays area data changes under this view model's property names. A lock change also
        /// re-announces both enable flags, since each flag depends on the opposite lock. Names not
        /// listed are ignored.
        /// </summary>
        private void HandleAreaDataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GrossArea")
            {
                OnPropertyChanged("GrossArea");
            }
            else if (e.PropertyName == "GrossNetFactor")
            {
                OnPropertyChanged("GrossNetFactor");
            }
            else if (e.PropertyName == "LockProgrammedGrossArea")
            {
                OnPropertyChanged("LockProgrammedGrossArea");
                OnPropertyChanged("IsProgrammedGrossAreaEnabled");
                OnPropertyChanged("IsProgrammedGrossNetFactorEnabled");
            }
            else if (e.PropertyName == "LockProgrammedGrossNetFactor")
            {
                OnPropertyChanged("LockProgrammedGrossNetFactor");
                OnPropertyChanged("IsProgrammedGrossAreaEnabled");
                OnPropertyChanged("IsProgrammedGrossNetFactorEnabled");
            }
            else if (e.PropertyName == "NetArea")
            {
                OnPropertyChanged("NetArea");
            }
            else if (e.PropertyName == "ProgrammedGrossArea")
            {
                OnPropertyChanged("ProgrammedGrossArea");
            }
            else if (e.PropertyName == "ProgrammedGrossNetFactor")
            {
                OnPropertyChanged("ProgrammedGrossNetFactor");
            }
            else if (e.PropertyName == "ProgrammedNetArea")
            {
                OnPropertyChanged("ProgrammedNetArea");
            }
        }

        private void HandleRoomLevelChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only the menu is refreshed, since adding changes which diagram entries the menu offers.
        /// </summary>
        private void AddRequirementToDiagram(object param)
        {
            diagramVM.AddRequirementToDiagram(SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Re-announces the list and the context menu so bindings read them again.
        /// </summary>
        private void HandleRequirementsChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Replaces the list with a new collection of non-deleted requirements that start or end at
        /// the current level, each paired with its opposite end. Example: a requirement from this
        /// level to room R yields an item for R, and one from level L to this level yields an item
        /// for L. A requirement from this level to itself takes the To end, which is this level.
        /// </summary>
        private void LoadRequirementListItems()
        {
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
            List<Requirement> reqs = requirements
                .Where(r => !r.IsDeleted && (r.FromLevel == currentLevel || r.ToLevel == currentLevel))
                .ToList();
            foreach (Requirement r in reqs)
            {
                if (r.FromLevel == currentLevel)
                {
                    if (r.ToLevel != null)
                    {
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.ToLevel));
                    }
                    else
                    {
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.ToRoom));
                    }
                }
                else
                {
                    if (r.FromLevel != null)
                    {
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.FromLevel));
                    }
                    else
                    {
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.FromRoom));
                    }
                }
            }

            SortRequirementListItems();
        }

        private void RemoveRequirementFromDatabase(object param)
        {
            // After the diagram view model removes the link, the list is rebuilt from the
            // requirements collection. It is announced here because the rebuild swaps the
            // collection silently.
            diagramVM.RemoveRequirementLink(SelectedRequirementListItem.Requirement);
            LoadRequirementListItems();
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        private void RemoveRequirementFromDiagram(object param)
        {
            // Only the menu is refreshed, since the requirement stays in the list and just leaves
            // the diagram.
            diagramVM.RemoveRequirementFromDiagram(SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Sorts the bound view by the other end's label, then by the requirement's long label.
        /// Each load creates a new collection, so its default view starts with no sort descriptions
        /// and these two are not added twice.
        /// </summary>
        private void SortRequirementListItems()
        {
            ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(RequirementListItems);
            view.SortDescriptions.Add(new SortDescription("OtherMemberLabel", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Requirement.LongLabel", ListSortDirection.Ascending));
        }
    }
}
