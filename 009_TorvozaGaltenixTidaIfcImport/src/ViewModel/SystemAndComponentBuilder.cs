/*
 * Builds component view models for an import preview from IFC objects and reconciles them with
 * components and systems already stored in the TDB database from earlier imports.
 * BuildComponentsFromIfcObjects groups objects by component configuration and group value. It
 * records each GUID it handles, so an object that comes up again in a later call is reported as a
 * duplicate rather than built twice. It then passes its result through
 * BuildExistingComponentsFromComponentViewModels, which binds groups to existing TDB components.
 * ValidateAndAddExistingSystems later moves already-imported components into system view models
 * for their TDB systems. The TDB GUID lookups are loaded on first use and cached for the builder's
 * lifetime, so database changes made afterwards are not seen by the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Threading;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using IfcObject = Torvoza.Edm.IfcClasses.IfcObject;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    /// <summary>
    /// One instance holds the duplicate-tracking and lookup caches for a whole import, so every
    /// batch of objects from one file should go through the same builder.
    /// </summary>
    public class SystemAndComponentBuilder
    {
        /// <summary>
        /// Keeps track of all Ifc component GUIDs that have been added to the view model to prevent runtime exceptions due to duplicates, as well as create a helpful warning
        /// </summary>
        private readonly Dictionary<string, SystemViewModel> componentGuidsBuilt;

        /// <summary>
        /// Keeps track of components that are added to more than one system - Key: the ifc component, Value: the systems it's been added to (separated by commas)
        /// </summary>
        private readonly Dictionary<string, string> componentsInMoreThanOneSystem;

        /// <summary>
        /// Read once from the project at construction and handed to every ComponentViewModel this
        /// builder creates.
        /// </summary>
        private readonly string classificationType;
        private readonly Project project;

        internal SystemAndComponentBuilder(Project project)
        {
            this.project = project;
            classificationType = this.project.TdbClassificationTypeName;
            componentGuidsBuilt = new Dictionary<string, SystemViewModel>();
            componentsInMoreThanOneSystem = new Dictionary<string, string>();
        }

        /// <summary>
        /// Produces one line per duplicated instance: the instance description followed by the list
        /// of systems it was found in. Returns an empty string when nothing was duplicated.
        /// </summary>
        internal string ComponentsInMoreThanOneSystemErrors
        {
            get
            {
                if (componentsInMoreThanOneSystem.Count > 0)
                {
                    var errorStr = new System.Text.StringBuilder();
                    foreach (var keyValuePair in componentsInMoreThanOneSystem)
                    {
                        errorStr.AppendFormat("{0}{1}{2}", keyValuePair.Key, keyValuePair.Value, Environment.NewLine);
                    }
                    return errorStr.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Map from TDB system guid to system
        /// </summary>
        private Dictionary<string, TdbSystem> tdbSystems;

        /// <summary>
        /// Map from TDB component guid to TDB component ID
        /// </summary>
        private Dictionary<string, int> tdbComponentIds;

        /// <summary>
        /// Warnings from using local galtenix classification templates on selected IFC components, instead of Tida classification variables
        /// </summary>
        private SortedSet<string> classificationWarnings;

        /// <summary>
        /// Because the warnings sit in a SortedSet, the text comes out alphabetically ordered with
        /// repeated messages collapsed. It is empty if no warning was ever logged.
        /// </summary>
        internal string ClassificationWarnings
        {
            get
            {
                if (this.classificationWarnings != null)
                    return string.Join(Environment.NewLine, this.classificationWarnings);
                return string.Empty;
            }
        }

        /// <summary>
        /// The set is created on the first warning. Logging the same message again has no effect,
        /// so callers may log freely per component.
        /// </summary>
        internal void LogBuildWarning(string message)
        {
            if (this.classificationWarnings == null)
                this.classificationWarnings = new SortedSet<string>();
            this.classificationWarnings.Add(message);
        }

        /// <summary>
        /// Each object goes through GUID de-duplication, type lookup and grouping, and the grouped
        /// view models are then matched against TDB components from earlier imports. addToSystem
        /// may be null, in which case components have no import system.
        /// </summary>
        internal IList<ComponentViewModel> BuildComponentsFromIfcObjects(IEnumerable<IfcObject> objects, TdbImportConfiguration configuration, SystemViewModel addToSystem, IProgress progress = null)
        {
            var groups = new Dictionary<TdbImportComponentConfiguration, Dictionary<string, ComponentViewModel>>();
            // Materialises the sequence once, so it is not enumerated again for the count and the
            // loop.
            var objectsArray = objects as IfcObject[] ?? objects.ToArray();
            var total = objectsArray.Count();
            var count = 0;
            foreach (var o in objectsArray)
            {
                if (progress != null) //Useful in threads
                    progress.AdvanceAndProgress(string.Format(Language.Language.GetLang("LANG_NUMBER_OF_COMPONENTS_WITH_NO_SYSTEM"), ++count, total));
                #region Skip objects of specific type
                // Openings and virtual elements are dropped before GUID tracking, so they never
                // appear in the duplicate report.
                if (o is IfcOpeningElement || o is IfcVirtualElement)
                    continue;
                #endregion
                // A GUID already handled, in this call or an earlier one on the same builder, is
                // not built again. It is only recorded as belonging to more than one system.
                if (this.componentGuidsBuilt.ContainsKey(o.GlobalId))
                {
                    var instanceId = string.Format("{0}: \"{1}\" (GUID {2})", Language.Language.GetLang("LANG_INSTANCE"), o.Name, o.GlobalId);
                    var sysGuid = (addToSystem != null && addToSystem.IfcSystem != null) ? addToSystem.IfcSystem.GlobalId.ToString() : "NA";
                    var sysName = (addToSystem != null) ? addToSystem.Name : "NA";

                    // Entries are keyed by the instance description, so later systems are
                    // appended. For example, an object first seen in A and then in B gives the
                    // entry "A, B". A third occurrence in C then makes it "A, B, C".
                    if (this.componentsInMoreThanOneSystem.ContainsKey(instanceId))
                    {
                        this.componentsInMoreThanOneSystem[instanceId] += string.Format(", \"{0}\" (GUID {1})", sysName, sysGuid);
                    }
                    else
                    {
                        // The stored system is null when the first occurrence was built without a
                        // system, which shows up as "No System".
                        var sys = this.componentGuidsBuilt[o.GlobalId];
                        var sysName2 = (sys != null) ? sys.Name : "No System";
                        var sysGuid2 = (sys != null && sys.IfcSystem != null) ? sys.IfcSystem.GlobalId.ToString() : "NA";

                        this.componentsInMoreThanOneSystem.Add(instanceId, " " + Language.Language.GetLang("LANG_IS_RELATED_TO_SYSTEMS") + string.Format(": \"{0}\" ({1}), \"{2}\" ({3})", sysName2, sysGuid2, sysName, sysGuid));
                    }
                    continue;
                }
                else
                {
                    // Registered before any building happens. Dictionary.Add would throw on a
                    // repeat, which the check above prevents.
                    this.componentGuidsBuilt.Add(o.GlobalId, addToSystem); //Failure here is serious, and likely indicates that the import file contained the same component in more than one system (handled above)
                }

                #region Get type
                // The type comes from the first IfcRelDefinesByType relation found, and stays null
                // when the object has none.
                IfcTypeObject type = null;
                var relDefines = o.IsDefinedBy;
                if (relDefines != null)
                {
                    var relDType = relDefines.OfType<IfcRelDefinesByType>().FirstOrDefault();
                    if (relDType != null)
                        type = relDType.RelatingType;
                }
                #endregion

                // Groups are nested two levels deep: first by the configuration chosen for this
                // type and object, then by the configuration's group value.
                TdbImportComponentConfiguration typeConfiguration = configuration.GetComponentConfiguration(type, o);
                Dictionary<string, ComponentViewModel> dict;
                if (groups.ContainsKey(typeConfiguration))
                {
                    dict = groups[typeConfiguration];
                }
                else
                {
                    dict = new Dictionary<string, ComponentViewModel>();
                    groups[typeConfiguration] = dict;
                }
                // Objects with the same group value under the same configuration become extra
                // instances of one ComponentViewModel. ImportSystem is set only when the view
                // model is first created.
                var groupValue = typeConfiguration.GetGroupValue(o, type);
                if (dict.ContainsKey(groupValue))
                {
                    dict[groupValue].AddInstance(type, o);
                }
                else
                {
                    var vm = new ComponentViewModel(type, o, typeConfiguration, project,
                        classificationType, this);
                    vm.ImportSystem = addToSystem;
                    dict.Add(groupValue, vm);
                }
            }
            var components = new List<ComponentViewModel>();
            foreach (var kvp in groups)
            {
                foreach (var component in kvp.Value.Values)
                {
                    // Components under runtime configurations keep whatever IsIncluded value they
                    // were constructed with. All others start included.
                    if (!component.ImportConfiguration.IsRuntimeConfiguration)
                        component.IsIncluded = true;
                    components.Add(component);
                }
            }

            //Solves problem when a IFC component GUID matches a TDB component GUID (resulting from previous imports)
            var builtComponents = BuildExistingComponentsFromComponentViewModels(components);

            return builtComponents;
        }

        /// <summary>
        /// Collects the distinct TDB component ids matched by this view model's instances, in the
        /// order they were first seen. Instances with no match add nothing, so an empty list means
        /// the component is wholly new.
        /// </summary>
        private List<int> GetExistingTdbComponentIds(ComponentViewModel componentVM)
        {
            var ids = new List<int>();
            foreach (var instance in componentVM.ImportInstances)
            {
                var componentId = GetExistingTdbComponentId(instance.Instance);
                if (componentId.HasValue && !ids.Contains(componentId.Value))
                    ids.Add(componentId.Value);
            }
            return ids;
        }

        /// <summary>
        /// Sorts each view model into one of three cases by how many existing TDB components its
        /// instances match: none, one or several. Only the returned list should be used afterwards,
        /// because view models may be merged or split here.
        /// </summary>
        internal IList<ComponentViewModel> BuildExistingComponentsFromComponentViewModels(IEnumerable<ComponentViewModel> components)
        {
            var initialComponents = new List<ComponentViewModel>();
            // Shared across all components in this call. Once a TDB id has been bound to a view
            // model, later instances matching that id are merged into that view model.
            var tdbComponentIdSeenOrNew = new Dictionary<int, ComponentViewModel>();
            foreach (var component in components)
            {
                var existingTdbComponentIds = GetExistingTdbComponentIds(component);
                // No instance was imported before, so the component stays new and takes its name
                // from an instance.
                if (existingTdbComponentIds.Count == 0)
                {
                    component.LoadNameFromInstance();
                    initialComponents.Add(component);
                }
                else if (existingTdbComponentIds.Count == 1)
                {
                    var componentId = existingTdbComponentIds[0];
                    // Another group already claimed this TDB component, so this view model's
                    // instances are folded into it and this view model is dropped.
                    if (tdbComponentIdSeenOrNew.ContainsKey(componentId))
                    {
                        var existingComponent = tdbComponentIdSeenOrNew[componentId];
                        foreach (var existingInstance in component.ImportInstances)
                        {
                            existingComponent.AddInstance(existingInstance.Type, existingInstance.Instance);
                        }
                    }
                    else
                    {
                        // The existing TDB component is loaded and attached, and the view model is
                        // marked as already imported and included.
                        var tdbComponent = new TdbComponent(componentId, project);
                        tdbComponent.Load(null);
                        tdbComponentIdSeenOrNew[componentId] = component;
                        component.TdbComponent = tdbComponent; //Must be existing, because it's already imported
                        component.IsNotAlreadyImported = false;
                        component.IsIncluded = true;
                        initialComponents.Add(component);
                    }
                }
                else //N > 1 existing TdbComponents
                {
                    // The view model is split apart and the original is not returned. For example,
                    // instances X→5, Y→7 and Z unmatched give X joining the view model for 5, Y
                    // the one for 7, and Z a new view model.
                    ComponentViewModel anyNew = null;
                    //This case is where a GUID is in two separate groups (e.g. if GUID is used by more than one TDB type, like valves, or if Ifc can't distinguish), now separated into multiple entries
                    foreach (var instance in component.ImportInstances)
                    {
                        var nullableComponentId = GetExistingTdbComponentId(instance.Instance);
                        if (nullableComponentId.HasValue)
                        {
                            var componentId = nullableComponentId.Value;
                            if (tdbComponentIdSeenOrNew.ContainsKey(componentId))
                            {
                                tdbComponentIdSeenOrNew[componentId].AddInstance(instance.Type, instance.Instance);
                            }
                            else
                            {
                                var tdbComponent = new TdbComponent(componentId, project);
                                tdbComponent.Load(null);
                                var loadedComponent = new ComponentViewModel(instance.Type, instance.Instance,
                                    component.ImportConfiguration, project,
                                    classificationType, this)
                                { TdbComponent = tdbComponent }; //Must be existing, because it's already imported
                                loadedComponent.ImportSystem = component.ImportSystem;
                                tdbComponentIdSeenOrNew[componentId] = loadedComponent;
                                loadedComponent.IsIncluded = true;
                                loadedComponent.IsNotAlreadyImported = false;
                                initialComponents.Add(loadedComponent);
                            }
                        }
                        else if (anyNew == null)
                        {
                            // Every unmatched instance of this group is gathered into one new view
                            // model that keeps the original configuration and system.
                            anyNew = new ComponentViewModel(instance.Type, instance.Instance,
                                component.ImportConfiguration, project,
                                classificationType, this);
                            anyNew.ImportSystem = component.ImportSystem;
                        }
                        else
                        {
                            anyNew.AddInstance(instance.Type, instance.Instance);
                        }
                    }
                    if (anyNew != null)
                    {
                        initialComponents.Add(anyNew);
                    }
                }
            }
            return initialComponents;
        }

        /// This method assumes each system will contain at least one component
        /// This method does some complicated logic to first place any components in a loaded TDB system if exists,
        /// then find another system in the preview if exists,
        /// then finally add to the loaded TDB system if doesn't already exist in preview, or add as new system if not
        internal void ValidateAndAddExistingSystems(SystemsPreviewViewModel systemsVM, Dispatcher dispatcher)
        {
            //To prevent repopulating collections of SystemViewModels
            var systemIdToSystem = new Dictionary<int, SystemViewModel>();
            //Contains non-sub collections of system VMs
            var initialSystems = systemsVM.GetSystems().ToArray();
            // Iterates a snapshot of the systems, because systems are added to systemsVM during
            // the loop. New systems are collected again afterwards.
            foreach (var system in initialSystems)
            {
                // A copy of the list is taken, since components are removed from and added to
                // system collections while this loop runs.
                foreach (var component in system.ImportComponents.ToList())
                {
                    //If the IFC object has a match in the existing TDB
                    if (component.IsExisting)
                    {
                        //If identical, add to existing, remove from new export system
                        if (component.ImportSystem.IsNew || component.TdbComponent.SystemID != component.ImportSystem.TdbSystem.ID)
                        {
                            // This finds the system view model that already represents the
                            // component's TDB system, whether it was created earlier in this pass
                            // or is already in the preview.
                            var otherSys = ComponentInSystemIfExisting(systemIdToSystem, initialSystems, component);
                            if (otherSys != null)
                            {
                                var oldSys = component.ImportSystem;
                                var existingComponentVM = otherSys.ImportComponents.FirstOrDefault(ic => ic.TdbComponent != null && ic.TdbComponent.ID == component.TdbComponent.ID);
                                if (existingComponentVM != null)
                                {
                                    // The matching view model for the same TDB component absorbs
                                    // these instances, and this duplicate view model is removed
                                    // from its old system.
                                    existingComponentVM.ImportInstances.AddRange(component.ImportInstances);
                                    existingComponentVM.RefreshInstanceCount();
                                    oldSys.ImportComponents.Remove(component);
                                }
                                else
                                {
                                    //Move non-existing component from new system to a system that already exists
                                    oldSys.ImportComponents.Remove(component);
                                    // No view model for that TDB component exists yet in the
                                    // target system, so this one is moved there as a whole. The
                                    // target system is marked included if the component is.
                                    component.ImportSystem = otherSys;
                                    otherSys.ImportComponents.Add(component);
                                    if (component.IsIncluded)
                                        otherSys.SetIncluded();
                                }
                                //If the component was the last to be selected in the old system, set old system as unselected
                                if (oldSys.IsIncluded)
                                {
                                    // The old system is deselected once none of its remaining
                                    // components are included.
                                    if (oldSys.ImportComponents.All(c => !c.IsIncluded))
                                    {
                                        oldSys.IsIncluded = false;
                                    }
                                }
                            }
                            else //Component has a match in the imported file, but is assigned to a system other than its matched TDB system
                            {
                                //Move component to a new system based on the existing TDB system, but remove the component from the old system
                                //  meaning that the newly migrated system may no longer be as complete as the original
                                otherSys = new SystemViewModel(project, component.ImportSystem.Configuration, new List<ComponentViewModel>(),
                                    systemsVM)
                                {
                                    TdbSystem = (TdbSystem)component.TdbComponent.System
                                };
                                // A new system view model is built around the component's TDB
                                // system. It is registered in systemIdToSystem, so later
                                // components of the same TDB system join it instead of creating
                                // another.
                                otherSys.ImportComponents.Add(component);
                                otherSys.IsNotAlreadyImported = false;
                                component.ImportSystem.ImportComponents.Remove(component);
                                component.ImportSystem = otherSys;
                                if (component.IsIncluded)
                                    otherSys.IsIncluded = true;
                                // Dictionary.Add would throw on a repeated id, but
                                // ComponentInSystemIfExisting checks this map first, so a second
                                // system for the same id is not created here.
                                systemIdToSystem.Add(component.TdbComponent.SystemID, otherSys);
                                systemsVM.AddSystem(otherSys);
                            }
                        }
                    }
                }
            }
            //Get new system collections
            initialSystems = systemsVM.GetSystems().ToArray();
            //If any systems no longer contain components, remove them
            foreach (var system in initialSystems)
            {
                // Only systems without an IfcSystem that have been emptied are removed. Empty
                // systems that came from the IFC file are kept.
                if (system.IfcSystem == null && system.ImportComponents.Count == 0)
                {
                    systemsVM.RemoveSystem(system);
                }
            }
        }

        /// <summary>
        /// Systems created during the current pass are checked first. Otherwise the preview is
        /// scanned for a system whose TDB system id matches the component's, and null is returned
        /// when none does.
        /// </summary>
        internal SystemViewModel ComponentInSystemIfExisting(Dictionary<int, SystemViewModel> usedSystems, IEnumerable<SystemViewModel> systems,
            ComponentViewModel component)
        {
            if (usedSystems.ContainsKey(component.TdbComponent.SystemID))
            {
                return usedSystems[component.TdbComponent.SystemID];
            }
            return systems.FirstOrDefault(sys => sys.TdbSystem != null && sys.TdbSystem.ID == component.TdbComponent.System.ID);
        }

        /// <summary>
        /// For each component, its suggestion list is used when present, and otherwise its single
        /// classification. The combined distinct classifications go to the TDB manager, and null is
        /// returned if it returns null.
        /// </summary>
        internal IEnumerable<TdbSystemClassification> GetSystemClassificationSuggestionsFromComponents(IEnumerable<ComponentViewModel> components)
        {
            var tdbManager = (TdbManager)project.TdbManager;
            var classificationSuggestions = new List<string>();
            foreach (var component in components)
            {
                if (component.ClassificationSuggestions != null)
                {
                    foreach (TdbComponentClassificationRecord suggestion in component.ClassificationSuggestions)
                    {
                        if (suggestion != null)
                            classificationSuggestions.Add(suggestion.Classification);
                    }
                }
                else if (component.Classification != null)
                {
                    classificationSuggestions.Add(component.Classification.Classification);
                }
            }
            var suggestions = tdbManager.GetSystemClassificationSuggestions(classificationSuggestions.Distinct().ToArray());
            return suggestions != null ? suggestions.Cast<TdbSystemClassification>() : null;
        }

        /// <summary>
        /// Returns null for a null system or for a GUID with no TDB system. The GUID map is built
        /// on the first call and reused afterwards.
        /// </summary>
        internal TdbSystem GetExistingTdbSystem(IfcSystem system)
        {
            TdbSystem result = null;
            if (system != null)
            {
                if (this.tdbSystems == null)
                {
                    this.tdbSystems = BuildTdbSystemsMap();
                }
                if (this.tdbSystems.ContainsKey(system.GlobalId))
                    result = this.tdbSystems[system.GlobalId];
            }
            return result;
        }

        /// <summary>
        /// Returns the TDB component id recorded for the object's GUID by an earlier import, or
        /// null if there is none. The whole map is loaded on the first call.
        /// </summary>
        private int? GetExistingTdbComponentId(IfcObject forObject)
        {
            if (this.tdbComponentIds == null)
            {
                this.tdbComponentIds = BuildTdbComponentGuidMap();
            }
            if (this.tdbComponentIds.ContainsKey(forObject.GlobalId))
            {
                return this.tdbComponentIds[forObject.GlobalId];
            }
            return null;
        }

        /// <summary>
        /// Reads every stored import instance row into a map from instance GUID to component id.
        /// Dictionary.Add throws if the table holds the same GUID twice.
        /// </summary>
        private Dictionary<string, int> BuildTdbComponentGuidMap()
        {
            var sqlSelect = SQLQuery.ExecuteQuery(this.project.Connection, "SELECT * FROM tdb_component_import_instances");

            var dict2 = new Dictionary<string, int>();

            // Walks the result cursor until EOF, moving one row at a time with Skip(1).
            while (!sqlSelect.EOF)
            {
                dict2.Add(sqlSelect.FieldGetStringByName("instance_guid"), sqlSelect.FieldGetIntByName("component"));
                sqlSelect.Skip(1);
            }

            return dict2;
        }

        /// <summary>
        /// Maps every TDB system with a non-empty GUID; systems without one can never be matched to
        /// an IFC system. A repeated GUID makes Add throw.
        /// </summary>
        private Dictionary<string, TdbSystem> BuildTdbSystemsMap()
        {
            var allSystems = ((TdbManager)this.project.TdbManager).GetAllSystems();
            var dict = new Dictionary<string, TdbSystem>();

            foreach (TdbSystem system in allSystems)
            {
                if (!string.IsNullOrEmpty(system.Guid))
                    dict.Add(system.Guid, system);
            }
            return dict;
        }
    }
}
