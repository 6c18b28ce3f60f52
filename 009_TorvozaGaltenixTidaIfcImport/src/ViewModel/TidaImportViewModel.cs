/*
 * Loads systems and components from an IFC object store into a preview list, shows the properties
 * of the selected item, and marks selected elements in a 3D viewer by their GlobalId. Choosing or
 * editing an import configuration calls BuildComponentList, which runs DoBuildComponentList on a
 * BackgroundWorker and reports progress through the IProgress members. Selection changes from the
 * system list or SelectedInstance feed both the properties panel and UpdateViewer, which
 * recolours, shows or hides objects depending on whether they are in the kept GUID basket. Project
 * connection events close or reload the viewer model. The Viewer property must be assigned before
 * any selection, visibility or connection handler runs, since these call the viewer directly.
 */
using edmiNET.edmiCOM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Tida.IfcImport.Command;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Galtenix.Tida.IfcImport.View;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using IfcObject = Torvoza.Edm.IfcClasses.IfcObject;
using IfcElement = Torvoza.Edm.IfcClasses.IfcElement;
using Torvoza.MVVM;
using TaskDialogInterop;
using System;
using Action = System.Action;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel {
	public class TidaImportViewModel : ViewModelBase, IProgress {
		#region Fields

		private readonly Project project;
		private IEnumerable<TdbImportConfiguration> configurations;
		private SystemsPreviewViewModel systemlistViewModel;
		private InstancePropertiesViewModel instancePropertiesViewModel;
		private ComponentPropertiesViewModel componentPropertiesViewModel;
		private SystemPropertiesViewModel systemPropertiesViewModel;
		private TdbImportConfiguration selectedConfiguration;
		private IfcObjectStore store;
		private ComponentInstanceViewModel selectedInstance;
		private OctagaViewerForm viewer;
		private bool showItemsOutsideSelection;
		/// <summary>
		/// Deferred or concrete sequence of GlobalIds for the current list selection; stays null
		/// until the first selection is handled.
		/// </summary>
		private IEnumerable<string> selectedGuids;
		/// <summary>
		/// GUIDs the user has kept in the viewer. These keep their normal colour, while other
		/// objects are greyed or hidden. It is recreated on every EDM connection.
		/// </summary>
		private HashSet<string> viewerSelectionBasket;
		private bool getInstanceProperties;
		/// <summary>
		/// Non-null only while a build is running. The three fields below hold the most recent
		/// request made during that time.
		/// </summary>
		private BackgroundWorker buildWorker;
		private bool buildPending;
		private TdbImportConfiguration pendingBuildConfig;
		private IfcObjectStore pendingBuildStore;

		#endregion

		public
			TidaImportViewModel(Project project, RemoteQuery remoteQuery) : base()
			{
				this.configurations = new TdbImportConfigurationBuilder(project).GetAllItems().OrderBy(conf => conf.Label);
				this.ZoomCommand = new DelegateCommand(Zoom, CanZoomExecute);
				this.systemlistViewModel = new SystemsPreviewViewModel(project, this.ZoomCommand);
				this.systemlistViewModel.PropertyChanged += SystemlistViewModel_PropertyChanged;
				this.instancePropertiesViewModel = new InstancePropertiesViewModel();
				this.componentPropertiesViewModel = new ComponentPropertiesViewModel();
				this.systemPropertiesViewModel = new SystemPropertiesViewModel();

				this.project = project;
				// Runs after project is assigned because it reads no project state, but it must
				// precede any basket use since it creates viewerSelectionBasket.
				this.SetEdmConnection(remoteQuery);

				this.AddSelectionCommand = new DelegateCommand(this.AddSelectionToViewer);
				this.OpenIfcFileCommand = new DelegateCommand(this.OpenIfcFile);
				this.RemoveSelectionCommand = new DelegateCommand(this.RemoveSelectionToViewer);
				this.SelectImportConfigurationCommand = new DelegateCommand(this.SelectImportConfiguration);
				this.SetSelectionCommand = new DelegateCommand(this.SetSelectionToViewer);
				this.SetSelectionToAllCommand = new DelegateCommand(this.SetSelectionAllToViewer);
				this.SetViewPointHomeCommand = new DelegateCommand(this.SetViewerHome);
				this.WindowCloseCommand = new DelegateCommand(this.Cleanup);
				this.WindowLoadedCommand = new DelegateCommand(this.WindowLoaded);

				this.IsImportWindowEnabled = true;

				this.project.IfcConnectionStatusChanged += this.IfcConnectionStatusUpdates;
			}

		#region Properties

		public bool ShowProgress { get; set; }

		public Cursor Cursor {
			get {
				// Callers raise "Cursor" alongside "ShowProgress", so the wait cursor follows the
				// progress flag.
				return this.ShowProgress ? Cursors.Wait : null;
			}
		}

		public int ProgressMax { get; set; }

		public int ProgressValue { get; set; }

		public string ProgressText { get; set; }

		/// <summary>
		/// Flag for disabling the import window during some tasks.
		/// </summary>
		public bool IsImportWindowEnabled {
			get;
			private set;
		}

		public TdbImportConfiguration SelectedConfiguration {
			get { return this.selectedConfiguration; }
			// Moving the ConfigurationChangedEvent subscription to the new value makes edits to
			// the selected configuration rebuild the list. Setting the same instance again does
			// nothing, including no rebuild.
			set {
				if (this.selectedConfiguration != value) {
					if (this.selectedConfiguration != null) {
						this.selectedConfiguration.ConfigurationChangedEvent -= this.HandleConfigurationChangedEvent;
					}
					this.selectedConfiguration = value;
					if (this.selectedConfiguration != null) {
						this.selectedConfiguration.ConfigurationChangedEvent += this.HandleConfigurationChangedEvent;
					}
					this.BuildComponentList(value, this.store);
					this.instancePropertiesViewModel.SetCurrentConfiguration(value);
					this.componentPropertiesViewModel.SetCurrentConfiguration(value);
					this.OnPropertyChanged("SelectedConfiguration");
				}
			}
		}

		public IEnumerable<TdbImportConfiguration> Configurations {
			get { return this.configurations; }
		}

		public SystemsPreviewViewModel SystemListViewModel {
			get { return this.systemlistViewModel; }
		}

		public PropertiesViewModel PropertiesViewModel {
			get;
			private set;
		}

		public ComponentInstanceViewModel SelectedInstance {
			get { return this.selectedInstance; }
			set {
				this.selectedInstance = value;
				this.HandleElementForPropertiesViewChanged(value);
				this.HandleElementForViewerChanged(value);
			}
		}

		public bool ShowItemsOutsideSelection {
			get { return this.showItemsOutsideSelection; }
			set {
				this.showItemsOutsideSelection = value;
				// Shown mode makes every object visible in translucent grey (alpha 51) and then
				// restores the real colours of basket members. Hidden mode shows only the basket.
				// Either way the current selection is re-highlighted afterwards.
				if (value) {
					this.viewer.ShowAllObjects();
					this.viewer.ColorAllObjects(Color.FromArgb(51, 147, 149, 152));
					this.viewer.ResetColor(this.viewerSelectionBasket);
				} else {
					this.viewer.HideAllObjects();
					this.viewer.ShowObjects(this.viewerSelectionBasket);
				}
				this.UpdateViewer(this.selectedGuids, null);
			}
		}

		public OctagaViewerForm Viewer {
			get { return this.viewer; }
			set {
				this.viewer = value;
				// A model is loaded only when the project already has an EDM connection. Later
				// model changes arrive through IfcConnectionStatusUpdates.
				this.viewer.ViewerReady += this.ViewerReady;
				if (this.project.EDM != null) {
					this.Viewer.SetTargetModel(this.project.EDM.ViewerModelPath);
				}
			}
		}

		public IfcObjectStore ObjectStore {
			get { return this.store; }
		}

		public bool GetInstanceProperties {
			get { return this.getInstanceProperties; }
			set {
				// Passed on to all three child view models so that they agree on whether instance
				// properties are fetched.
				this.getInstanceProperties = value;
				this.instancePropertiesViewModel.GetInstanceProperties = value;
				this.componentPropertiesViewModel.GetInstanceProperties = value;
				this.systemlistViewModel.GetInstanceProperties = value;
			}
		}

		#endregion

		#region Commands

		public DelegateCommand AddSelectionCommand { get; private set; }

		public ICommand ImportSystemsCommand {
			get {
				// A new command is built on every read, from the systems present at that moment.
				return new ImportSystemsCommand(this, this.SystemListViewModel.GetSystems(), this.project);
			}
		}

		public DelegateCommand OpenIfcFileCommand { get; private set; }

		public DelegateCommand RemoveSelectionCommand { get; private set; }

		public DelegateCommand SelectImportConfigurationCommand { get; private set; }

		public DelegateCommand SetSelectionCommand { get; private set; }

		public DelegateCommand SetSelectionToAllCommand { get; private set; }

		public DelegateCommand SetViewPointHomeCommand { get; private set; }

		public DelegateCommand WindowCloseCommand { get; private set; }

		public DelegateCommand ZoomCommand { get; private set; }

		public DelegateCommand WindowLoadedCommand { get; private set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Only one build runs at a time. A call made while the worker is busy replaces any earlier
		/// pending request. For example, if A is building and B then C are requested, only C is
		/// built after A completes. A null configuration just clears the list.
		/// </summary>
		public void BuildComponentList(TdbImportConfiguration config, IfcObjectStore objectStore) {
			if (this.buildWorker != null) {
				this.buildPending = true;
				this.pendingBuildConfig = config;
				this.pendingBuildStore = objectStore;
				return;
			}

			if (config == null) {
				this.systemlistViewModel.ClearImportSystems();

				return;
			}

			var builder = new SystemAndComponentBuilder(this.project);

			var worker = new BackgroundWorker();
			worker.RunWorkerCompleted += (sender, args) => {
				// The pending build is restarted before an error is rethrown, so a failed build
				// still lets the queued request run.
				this.buildWorker = null;
				if (this.buildPending) {
					this.buildPending = false;
					this.BuildComponentList(this.pendingBuildConfig, this.pendingBuildStore);
				}

				if (args != null && args.Error != null) {
					throw args.Error;
				}

				// The warning dialogs are queued on the current dispatcher rather than shown
				// inside the completion handler. Each one appears only if the builder collected
				// some text.
				Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
					ShowDetailedWarningIfExits(builder.ComponentsInMoreThanOneSystemErrors,
						Language.Language.GetLang("LANG_WARNING_COMPONENT_IN_MORE_THAN_ONE_SYSTEM"),
						Language.Language.GetLang("LANG_WARNING_COMPONENT_IN_MORE_THAN_ONE_SYSTEM_DETAILS"));
					ShowDetailedWarningIfExits(builder.ClassificationWarnings, Language.Language.GetLang("LANG_WARNING_TIDA_IFC_IMPORT_MISSING_CONFIGURATION_ENTRIES"));
				}));
			};
			// The builder instance is shared with the completion handler, which reads the warnings
			// it gathered during the build.
			worker.DoWork += (a, c) => {
				this.DoBuildComponentList(builder, config, objectStore, Dispatcher.CurrentDispatcher);
			};
			this.buildWorker = worker;
			worker.RunWorkerAsync();
		}

		public void HandleImportConfigurationSelected(TdbImportConfiguration selectedImportConfiguration) {
			this.SelectedConfiguration = selectedImportConfiguration;
		}

		public void AdvanceAndProgress(string text) {
			this.ProgressValue++;
			this.ProgressText = text;

			this.OnPropertyChanged("ProgressValue");
			this.OnPropertyChanged("ProgressText");
		}

		public void Initialize(int from, int to, int unitSize) {
			// Only the upper bound is used: the maximum becomes to and the value restarts at 0.
			this.ProgressMax = to;
			this.ProgressValue = 0;

			this.OnPropertyChanged("ProgressValue");
			this.OnPropertyChanged("ProgressMax");
		}

		public void IncrementProgressBy(int difference) {
			this.ProgressValue += difference;

			this.OnPropertyChanged("ProgressValue");
		}
		#endregion

		#region Internal methods

		internal void DoBuildComponentList(SystemAndComponentBuilder builder, TdbImportConfiguration config, IfcObjectStore objectStore, Dispatcher dispatcher) {
			this.SystemListViewModel.ClearImportSystems();

			objectStore.GetAllWithSubtypes<IfcElement>();
			objectStore.GetAllWithSubtypes<IfcTypeProduct>();
			var systems = objectStore.GetAllWithSubtypes<IfcSystem>();
			// Selects IfcElement instances that have no IFCRELASSIGNSTOGROUP relation among their
			// assignments, meaning elements that belong to no system group.
			var unassignedElements = objectStore.GetAllWithSubtypes<IfcObject>("IfcElement",
				"exists(HasAssignments[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELASSIGNSTOGROUP''')]) = FALSE");

			// The maximum counts both systems and unassigned elements. For example, 3 systems and
			// 10 unassigned elements give 13. Here only the systems advance the bar; this object
			// is passed to the builder as progress for the rest.
			this.Initialize(0, systems.Count + unassignedElements.Count, 1);

			this.ShowProgress = true;
			this.OnPropertyChanged("ShowProgress");
			this.OnPropertyChanged("Cursor");

			var i = 0;

			foreach (var system in systems) {
				this.AdvanceAndProgress(string.Format(Language.Language.GetLang("LANG_NUMBER_OF_SYSTEMS"), ++i, systems.Count));

				// Each system gets its own clone of the configuration. Systems that yield no
				// import components are left out of the list.
				var newConfig = config.Clone();
				var systemVm = new SystemViewModel(system, this.project, newConfig, builder, this.systemlistViewModel);
				if (systemVm.ImportComponents.Count > 0) {
					this.SystemListViewModel.AddSystem(systemVm);
				}
			}

			var unassignedComponents = builder.BuildComponentsFromIfcObjects(unassignedElements, config, null, this);
			var systemComponentGroups = new Dictionary<string, List<ComponentViewModel>>();

			foreach (var system in unassignedComponents) {
				// Unassigned components are grouped by suggested classification code. A missing
				// suggestion falls into the empty-string group.
				var identifier = system.SystemClassificationSuggestion ?? string.Empty;
				if (!systemComponentGroups.ContainsKey(identifier)) {
					systemComponentGroups[identifier] = new List<ComponentViewModel>();
				}

				systemComponentGroups[identifier].Add(system);
			}

			var classificationCodeHashTable = ((TdbManager)this.project.TdbManager).GetSystemClassificationsHashTable();

			foreach (var systemComponents in systemComponentGroups) {
				var systemVm = new SystemViewModel(this.project, config, systemComponents.Value, this.systemlistViewModel);
				// A code found in the project's classification table names the system after that
				// classification. Any other code gets the unknown label, and only non-empty codes
				// are logged as build warnings.
				if (classificationCodeHashTable.ContainsKey(systemComponents.Key)) {
					var systemClassification = (TdbSystemClassification)classificationCodeHashTable[systemComponents.Key];

					systemVm.Classification = systemClassification;
					systemVm.Name = systemClassification.Name;
				} else {
					if (!string.IsNullOrEmpty(systemComponents.Key)) {
						builder.LogBuildWarning(string.Format(Language.Language.GetLang("LANG_UNABLE_TO_GET_CLASSIFICATION_FROM_CODE"), systemComponents.Key));
					}
					systemVm.Name = Language.Language.GetLang("LANG_UNKNOWN");
				}

				foreach (var component in systemComponents.Value) {
					component.ImportSystem = systemVm;
					// The grouped system counts as included as soon as any one of its components
					// is included.
					if (component.IsIncluded) {
						systemVm.SetIncluded();
					}
				}

				this.SystemListViewModel.AddSystem(systemVm);
			}

			// Existing systems are validated and added only after all new systems are in the list.
			builder.ValidateAndAddExistingSystems(this.SystemListViewModel, dispatcher);

			this.ShowProgress = false;
			this.OnPropertyChanged("ShowProgress");
			this.OnPropertyChanged("Cursor");
		}

		internal void CloseWindow() {
			this.Close();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Does nothing when there are no details. The first custom button, Details, returns index
		/// 0; it writes the details to a temporary text file and opens it with the shell.
		/// </summary>
		private static void ShowDetailedWarningIfExits(string warningMessageDetails, string message, string messageDescription = null) {
			if (!string.IsNullOrEmpty(warningMessageDetails)) {
				var options = new TaskDialogOptions {
					Title = Language.Language.GetLang("LANG_WARNING"),
					MainInstruction = message,
					CustomButtons = new[] { Language.Language.GetLang("LANG_DETAILS"), Language.Language.GetLang("LANG_OK") },
					MainIcon = VistaTaskDialogIcon.Warning
				};
				if (!string.IsNullOrEmpty(messageDescription)) {
					options.Content = messageDescription;
				}

				var result = TaskDialog.Show(options);
				if (result.CustomButtonResult == 0) {
					var path = Torvoza.Galtenix.Utils.TempFile("txt");
					File.WriteAllText(path, warningMessageDetails);
					System.Diagnostics.Process.Start(path);
				}
			}
		}

		private void AddSelectionToViewer(object param) {
			if (this.selectedGuids != null) {
				// Adding to the basket and then passing the selection as current leaves those
				// objects highlighted. They get their normal colour on the next selection change,
				// because they are now in the basket.
				this.viewerSelectionBasket.UnionWith(this.selectedGuids);
				this.UpdateViewer(this.selectedGuids, null);
			}
		}

		private void RemoveSelectionToViewer(object param) {
			if (this.selectedGuids != null) {
				// Removed GUIDs are passed as previous, so UpdateViewer greys or hides them now
				// that they are outside the basket.
				this.viewerSelectionBasket.ExceptWith(this.selectedGuids);
				this.UpdateViewer(null, this.selectedGuids);
			}
		}

		private void SetSelectionToViewer(object param) {
			if (this.selectedGuids != null) {
				// The old basket is copied before being replaced, so its members can be greyed or
				// hidden if they are not in the new selection.
				var lastBasket = this.viewerSelectionBasket.ToList();
				this.viewerSelectionBasket = new HashSet<string>(this.selectedGuids);
				this.UpdateViewer(this.selectedGuids, lastBasket);
			}
		}

		private void SetSelectionAllToViewer(object param) {
			var instanceGuids = new List<string>();
			foreach (var system in this.SystemListViewModel.GetSystems()) {
				system.ImportComponents.ForEach(component => {
					instanceGuids.AddRange(component.ImportInstances.Select(instance => instance.Instance.GlobalId.ToString()));
				});
			}
			// The basket becomes every instance of every listed system, and the viewer resets all
			// colours before the selection is re-highlighted.
			this.viewerSelectionBasket = new HashSet<string>(instanceGuids);
			this.viewer.ShowAllObjects();
			this.viewer.ResetAllBuildingColors();
			this.UpdateViewer(this.selectedGuids, null);
		}

		private void SetViewerHome(object param) {
			this.viewer.SetViewPoint("Home");
		}

		private void Zoom(object parameter) {
			if (this.selectedGuids == null || !this.selectedGuids.Any()) {
				return;
			}
			// One object is targeted directly; two or more are framed from above.
			if (this.selectedGuids.Count() == 1) {
				this.viewer.LookAtObject(this.selectedGuids.First());
				return;
			}
			this.viewer.LookAtObjectsFromTop(this.selectedGuids);
		}

		private bool CanZoomExecute(object param) {
			// Zoom is enabled only for a non-empty selection. Selection handlers raise
			// RaiseCanExecuteChanged so the button refreshes.
			if (this.selectedGuids == null) {
				return false;
			}
			return this.selectedGuids.Count() > 0;
		}

		private void Cleanup(object param) {
			// Unsubscribes from the project so a closed window no longer receives connection
			// events.
			this.project.IfcConnectionStatusChanged -= this.IfcConnectionStatusUpdates;
			this.viewer.CloseOmxModel();
		}

		private void OpenIfcFile(object param) {
			// The window is disabled while the project opens the file. On success the store is
			// rebound to the new EDM query, the configuration is reset, and the configuration
			// dialog is shown again.
			this.IsImportWindowEnabled = false;
			this.OnPropertyChanged("IsImportWindowEnabled");
			if (this.project.MainWindow.OpenIfcFile()) {
				this.SetEdmConnection(this.project.EDM.Query);
				//Reload ifc data on import configurations
				this.IsImportWindowEnabled = true;
				this.OnPropertyChanged("IsImportWindowEnabled");
				this.SelectImportConfiguration(null);
			} else {
				this.IsImportWindowEnabled = true;
				this.OnPropertyChanged("IsImportWindowEnabled");
			}
		}

		private void IfcConnectionStatusUpdates(IfcConnectionStatusChangedType status) {
			switch (status) {
				case IfcConnectionStatusChangedType.DisConnected:
					// Any status not listed throws. Connect and reconnect need no viewer action
					// here.
					this.viewer.CloseOmxModel();
					break;
				case IfcConnectionStatusChangedType.ViewerModelChanged:
					this.ViewerModelFileUpdated(this.project.EDM.ViewerModelFileGenerationStatus);
					break;
				case IfcConnectionStatusChangedType.ReConnected:
				case IfcConnectionStatusChangedType.Connected:
					break;
				default:
					throw new ArgumentOutOfRangeException("status");
			}
		}

		private void ViewerModelFileUpdated(ViewerModelFileGenerationStatus status) {
			switch (status) {
				case ViewerModelFileGenerationStatus.InProgress:
					// While a new viewer model is being generated, the open model is closed only
					// for SQLite connections. A successful generation reloads it from the
					// project's path.
					if (this.project.EDM.ConnectionType == EDMConnectionType.SQLite) {
						this.viewer.CloseOmxModel();
					}
					break;
				case ViewerModelFileGenerationStatus.Successful:
					this.viewer.SetTargetModel(this.project.EDM.ViewerModelPath);
					break;
				case ViewerModelFileGenerationStatus.Failed:
				case ViewerModelFileGenerationStatus.Unknown:
				case ViewerModelFileGenerationStatus.InvalidFileExtension:
					break;
				default:
					throw new ArgumentOutOfRangeException("status");
			}
		}

		private void SetEdmConnection(RemoteQuery remoteQuery) {
			// Replaces the store and empties the basket. Clearing the configuration rebuilds,
			// which empties the list, but only when a configuration was selected before.
			this.store = IfcObjectStore.GetInstance(remoteQuery);
			this.viewerSelectionBasket = new HashSet<string>();
			//set null to rebuild component list
			this.SelectedConfiguration = null;
			this.OnPropertyChanged("SelectedConfiguration");
		}

		private void ViewerReady() {
			// Starts in shown mode, which greys every object and restores basket colours, then
			// applies standard navigation and the Home viewpoint.
			this.ShowItemsOutsideSelection = true;
			this.OnPropertyChanged("ShowItemsOutsideSelection");
			this.viewer.NavigationStyle = OctagaViewerForm.NavigationType.Standard;
			this.SetViewerHome(null);
		}

		private void HandleElementForViewerChanged(object currentItem) {
			var previousSelectedGuids = this.selectedGuids;
			// Any other item type leaves the previous GUIDs in place. For a component, the Select
			// is deferred, so its GUIDs are read again each time selectedGuids is enumerated.
			if (currentItem is ComponentInstanceViewModel) {
				this.selectedGuids = new List<string> { (string)((ComponentInstanceViewModel)currentItem).Instance.GlobalId };
			} else if (currentItem is ComponentViewModel) {
				var cvm = (ComponentViewModel)currentItem;
				this.selectedGuids = cvm.ImportInstances.Select(instance => instance.Instance.GlobalId.ToString());
			} else if (currentItem is SystemViewModel) {
				var guidsList = new List<string>();
				((SystemViewModel)currentItem).ImportComponents.ForEach(component => guidsList.AddRange(component.ImportInstances.Select(instance => instance.Instance.GlobalId.ToString())));
				this.selectedGuids = guidsList;
			}

			this.ZoomCommand.RaiseCanExecuteChanged();

			// The previous selection goes to UpdateViewer so it can be restored before the new one
			// is highlighted.
			this.UpdateViewer(this.selectedGuids, previousSelectedGuids);
		}

		private void HandleElementsForViewerChanged(IList<PreviewElementViewModel> selectedElements) {
			var previousSelectedGuids = this.selectedGuids;

			var instanceGuids = new List<string>();
			foreach (var selectedElement in selectedElements) {
				if (selectedElement is ComponentViewModel) {
					var cvm = (ComponentViewModel)selectedElement;
					instanceGuids.AddRange(cvm.ImportInstances.Select(instance => instance.Instance.GlobalId.ToString()));
				} else if (selectedElement is SystemViewModel) {
					((SystemViewModel)selectedElement).ImportComponents.ForEach(component => instanceGuids.AddRange(component.ImportInstances.Select(instance => instance.Instance.GlobalId.ToString())));
				}
			}

			this.selectedGuids = instanceGuids;

			// Skips the viewer only when nothing is selected now and no selection was ever made. A
			// previous empty list still goes through.
			if (!this.selectedGuids.Any() && previousSelectedGuids == null) {
				return;
			}

			this.ZoomCommand.RaiseCanExecuteChanged();

			this.UpdateViewer(this.selectedGuids, previousSelectedGuids);
		}

		private void UpdateViewer(IEnumerable<string> currentSelectedGuids, IEnumerable<string> previousSelectedGuids) {
			var colorOutsideImportedSystems = Color.FromArgb(51, 147, 149, 152);
			// Of the previous selection, basket members get their own colour back. The others are
			// greyed or hidden depending on ShowItemsOutsideSelection.
			if (previousSelectedGuids != null) {
				var selectedInBasket = previousSelectedGuids.Intersect(this.viewerSelectionBasket);
				var notSelectedInBasket = previousSelectedGuids.Except(this.viewerSelectionBasket);
				this.viewer.ResetColor(selectedInBasket);
				if (this.ShowItemsOutsideSelection) {
					this.viewer.ColorObjects(notSelectedInBasket, colorOutsideImportedSystems, false);
				} else {
					this.viewer.HideObjects(notSelectedInBasket);
				}
			}

			// The previous selection is handled first, so a GUID in both lists ends up orange. In
			// hidden mode, selected objects outside the basket are shown first so the highlight is
			// visible.
			if (currentSelectedGuids != null) {
				if (!this.ShowItemsOutsideSelection) {
					var notSelectedInBasket = currentSelectedGuids.Except(this.viewerSelectionBasket);
					this.viewer.ShowObjects(notSelectedInBasket);
				}
				this.viewer.ColorObjects(currentSelectedGuids, Color.FromArgb(255, 241, 97, 38), false);
			}
		}

		private void SystemlistViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName != "SelectedPreviewElements") {
				return;
			}

			// The properties panel follows only a single selected element. Zero or several
			// selected elements pass null, which clears it, while the viewer still receives every
			// selected element.
			var currentItem = this.systemlistViewModel.SelectedPreviewElements.Count() == 1 ? this.systemlistViewModel.SelectedPreviewElements[0] : null;
			this.HandleElementForPropertiesViewChanged(currentItem);
			this.HandleElementsForViewerChanged(this.systemlistViewModel.SelectedPreviewElements);
		}

		private void HandleElementForPropertiesViewChanged(object currentItem) {
			PropertiesViewModel newPropertiesViewModel;
			if (currentItem is ComponentInstanceViewModel) {
				this.instancePropertiesViewModel.Instance = (ComponentInstanceViewModel)currentItem;
				newPropertiesViewModel = this.instancePropertiesViewModel;
			} else if (currentItem is ComponentViewModel) {
				this.componentPropertiesViewModel.Component = (ComponentViewModel)currentItem;
				newPropertiesViewModel = this.componentPropertiesViewModel;
			} else if (currentItem is SystemViewModel) {
				this.systemPropertiesViewModel.System = (SystemViewModel)currentItem;
				newPropertiesViewModel = this.systemPropertiesViewModel;
			} else {
				// For an unsupported or null item, the current panel is cleared but kept.
				if (this.PropertiesViewModel != null) {
					this.PropertiesViewModel.ClearProperties();
				}
				return;
			}

			// The same three panel view models are reused, so a change is raised only when the
			// panel type switches.
			if (newPropertiesViewModel != this.PropertiesViewModel) {
				this.PropertiesViewModel = newPropertiesViewModel;
				this.OnPropertyChanged("PropertiesViewModel");
			}
		}

		private void SelectImportConfiguration(object param) {
			var current = this.SelectedConfiguration;
			// With nothing selected, the dialog opens on the first configuration in label order,
			// as sorted in the constructor.
			if (current == null && this.Configurations.Any()) {
				current = this.Configurations.First();
			}

			var dialogViewModel = new SelectImportConfigurationViewModel(this, current);

			DialogServiceBase.CommonDialogService.ShowDialog<SelectImportConfigurationView>(this, dialogViewModel);
		}

		private void WindowLoaded(object param) {
			// Deferred through the dispatcher so the configuration dialog opens after the window
			// has finished loading.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
				this.SelectImportConfiguration(null);
			}));
		}

		private void HandleConfigurationChangedEvent(object sender, EventArgs e) {
			this.BuildComponentList(this.selectedConfiguration, this.store);
		}

		#endregion
	}

	/// <summary>
	/// Describes one selectable property source. The attribute constructor sets Tida_Attribute with
	/// the attribute's name and string id. The field constructor sets Tida_Field with a FieldCache
	/// and no string id. The third constructor takes every value explicitly.
	/// </summary>
	public class TidaPropertyOption {
		public enum TidaPropertyOptionType {
			Empty_String, Technical_Data, Tida_Attribute, Tida_Field
		}

		public TidaPropertyOption(ImportAttribute attribute) {
			this.OptionType = TidaPropertyOptionType.Tida_Attribute;
			this.Label = attribute.Name;
			this.StringId = attribute.AttributeStringId;
		}

		public TidaPropertyOption(string label, FieldCache fieldCache) {
			this.OptionType = TidaPropertyOptionType.Tida_Field;
			this.Label = label;
			this.FieldCache = fieldCache;
		}

		public TidaPropertyOption(TidaPropertyOptionType optionType, string label, string stringId) {
			this.OptionType = optionType;
			this.Label = label;
			this.StringId = stringId;
		}

		public FieldCache FieldCache {
			get;
			private set;
		}

		public string Label {
			get;
			private set;
		}

		public TidaPropertyOptionType OptionType {
			get;
			private set;
		}

		public string StringId {
			get;
			private set;
		}
	}
}
