/*
 * Builds the preview row for one system in an IFC-to-TIDA import tree. It is built either from an
 * IfcSystem or from a ready list of component view models. For an IfcSystem, it gathers the
 * system's grouped elements into components, picks a first classification suggestion and links an
 * already-imported TdbSystem. Setting TdbSystem or Classification raises change notifications and
 * asks sibling rows from previewVM to recompute ExistingSystems, so a TDB system claimed by one
 * row is not offered to another. Import creates or reuses the TdbSystem, saves it and imports
 * included, classified components; SetImportStatus must follow it, because only Import sets the
 * flag it checks.
 */
using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Galtenix.Tida.IfcImport.View;
using Torvoza.Edm.IfcClasses;
using IfcObject = Torvoza.Edm.IfcClasses.IfcObject;
using IfcElement = Torvoza.Edm.IfcClasses.IfcElement;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
	public class SystemViewModel : PreviewElementViewModel
	{
		private readonly TdbImportConfiguration configuration;
		private readonly SystemsPreviewViewModel previewVM;
		private readonly ObservableCollection<ComponentViewModel> importComponents;
		private TdbSystem tdbSystem;
		private bool isIncluded;
		private bool isExpanded;
		private bool isImportedInCurrentTransaction;
		private TdbSystemClassification classification;
		private List<TdbSystem> existing;

		/// <summary>
		/// Chains to the private constructor first; IfcSystem and Name stay unset here, so Import
		/// will not copy a Guid for such a system.
		/// </summary>
		public SystemViewModel(Project project, TdbImportConfiguration configuration,
			IEnumerable<ComponentViewModel> components, SystemsPreviewViewModel previewVM) : this(project, configuration, previewVM)
		{
			//synchronize all components
			this.importComponents = new ObservableCollection<ComponentViewModel>();
			importComponents.AddRangeUnique(components);
			// Lets WPF bindings see collection changes made on other threads, locking on
			// lockObject; that field's initializer runs before any constructor body, so it is
			// never null here.
			BindingOperations.EnableCollectionSynchronization(this.ImportComponents, lockObject);
		}

		public SystemViewModel(IfcSystem ifcSystem, Project project, TdbImportConfiguration configuration,
								SystemAndComponentBuilder builder, SystemsPreviewViewModel previewVM) : this(project, configuration, previewVM)
		{
			this.IfcSystem = ifcSystem;
			this.Name = ifcSystem.Name;

			//create components of ifcsystem
			IEnumerable<IfcObject> ifcObjects;
			// A system that groups nothing gets an empty list, so it ends up with no components,
			// no suggestions and a null Classification, which State shows as Red.
			if (IfcSystem.IsGroupedBy != null)
			{
				// OfType drops every related object that is not an IfcElement.
				ifcObjects = IfcSystem.IsGroupedBy.RelatedObjects.OfType<IfcElement>();
			}
			else
			{
				ifcObjects = new List<IfcObject>();
			}

			var components = builder.BuildComponentsFromIfcObjects(ifcObjects, this.configuration, this);

			this.importComponents = new ObservableCollection<ComponentViewModel>();
			importComponents.AddRangeUnique(components);
			BindingOperations.EnableCollectionSynchronization(this.ImportComponents, lockObject);

			//initialize classification suggestions
			this.ClassificationSuggestion = new ObservableCollection<TdbSystemClassification>(builder.GetSystemClassificationSuggestionsFromComponents(components));
			if (this.ClassificationSuggestion.Count > 0)
			{
				// Goes through the setter, but the value is already in ClassificationSuggestion,
				// so nothing is added.
				this.Classification = this.ClassificationSuggestion[0];
			}

			//check if ifc system is already imported into tda and set this system as existing
			var existingSys = builder.GetExistingTdbSystem(ifcSystem);
			this.IsNotAlreadyImported = existingSys == null;
			// Runs the TdbSystem setter even for null, which clears ExistingComponents and
			// refreshes each component.
			this.TdbSystem = existingSys;
		}

		private SystemViewModel(Project project, TdbImportConfiguration configuration, SystemsPreviewViewModel previewVM)
		{
			this.ClassificationSuggestion = new ObservableCollection<TdbSystemClassification>();
			this.Project = project;
			this.configuration = configuration;
			this.previewVM = previewVM;
			this.IsNotAlreadyImported = true;
		}

		public TdbImportConfiguration Configuration
		{
			get { return configuration; }
		}

		public override int ImportElementCount
		{
			get { return ImportComponents.Count; }
		}

		public override HorizontalAlignment IconHorizontalAlignment
		{
			get
			{
				return HorizontalAlignment.Left;
			}
		}

		public TdbSystem TdbSystem
		{
			get
			{
				return tdbSystem;
			}
			set
			{
				this.tdbSystem = value;
				this.IsExisting = tdbSystem != null;
				if (tdbSystem != null)
				{
					// Written to the field, not the property, so the classification is not added
					// to ClassificationSuggestion and ExistingSystems is not raised for this row.
					this.classification = tdbSystem.Classification;
					// For a system numbered 12 and named Heating, Name becomes "12 - Heating".
					this.Name = string.Format("{0} - {1}", tdbSystem.Number, tdbSystem.Name);
					ExistingComponents = new ObservableCollection<TdbComponent>(TdbSystem.GetComponents().Cast<TdbComponent>());
				}
				else
				{
					ExistingComponents = null;
				}
				ImportComponents.ForEach(c =>
				{
					c.RefreshExisting();
				});
				//also refresh the other systems in view which have the same classification
				if (classification != null)
				{
					// Rows with the same classification ID list their choosable systems minus
					// those claimed by other rows, so a change here must make them re-read
					// ExistingSystems.
					previewVM.GetSystems().Where(s => s != this && s.Classification != null && s.Classification.ID == classification.ID).ForEach(s =>
					{
						s.RefreshExisting();
					});
				}
				OnPropertyChanged("Classification");
				OnPropertyChanged("Name");
				OnPropertyChanged("IsExisting");
				OnPropertyChanged("IsNew");
			}
		}

		public ObservableCollection<TdbComponent> ExistingComponents { get; private set; }

		public IfcSystem IfcSystem { get; private set; }

		public TdbSystemClassification Classification
		{
			get
			{
				return classification;
			}
			set
			{
				this.classification = value;

				if (!ClassificationSuggestion.Contains(value))
				{
					ClassificationSuggestion.Add(value);
					OnPropertyChanged("ClassificationSuggestion");
				}
				OnPropertyChanged("ExistingSystems");
				OnPropertyChanged("Classification");
			}
		}

		public ObservableCollection<TdbSystemClassification> ClassificationSuggestion
		{
			get;
			private set;
		}

		public override string Label
		{
			get
			{
				var label = Name;
				if (tdbSystem != null)
				{
					// With the example above, Label reads "12 - Heating [TIDA: 12]".
					label += string.Format(" [TIDA: {0}]", tdbSystem.Number);
				}
				return label;
			}
		}
		
		public override bool IsIncluded
		{
			get
			{
				return isIncluded;
			}
			set
			{
				isIncluded = value;
				// Cascades to every import component; SetIncluded below sets only the flag,
				// without this cascade.
				ImportComponents.ForEach(comp =>
				{
					comp.IsIncluded = value;
				});
				OnPropertyChanged("IsIncluded");
				OnPropertyChanged("IsNotIncluded");
				OnPropertyChanged("CanChooseExisting");
			}
		}

		public ObservableCollection<ComponentViewModel> ImportComponents
		{
			get { return importComponents; }
		}

		public override int Level
		{
			get { return 1; }
		}

		public override ImageSource Icon
		{
			get
			{
				return VOIcons.GetIcon("IDT_SYSTEM", 24).ToImageSource();
			}
		}

		public SolidColorBrush State
		{
			get
			{
				// White when already imported, Red with no suggestion, Green with exactly one,
				// Orange with two or more.
				if (IsAlreadyImported)
				{
					return Brushes.White;
				}
				if (ClassificationSuggestion.Count == 0)
				{
					return Brushes.Red;
				}
				if (ClassificationSuggestion.Count == 1)
				{
					return Brushes.Green;
				}
				return Brushes.Orange;
			}
		}

		public override ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
		{
			// Returns a new empty collection on each read, so the row has no menu entries.
			get { return new ObservableCollection<ContextMenuItemViewModel>(); }
		}

		public bool IsExpanded
		{
			get
			{
				return isExpanded;
			}
			set
			{
				isExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}

		public override bool CanChooseExisting
		{
			get
			{
				// existing is filled only as a side effect of reading ExistingSystems, so this
				// stays false until that getter has run.
				return IsIncluded && IsNotAlreadyImported && Classification != null && existing != null && existing.Count > 0;
			}
		}

		public CompositeCollection ExistingSystems
		{
			get
			{
				// Rebuilt on each read: editable TDB systems of the current classification, minus
				// those other rows have already linked.
				existing = new List<TdbSystem>();
				if (Classification != null && IsNotAlreadyImported)
				{
					var tdbExList = ((TdbManager)Project.TdbManager).GetSystemsByClassificationId(Classification.ID).Where(sys => sys.Editable).ToList();
					if (tdbExList.Count > 0)
					{
						// Lazy query, evaluated again for each Contains call in the next line.
						var choosenSystems = previewVM.GetSystems().Where(vm => vm != this && vm.TdbSystem != null).Select(s => s.TdbSystem.ID);
						existing.AddRange(tdbExList.Where(s => !choosenSystems.Contains(s.ID)));

						OnPropertyChanged("CanChooseExisting");
						// The leading empty string gives the bound list a blank entry before the
						// real systems.
						return new CompositeCollection()
						{
							string.Empty,
							new CollectionContainer()
							{
								Collection = existing
							}
						};
					}
				}
				// Raised on both paths because existing has just been replaced.
				OnPropertyChanged("CanChooseExisting");
				return null;
			}
		}

		public void RefreshExisting()
		{
			// Only raises the notification; bindings then re-read the getter, which recomputes the
			// list.
			OnPropertyChanged("ExistingSystems");
		}

		public override void ChooseClassification(object param)
		{
			var view = new ChooseSystemClassificationView(Project);
			var result = DialogServiceBase.CommonDialogService.ShowDialog(view);
			if (result == true)
			{
				Classification = view.ChoosenClassification;
				// State is raised because the setter may have added a suggestion and changed its
				// count.
				OnPropertyChanged("State");
				OnPropertyChanged("ExistingSystems");
			}
		}

		public void UpdateListOfComponents(ComponentViewModel currentComponentVM)
		{
			// Does nothing for a component that is not in this row.
			if (importComponents.IndexOf(currentComponentVM) >= 0)
			{
				var componentConfig = currentComponentVM.ImportConfiguration;
				var system = currentComponentVM.ImportSystem;

				//first collect all components which share the configuration of the current component
				var movedComponents = importComponents.ToList().FindAll(c =>
				{
					return c.ImportConfiguration == componentConfig;
				});

				var objectsOfMovedComponents = new ObservableCollection<IfcObject>();
				foreach (var comp in movedComponents)
				{
					foreach (var inst in comp.ImportInstances)
					{
						objectsOfMovedComponents.Add(inst.Instance);
					}
				}

				//remove moved components
				foreach (var comp in movedComponents)
				{
					importComponents.Remove(comp);
				}
				//rebuild components from the collected ifc instances
				var builder = new SystemAndComponentBuilder(Project);
				// A fresh builder rebuilds from the collected instances, using the component's
				// ImportSystem and its configuration; the results are added to this row's list.
				var newComponents = builder.BuildComponentsFromIfcObjects(objectsOfMovedComponents, system.Configuration, system);
				foreach (var comp in newComponents)
				{
					importComponents.Add(comp);
				}
			}
		}

		/// <summary>
		/// Sets the flag without touching components or raising CanChooseExisting.
		/// </summary>
		internal void SetIncluded()
		{
			isIncluded = true;
			OnPropertyChanged("IsIncluded");
			OnPropertyChanged("IsNotIncluded");
		}

		internal bool Import(TidaImportLogger logger)
		{
			ThrowIfProjectIsMissing(this.Project);

			var tdbManager = (TdbManager)Project.TdbManager;

			if (TdbSystem == null)
			{
				ThrowIfTdbManagerIsMissing(tdbManager);

				// Classification must be non-null here. Assigning through the property also
				// renames the row to "Number - Name".
				TdbSystem = tdbManager.CreateNewSystem(Name, Classification, Classification.ID);
			}

			if (IfcSystem != null)
			{
				TdbSystem.Guid = IfcSystem.GlobalId;
			}

			var success = TdbSystem.Save();
			// Counted whether or not Save succeeded.
			logger.NoSystemsImported++;
			// Marks this row so a later SetImportStatus call acts on it.
			isImportedInCurrentTransaction = true;

			if (success)
			{
				// All stops at the first component whose Import returns false, so later components
				// are not imported.
				return ImportComponents
					.Where(c => c.IsIncluded && c.Classification != null)
					.All(component => component.Import(logger));
			}

			return false;
		}

		internal void SetImportStatus(bool success)
		{
			// Clears the flag first, so a second call without a new Import does nothing.
			if (isImportedInCurrentTransaction)
			{
				isImportedInCurrentTransaction = false;
				if (!success)
				{
					// On failure the link is dropped through the setter, which clears
					// ExistingComponents and refreshes sibling rows.
					TdbSystem = null;
				}
				// Uses the same filter as Import, so every included, classified component gets the
				// status.
				foreach (var comp in importComponents.Where(c => c.IsIncluded && c.Classification != null))
				{
					comp.SetImportStatus(success);
				}
			}
		}

		private static void ThrowIfProjectIsMissing(Project project)
		{
			if (project == null)
				throw new ArgumentNullException("project");
		}

		private static void ThrowIfTdbManagerIsMissing(Manager tdbManager)
		{
			if (tdbManager == null)
				throw new ArgumentNullException("tdbManager");
		}

		#region WPF Helpers
		/// <summary>
		/// Lock shared with WPF for both constructors' ImportComponents synchronization.
		/// </summary>
		private readonly object lockObject = new object();
		#endregion
	}
}
