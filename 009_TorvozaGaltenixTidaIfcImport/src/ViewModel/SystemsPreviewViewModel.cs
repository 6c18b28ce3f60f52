/*
 * Keeps the flat list behind the preview of IFC import systems and their components, together with
 * the selection and the right-click menus over it. previewElements holds each system followed,
 * while it is expanded, by its components in ImportComponents order; AddSystem, RemoveSystem, the
 * expand/collapse command and ImportComponentsChanged keep that order in step with each system's
 * component list. Changes to selectedPreviewElements update SelectedComponent and raise
 * notifications that make the view rebuild ContextMenuItems. The menu commands regroup a component
 * by attributes or move components between systems, and the collection handlers then update the
 * preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using Torvoza.Edm.IfcClasses;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Galtenix.Tida.IfcImport.View;
using Torvoza.MVVM;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class SystemsPreviewViewModel : ViewModelBase
    {
        readonly Classes.Project project;
        /// <summary>
        /// Systems in the order they were added; it feeds the move-to-system menus and
        /// ClearImportSystems.
        /// </summary>
        readonly ObservableCollection<SystemViewModel> importSystems;
        /// <summary>
        /// Flat display list mixing SystemViewModel and ComponentViewModel entries, each system
        /// directly followed by the components it shows.
        /// </summary>
        readonly ObservableCollection<PreviewElementViewModel> previewElements;
        readonly ObservableCollection<PreviewElementViewModel> selectedPreviewElements;
        /// <summary>
        /// Set only by SelectedPreviewElementsChanged, when exactly one component is selected.
        /// </summary>
        ComponentViewModel selectedComponent;

        object lockObject = new object();

        public SystemsPreviewViewModel(Classes.Project project, DelegateCommand zoomCommand)
        {
            this.project = project;
            var tdbManager = (TdbManager)this.project.TdbManager;
            ZoomCommand = zoomCommand;
            // Anything other than a SystemViewModel is ignored; the system's current IsExpanded
            // value decides whether its components are inserted or removed.
            ExpandCollapsCommand = new DelegateCommand(obj =>
            {
                var selectedSystem = obj as SystemViewModel;
                if (selectedSystem != null)
                    AddOrRemoveComponentsToPreviewList(selectedSystem);
            });
            var tmpHashTable = tdbManager.GetSystemClassificationsHashTable();
            // The hash table values come back as lists, in the table's enumeration order.
            Classifications = tmpHashTable.Values.Cast<TdbSystemClassification>().ToList();
            var tmpHashTable1 = tdbManager.GetComponentClassificationRecordsHashTable();
            ComponentClassifications = tmpHashTable1.Values.Cast<TdbComponentClassificationRecord>().ToList();

            importSystems = new ObservableCollection<SystemViewModel>();
            previewElements = new ObservableCollection<PreviewElementViewModel>();
            // WPF binding takes lockObject whenever it reads these two collections; the selection
            // collection is not registered.
            BindingOperations.EnableCollectionSynchronization(previewElements, lockObject);
            BindingOperations.EnableCollectionSynchronization(importSystems, lockObject);
            selectedPreviewElements = new ObservableCollection<PreviewElementViewModel>();
            selectedPreviewElements.CollectionChanged += SelectedPreviewElementsChanged;
        }

        #region Properties

        #region Commands
        public DelegateCommand ZoomCommand { get; private set; }
        public DelegateCommand ExpandCollapsCommand { get; private set; }
        #endregion Commands

        public List<TdbSystemClassification> Classifications { get; private set; }

        public List<TdbComponentClassificationRecord> ComponentClassifications { get; private set; }

        public ObservableCollection<PreviewElementViewModel> PreviewElements
        {
            get { return previewElements; }
        }

        public ComponentViewModel SelectedComponent
        {
            get
            {
                return selectedComponent;
            }
            private set
            {
                selectedComponent = value;
                OnPropertyChanged("SelectedComponent");
            }
        }

        public IList<PreviewElementViewModel> SelectedPreviewElements
        {
            get { return selectedPreviewElements; }
        }

        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // A new menu collection is built on every read: null for an empty selection or for
                // a mix of systems and components; otherwise the first system or first component
                // found supplies the menu, so a selection of systems A and B gives A's menu, with
                // A left out of the move targets.
                if (selectedPreviewElements.Count == 0)
                    return null;

                var systemVM = (SystemViewModel)selectedPreviewElements.FirstOrDefault(e => e is SystemViewModel);
                var componentVM = (ComponentViewModel)selectedPreviewElements.FirstOrDefault(e => e is ComponentViewModel);

                if (systemVM != null && componentVM != null)
                    return null;

                var contextMenuItems = new ObservableCollection<ContextMenuItemViewModel>();
                if (systemVM != null)
                {
                    foreach (var item in systemVM.ContextMenuItems)
                        contextMenuItems.Add(item);
                    AddSystemContextMenuItems(contextMenuItems, systemVM);
                }
                else if (componentVM != null)
                {
                    foreach (var item in componentVM.ContextMenuItems)
                        contextMenuItems.Add(item);
                    AddComponentContextMenuItems(contextMenuItems, componentVM);
                }

                return contextMenuItems;
            }
        }

        /// <summary>
        /// Passed to GetProperties when the grouping submenu lists a component's properties.
        /// </summary>
        public bool GetInstanceProperties { get; set; }
        #endregion Properties

        #region Methods
        public IEnumerable<SystemViewModel> GetSystems()
        {
            return importSystems;
        }

        public void AddSystem(SystemViewModel newSystem)
        {
            if (newSystem == null)
                throw new ArgumentException("The parameter should not be null. The issue will be reported.", "newSystem");

            // The system must already be in previewElements, because
            // AddOrRemoveComponentsToPreviewList places its components by the system's index.
            importSystems.Add(newSystem);
            previewElements.Add(newSystem);
            // A system starts expanded exactly when it is included, so the components of excluded
            // systems are hidden at first.
            newSystem.IsExpanded = newSystem.IsIncluded;
            AddOrRemoveComponentsToPreviewList(newSystem);

            // Subscribed after the initial insert, so the components already present are placed
            // once and only later additions or removals go through the handler.
            newSystem.ImportComponents.CollectionChanged += ImportComponentsChanged;
        }

        public void ClearImportSystems()
        {
            // Handlers are detached before the lists are cleared, so cleared systems no longer
            // feed changes into the preview.
            foreach (var system in importSystems)
            {
                system.ImportComponents.CollectionChanged -= ImportComponentsChanged;
            }
            importSystems.Clear();
            previewElements.Clear();
            OnPropertyChanged("PreviewElements");
        }

        public void RemoveSystem(SystemViewModel system)
        {
            importSystems.Remove(system);
            previewElements.Remove(system);

            // Components are removed whether or not the system was expanded; removing an entry
            // that is not in the list changes nothing.
            foreach (var component in system.ImportComponents)
            {
                previewElements.Remove(component);
            }
            system.ImportComponents.CollectionChanged -= ImportComponentsChanged;
        }

        void AddOrRemoveComponentsToPreviewList(SystemViewModel forSystem)
        {
            if (forSystem.IsExpanded)
            {
                // Components go directly after the system in their own order: a system at index 3
                // with two components puts them at 4 and 5.
                int systemIndex = previewElements.IndexOf(forSystem);
                foreach (var component in forSystem.ImportComponents)
                {
                    systemIndex++;
                    previewElements.Insert(systemIndex, component);
                }
            }
            else
            {
                foreach (var component in forSystem.ImportComponents)
                {
                    previewElements.Remove(component);
                }
            }
        }

        void ImportComponentsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null && args.NewItems.Count > 0)
            {
                foreach (ComponentViewModel component in args.NewItems)
                {
                    var addSystemVm = component.ImportSystem;
                    // A component added to a collapsed system is not shown; it appears once that
                    // system is expanded.
                    if (addSystemVm.IsExpanded)
                    {
                        int index = 1;
                        // The handler runs after the component is already in ImportComponents, so
                        // a list holding just this component means it goes directly after the
                        // system.
                        if (!addSystemVm.ImportComponents.Any() ||
                            addSystemVm.ImportComponents.Count == 1 &&
                            addSystemVm.ImportComponents.Last() == component)
                        {
                            index += previewElements.IndexOf(addSystemVm);
                        }
                        else
                        {
                            // Otherwise it goes directly after the component that precedes it in
                            // ImportComponents: for [c1, c2, c3] with c3 new and c2 at preview
                            // index 6, c3 is inserted at 7.
                            index += previewElements.IndexOf(addSystemVm.ImportComponents.TakeWhile(x => x != component).Last());
                        }
                        previewElements.Insert(index, component);
                    }                    
                }
            }
            if (args.OldItems != null && args.OldItems.Count > 0)
            {
                foreach (ComponentViewModel component in args.OldItems)
                {
                    previewElements.Remove(component);
                }
            }
        }

        void SelectedPreviewElementsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // SelectedComponent is set only when exactly one element is selected and that element
            // is a component; an empty selection, a single system or several elements all clear
            // it.
            if (selectedPreviewElements.Count == 0)
            {
                SelectedComponent = null;
            }
            else if (selectedPreviewElements.Count == 1)
            {
                var selectedItem = selectedPreviewElements[0];
                if (selectedItem is ComponentViewModel)
                {
                    SelectedComponent = (ComponentViewModel)selectedItem;
                }
                else
                {
                    SelectedComponent = null;
                }
            }
            else
            {
                SelectedComponent = null;
            }

            OnPropertyChanged("SelectedPreviewElements");
            // Announcing the change makes the view read ContextMenuItems again, which rebuilds the
            // menu for the new selection.
            OnPropertyChanged("ContextMenuItems");
        }

        void AddComponentContextMenuItems(ICollection<ContextMenuItemViewModel> items, ComponentViewModel componentVM)
        {
            if (componentVM.IsAlreadyImported)
            {
                // Do not add any grouping definition as this element has already been imported.
                return;
            }

            // The grouping submenu starts with the fixed "group by type" and "split into
            // instances" entries and a separator, followed by the component's properties.
            var groupByIfcAttributes = new ContextMenuItemViewModel(string.Format("{0}...", Language.Language.GetLang("LANG_GROUPING")), null)
            {
                SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>()
            };
            items.Add(groupByIfcAttributes);

            // Add a menu item to be able to select "Type:[object]" when grouping
            var groupByType = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_GROUP_BY_TYPE_OBJECT"),
                new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
            groupByIfcAttributes.SubMenuItems.Add(groupByType);

            // Add a menu item to be able to select "GlobalId" when grouping i.e. grouping by each instance (non GUI behaviour).
            var groupByInstances = new ContextMenuItemViewModel(
                Language.Language.GetLang("LANG_GROUP_BY_SPLIT_INTO_INSTANCES"),
                new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected));
            groupByIfcAttributes.SubMenuItems.Add(groupByInstances);

            // Separator
            var separator = new ContextMenuItemViewModel();
            groupByIfcAttributes.SubMenuItems.Add(separator);
            bool containsGuid = false;
            foreach (var propertyVM in componentVM.GetProperties(GetInstanceProperties,true,true))
            {
                // GlobalId does not get an entry of its own: the type-level GlobalId backs "group
                // by type" and the instance-level one backs "split into instances", each checked
                // if it is already grouped by.
                if (propertyVM.Name.Equals("GlobalId", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (propertyVM.IsTypeProperty)
                    {
                        containsGuid = true;
                        groupByType.Parameter = propertyVM;
                        groupByType.IsChecked = propertyVM.IsGroupedBy;
                    }
                    else
                    {
                        groupByInstances.Parameter = propertyVM;
                        groupByInstances.IsChecked = propertyVM.IsGroupedBy;
                    }
                }
                else if (propertyVM.IsGroupedBy || 
                    propertyVM.HasManyValues ||
                    IsAttributeDefinedInConfiguration(componentVM.ImportConfiguration, propertyVM))
                {
                    var menuItem = new ContextMenuItemViewModel(propertyVM.Label,
                        new DelegateCommand<PropertyViewModel>(ContextMenuPropertySelected)) { Parameter = propertyVM };

                    menuItem.IsChecked = propertyVM.IsGroupedBy;

                    groupByIfcAttributes.SubMenuItems.Add(menuItem);
                }
            }

            // Without a type-level GlobalId there is nothing to group the type by, so that entry
            // is taken out again.
            if (!containsGuid)
            {
                groupByIfcAttributes.SubMenuItems.Remove(groupByType);
            }

            // Move to new system
            var moveToNewSystemItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_MOVE_TO_NEW_SYSTEM"),
                new DelegateCommand<ComponentViewModel>(CreateSystemWithComponents))
                { Parameter = componentVM };
            items.Add(moveToNewSystemItem);

            // Move to another existing system
            var moveSelectedToSystemItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_MOVE_TO_SYSTEM"), null)
                { SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>() };
            items.Add(moveSelectedToSystemItem);
            var currentSystem = componentVM.ImportSystem;
            // Every other system is a move target; the component's own system is skipped.
            foreach (var system in importSystems)
            {
                if (system == currentSystem)
                    continue;

                var moveToSelectedSystem = new ContextMenuItemViewModel(system.Label,
                    new DelegateCommand<SystemViewModel>(MoveComponentToSystem))
                    { Parameter = system };
                moveSelectedToSystemItem.SubMenuItems.Add(moveToSelectedSystem);
            }
        }

        void AddSystemContextMenuItems(ICollection<ContextMenuItemViewModel> items, SystemViewModel systemVM)
        {
            if (systemVM.IsAlreadyImported)
            {
                // Do not add any grouping definition as this element has already been imported.
                return;
            }

            // Move to another existing system
            var moveSelectedToSystemItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_MOVE_TO_SYSTEM"), null)
            { SubMenuItems = new ObservableCollection<ContextMenuItemViewModel>() };
            items.Add(moveSelectedToSystemItem);
            // Target list for moving the selection; the selected system itself is skipped.
            foreach (var system in importSystems)
            {
                if (system == systemVM)
                    continue;

                var moveToSelectedSystem = new ContextMenuItemViewModel(system.Label,
                    new DelegateCommand<SystemViewModel>(MoveComponentToSystem))
                { Parameter = system};
                moveSelectedToSystemItem.SubMenuItems.Add(moveToSelectedSystem);
            }
        }

        bool IsAttributeDefinedInConfiguration(TdbImportComponentConfiguration config, PropertyViewModel propertyVM)
        {
            // Type properties are checked against the configuration's type attributes and all
            // others against its instance attributes.
            if (propertyVM.IsTypeProperty)
            {
                return config.ContainsTypeAttribute(propertyVM.Name);
            }
            return config.ContainsInstanceAttribute(propertyVM.Name);
        }

        /// <summary>
        /// Toggles grouping for one property of the single selected component: with no attribute
        /// configuration for it a type or instance one is created with IfcAttribute set to the
        /// property name, and an existing one is removed.
        /// </summary>
        void ContextMenuPropertySelected(PropertyViewModel propertyVM)
        {
            if (SelectedComponent == null)
                return;

            ComponentViewModel componentVM = selectedComponent;
            TdbImportComponentConfiguration config = componentVM.ImportConfiguration;

            var attributeConfig = config.GetAttributeConfiguration(propertyVM.IfcObject, propertyVM.Name);

            if (attributeConfig == null)
            {
                if (propertyVM.IsTypeProperty)
                {
                    attributeConfig = config.NewTypeAttributeConfiguration();
                }
                else
                {
                    attributeConfig = config.NewInstanceAttributeConfiguration();
                }
                attributeConfig.IfcAttribute = propertyVM.Name;
            }
            else
            {
                config.RemoveAttributeConfiguration(propertyVM.IfcObject, attributeConfig);
            }
            // The system recomputes its components from the changed configuration, which can add
            // or remove components and so update the preview through ImportComponentsChanged.
            componentVM.ImportSystem.UpdateListOfComponents(componentVM);

            OnPropertyChanged("ContextMenuItems");
        }

        void CreateSystemWithComponents(ComponentViewModel tmpComponent)
        {
            SystemViewModel newSystem = null;
            // Iterates over a copy of the selection, so the loop is unaffected if the selection
            // collection changes while components are moved and selected again.
            foreach (ComponentViewModel component in selectedPreviewElements.ToList())
            {
                // Only the clone made in the first pass becomes the new system's configuration;
                // every selected component ends up in that one system.
                var conf = component.ImportSystem.Configuration.Clone();
                // When multiple components are selected we provide new configuration to only the first.
                // The others are added to the system and the configuration.
                if (newSystem == null)
                {
                    newSystem = new SystemViewModel(project, conf, new ObservableCollection<ComponentViewModel>(), this)
                    {
                        Name = "New system",
                        IsExpanded = true,
                        IsIncluded = true,
                        IsSelected = true
                    };
                    AddSystem(newSystem);
                }

                MoveComponentToSystem(component, component.ImportSystem, newSystem);
                component.IsSelected = true;
            }
        }

        void MoveComponentToSystem(SystemViewModel system)
        {
            // A selected system hands over all its components, and a selected component moves
            // alone; the systems themselves are not moved.
            foreach (var component in selectedPreviewElements.ToList())
            {
                if (component is SystemViewModel)
                {
                    var sys = (SystemViewModel)component;
                    // The components are copied into an array first because each move removes an
                    // entry from sys.ImportComponents.
                    sys.ImportComponents.ToArray().ForEach(vm => MoveComponentToSystem(vm, sys, system));
                }
                else if (component is ComponentViewModel)
                {
                    var c = (ComponentViewModel)component;
                    MoveComponentToSystem(c, c.ImportSystem, system);
                }
            }
        }

        void MoveComponentToSystem(ComponentViewModel componentVM,
                                          SystemViewModel currentSystemVM, SystemViewModel newSystemVM)
        {
            // The type object comes from the first IfcRelDefinesByType relation of the first
            // import instance and is null when there is none.
            var instance = componentVM.ImportInstances[0].Instance;

            IfcTypeObject ifcTypeObject = null;
            if (instance.IsDefinedBy != null)
            {
                var ifcRelDefinesByType = (IfcRelDefinesByType)instance.IsDefinedBy.FirstOrDefault(t => t is IfcRelDefinesByType);
                if (ifcRelDefinesByType != null)
                {
                    ifcTypeObject = ifcRelDefinesByType.RelatingType;
                }
            }

            // The target system's configuration chooses the component configuration from the type
            // object and the instance.
            var configuration = newSystemVM.Configuration.GetComponentConfiguration(ifcTypeObject, instance);
            // Removing the component triggers ImportComponentsChanged, which drops it from the
            // preview.
            currentSystemVM.ImportComponents.Remove(componentVM);
            // ImportSystem is set before the add, because the add handler finds the target system
            // through component.ImportSystem and inserts the component only if that system is
            // expanded.
            componentVM.ImportSystem = newSystemVM;
            newSystemVM.ImportComponents.Add(componentVM);
            // The moved component takes over the target system's included state.
            if (newSystemVM.IsIncluded != componentVM.IsIncluded)
            {
                componentVM.IsIncluded = newSystemVM.IsIncluded;
            }
            componentVM.HandleComponentMoved(newSystemVM, configuration);

            // A system left without components that has no IfcSystem is removed from both lists.
            if (currentSystemVM.ImportComponents.Count == 0 && currentSystemVM.IfcSystem == null)
            {
                if (currentSystemVM.IfcSystem == null )
                {
                    RemoveSystem(currentSystemVM);
                }
                else
                {
                    currentSystemVM.IsIncluded = false;
                }
            }
            // The move targets depend on the current systems, so the menu is announced for
            // rebuilding.
            OnPropertyChanged("ContextMenuItems");
        }
        #endregion Methods
    }
}
