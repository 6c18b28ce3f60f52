/*
 * Builds and drives a list of equipment rows for one Revit document. Each row pairs model family
 * types and their instances in a room with galteNix articles and their occurrences. Subclasses
 * supply the row factory and fill Equipment through GetRevitEquipment, GetGaltenixArticles and
 * MergeEquipmentList; GetMissingFamilySymbols then attaches further model types through parent and
 * child article ids. User commands are queued with GaltenixRevitPlugin.EnqueueOneTimeTask and run
 * later against the active document. The sync commands all go through SyncEquipment, which groups
 * rows by room and article, previews the changes, runs SyncInstancesMethod inside a transaction
 * and refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Fileservice;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// The row type must be both a row base and a typed row, so rows can be cloned, pumped and
	/// filled with model and galteNix data. The class also acts as the IFileProgress target for
	/// family downloads and uploads. It is the task owner passed to every queued task, so
	/// CancelAllTasks(this) reaches the tasks this list queued.
	/// </summary>
	public abstract class EquipmentListViewModel<TRowViewModel> : Torvoza.Galtenix.ViewModel.EquipmentListViewModel, IFileProgress, ITaskOwner where TRowViewModel : EquipmentViewModelBase, IEquipmentViewModel<TRowViewModel>
    {
        /// <summary>
        /// Cached option value; null means it has not been read from Registry yet. The getter fills
        /// it on first read, and the setter keeps the field and the stored value in step.
        /// </summary>
        private bool? lookForFamiliesInLinkedModels;
        /// <summary>
        /// Rows are always created through this factory, so every row of this list is bound to one
        /// Revit document, one galteNix room and one Revit spatial element.
        /// </summary>
        public abstract Func<IRevitCommandData, AbstractRoom, SpatialElement, TRowViewModel> EquipmentVMFactory { get; }
        /// <summary>
        /// Cached like lookForFamiliesInLinkedModels. A null read from Registry leaves the field
        /// null, so the next get asks Registry again.
        /// </summary>
        private bool? showInModelOnSelection;
        private bool? splitOnDataSync;
        private bool? solveAmbiguityOnDataSync;
        /// <summary>
        /// Total size passed to SetProgressRange and used as the "of" part of the progress text; it
        /// stays 0 until a range is set.
        /// </summary>
        private int progressRange;
        /// <summary>
        /// These lazily created commands stay null until their property is read for the first time,
        /// and are reused after that.
        /// </summary>
        private DelegateCommand syncAllDataCommand;
        private DelegateCommand selectInstanceAttributeConfigurationCommand;
        private DelegateCommand updateGaltenixCommand;
        private DelegateCommand updateAllModelCommand;
		/// <summary>
		/// Its Type decides whether the selector offers standard space or standard room
		/// configurations when this value is changed.
		/// </summary>
		public AttributeConfiguration StandardRoomAttributeConfiguration { get; protected set; }
        public DelegateCommand OpenCategoryDialogCommand { get; set; }

        /// <summary>
        /// Creates every row and list command up front. Each command is a RevitDelegateCommand, and
        /// most of them queue their real work for later.
        /// </summary>
        protected EquipmentListViewModel(IRevitCommandData data, AttributeConfiguration articleAttributeConfiguration)
        {
            ArticleAttributeConfiguration = articleAttributeConfiguration;
            // Taken from the plugin for this document at construction, and replaceable later
            // through SelectInstanceAttributeConfigurationCommand. If it is null, every sync stops
            // with an error message before anything is matched.
            InstanceAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(data);

            SelectUniqueRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectUniqueRoomAttributeConfiguration);
            SelectStandardRoomAttributeConfigurationCommand = new RevitDelegateCommand(SelectStandardRoomAttributeConfiguration);
            SelectArticleAttributeConfigurationCommand = new RevitDelegateCommand(SelectArticleAttributeConfiguration);
            AddToGaltenixCommand = new RevitDelegateCommand(AddToGaltenix);
            DeleteFromGaltenixCommand = new RevitDelegateCommand(DeleteFromGaltenix);
            ToggleOptionsCommand = new RevitDelegateCommand(ToggleOptions);
            SelectEquipmentCommand = new RevitDelegateCommand(SelectEquipment);
            OpenEquipmentListInGaltenixCommand = new RevitDelegateCommand(OpenEquipmentListInGaltenix);
            DeleteEquipmentCommand = new RevitDelegateCommand(DeleteEquipment);
            // Syncs only the clicked row, in its own transaction, using the upload direction
            // together with Create, MarkItemsToBePlaced and SyncData. No split or random matching
            // is used here, whatever the options say.
            AddEquipmentCommand = new RevitDelegateCommand(p =>
            {
                var vm = (EquipmentViewModelBase)p;
                SyncEquipment(new[] { vm },
                 SyncOccurrencesModes.Upload
                 | SyncOccurrencesModes.Create
                 | SyncOccurrencesModes.MarkItemsToBePlaced
                 | SyncOccurrencesModes.SyncData, transactionName: "Add galteNix Equipment");
            });
            LinkArticleCommand = new RevitDelegateCommand(LinkArticle);
            PlaceEquipmentCommand = new RevitDelegateCommand(PlaceEquipment);
            LoadFamilyCommand = new RevitDelegateCommand(LoadFamily);
            SaveFamilyCommand = new RevitDelegateCommand(SaveFamily);
            // IsCanceling stays true while pending tasks of this list are cancelled and the rows
            // are cleared, so the command's CanExecute is false during that time. Each
            // RaiseCanExecuteChanged call lets the bound button follow the flag.
            CancelCommand = new RevitDelegateCommand(o =>
            {
                IsCanceling = true;
                CancelCommand.RaiseCanExecuteChanged();
                GaltenixRevitPlugin.CancelAllTasks(this);
                Equipment.Clear();
                ProgressText = string.Empty;
                IsCanceling = false;
                CancelCommand.RaiseCanExecuteChanged();
            },
            p => !IsCanceling);
            OpenCategoryDialogCommand = new RevitDelegateCommand(o =>
            {
                // Queued because the selector needs command data built from the active document.
                // The status text asks the user to nudge Revit while the task has not run yet.
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var data2 = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                    OpenCategoryDialog(data2);
                }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            });
            RevitVisibility = Visibility.Visible;
        }

        #region Sync Category Settings
        /// <summary>
        /// Shows the family category selector modally, with this list as the owner.
        /// </summary>
        private void OpenCategoryDialog(IRevitCommandData data)
        {
            var fcs = new FamilyCategorySelectorViewModel(data);
            DialogServiceBase.CommonDialogService.ShowDialog<MultipleSelectorWindow>(this, fcs);
        }
        #endregion

        public DelegateCommand UpdateAllModelCommand
        {
            // Works on the rows that pass SelectedItemFilter, using Upload with Create, SyncData
            // and MarkItemsToBePlaced; MatchOccurrencesRandomly is added only when
            // SolveAmbiguityOnDataSync is on. The command is enabled while some row can add
            // missing equipment, or some row with an article can be deleted from Revit.
            get { return updateAllModelCommand ?? (updateAllModelCommand = new RevitDelegateCommand(o => SyncEquipment(Equipment.OfType<TRowViewModel>().Where(item => SelectedItemFilter.Condition.Invoke(item)), SyncOccurrencesModes.MarkItemsToBePlaced | SyncOccurrencesModes.Upload | SyncOccurrencesModes.SyncData | SyncOccurrencesModes.Create | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.MatchOccurrencesRandomly : 0), transactionName: "Update items placed in the model"), param => Equipment.OfType<TRowViewModel>().Any(vm => vm.CanAddMissingEquipment) || Equipment.OfType<TRowViewModel>().Any(vm => vm.Article != null && vm.CanDeleteFromRevit))); }
        }

        public DelegateCommand SyncAllDataCommand
        {
            get
            {
                return syncAllDataCommand ?? (syncAllDataCommand = new RevitDelegateCommand(o =>
                {
                    // Create and MarkItemsToBePlaced are always set. Split and random matching
                    // follow the options, and UpdateOccurrences with SyncData are added only for
                    // users whose EquipmentRights value is 2 or lower. Example: rights 3 with both
                    // options off gives just MarkItemsToBePlaced | Create, so no data is synced.
                    var syncMode = SyncOccurrencesModes.MarkItemsToBePlaced
                        | SyncOccurrencesModes.Create;

                    syncMode = syncMode | (SplitOnDataSync ? SyncOccurrencesModes.Split : 0);
                    syncMode = syncMode | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.MatchOccurrencesRandomly : 0);
                    syncMode = syncMode | (CSProject.CurrentInstance.CurrentUser.EquipmentRights <= 2 ? SyncOccurrencesModes.UpdateOccurrences | SyncOccurrencesModes.SyncData : 0);
                    // Only rows passing the current filter are synced. The command is enabled
                    // whenever the list holds at least one row of TRowViewModel.
                    SyncEquipment(Equipment.OfType<TRowViewModel>().Where(item => SelectedItemFilter.Condition.Invoke(item)), syncMode, transactionName: "Synchronize equipment data with galteNix");
                }, param => Equipment.OfType<TRowViewModel>().Any()));
            }
        }

        public DelegateCommand AddEquipmentCommand { get; set; }
        public DelegateCommand PlaceEquipmentCommand { get; set; }
        public DelegateCommand DeleteEquipmentCommand { get; set; }
        public DelegateCommand LinkArticleCommand { get; set; }
        public DelegateCommand LoadFamilyCommand { get; set; }
        public DelegateCommand SaveFamilyCommand { get; set; }

        #region Registry Option Settings
        public bool LookForFamiliesInLinkedModels
        {
            // The assignment inside ?? caches the read, so Registry is read only once. Here Value
            // is taken directly, while the other options fall back to false when the read gives
            // null.
            get => lookForFamiliesInLinkedModels ?? (lookForFamiliesInLinkedModels = Registry.ReadBoolean(Registry.Key.FFEOptionsLookInLinkedModels)).Value;
            set
            {
                // Writing updates the cache and the stored value together, so the next get returns
                // this value without reading Registry.
                lookForFamiliesInLinkedModels = value;
                Registry.WriteBoolean(Registry.Key.FFEOptionsLookInLinkedModels, value);
            }
        }

        public bool ShowInModelOnSelection
        {
            // The result of ReadBooleanDefaultTrue is cached. If that result is null, the property
            // reports false but the field stays null, so the next get reads Registry again.
            get => showInModelOnSelection ?? (showInModelOnSelection = Registry.ReadBooleanDefaultTrue(Registry.Key.ShowInModelOnSelection)) ?? false;
            set
            {
                showInModelOnSelection = value;
                Registry.WriteBoolean(Registry.Key.ShowInModelOnSelection, value);
            }
        }
        public bool SplitOnDataSync
        {
            // Reported as false until Registry holds a value. When set, it adds the Split flag to
            // SyncAllDataCommand.
            get => splitOnDataSync ?? (splitOnDataSync = Registry.ReadBoolean(Registry.Key.Split)) ?? false;
            set
            {
                splitOnDataSync = value;
                Registry.WriteBoolean(Registry.Key.Split, value);
            }
        }
        public bool SolveAmbiguityOnDataSync
        {
            // When true, every sync command except AddEquipmentCommand adds
            // MatchOccurrencesRandomly to its mode.
            get => solveAmbiguityOnDataSync ?? (solveAmbiguityOnDataSync = Registry.ReadBoolean(Registry.Key.MatchOccurrencesRandomly)) ?? false;
            set
            {
                solveAmbiguityOnDataSync = value;
                Registry.WriteBoolean(Registry.Key.MatchOccurrencesRandomly, value);
            }
        }
		#endregion

		#region General Command Items

		#region Attribute Config Commands
		public override DelegateCommand SelectInstanceAttributeConfigurationCommand
        {
            // The queued task shows the selector with only occurrence configurations. The current
            // value is replaced, and PropertyChanged raised, only when a different configuration
            // was picked.
            get => selectInstanceAttributeConfigurationCommand ?? (selectInstanceAttributeConfigurationCommand = new RevitDelegateCommand(o =>
                {
                    GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                    {
                        var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                        AttributeConfigurationSelectionViewModel _vm = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options { ShowOccurrenceAttributeConfigs = true });
                        DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, _vm);

                        AttributeConfigurationSelectionViewModel.AttributeConfigurationSelectionOption selectedConfig = _vm.OccurrenceAttributeConfigs.SelectedConfiguration;

                        // With nothing selected, the error is shown and Close is called on this
                        // list before returning, so the current configuration is left unchanged.
                        if (selectedConfig == null)
                        {
                            DialogServiceBase.CommonDialogService.ShowMessageBox(this, "No valid attribute configuration found! Please make sure that at least one valid configuration exists.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            Close();
                            return;
                        }

                        if (this.InstanceAttributeConfiguration != selectedConfig.Configuration)
                        {
                            this.InstanceAttributeConfiguration = selectedConfig.Configuration;
                            OnPropertyChanged(nameof(InstanceAttributeConfiguration));
                        }
                    }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
                }));
        }

        /// <summary>
        /// The current configuration's Type picks whether the selector offers space or room
        /// configurations. The same test later picks which selector list the choice is read from,
        /// so both tests must stay in step.
        /// </summary>
        public void SelectUniqueRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();

                if (UniqueRoomAttributeConfiguration.Type == SpaceAttributeConfigurationBuilder.TYPE)
                {
                    options.ShowSpaceAttributeConfigs = true;
                }
                else
                {
                    options.ShowRoomAttributeConfigs = true;
                }

                var data = new RevitIdelingCommandData(o.ActiveUIDocument.Document);
                AttributeConfigurationSelectionViewModel _vm = new AttributeConfigurationSelectionViewModel(data, options);
                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, _vm);

                AttributeConfiguration _selectedConfig;

                if (UniqueRoomAttributeConfiguration.Type == SpaceAttributeConfigurationBuilder.TYPE)
                {
                    _selectedConfig = _vm.SpaceAttributeConfigs.SelectedConfiguration.Configuration;
                }
                else
                {
                    _selectedConfig = _vm.RoomAttributeConfigs.SelectedConfiguration.Configuration;

                }

                // Reassigned and notified only when the choice differs, so bound views are not
                // refreshed for an unchanged selection.
                if (UniqueRoomAttributeConfiguration != _selectedConfig)
                {
                    UniqueRoomAttributeConfiguration = _selectedConfig;
                    OnPropertyChanged(nameof(UniqueRoomAttributeConfiguration));
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }
        /// <summary>
        /// Mirrors SelectUniqueRoomAttributeConfiguration for standard rooms.
        /// StandardRoomAttributeConfiguration.Type chooses between standard space and standard room
        /// configurations, both for the options shown and for the list read afterwards.
        /// </summary>
        public void SelectStandardRoomAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                AttributeConfigurationSelectionViewModel.Options options = new AttributeConfigurationSelectionViewModel.Options();

                if (StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                {
                    options.ShowStandardSpaceAttributeConfigs = true;
                }
                else
                {
                    options.ShowStandardRoomAttributeConfigs = true;
                }

                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                AttributeConfigurationSelectionViewModel _vm = new AttributeConfigurationSelectionViewModel(data, options);
                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, _vm);

                AttributeConfiguration _selectedConfig;

                if (StandardRoomAttributeConfiguration.Type == SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
                {
                    _selectedConfig = _vm.StandardSpaceAttributeConfigs.SelectedConfiguration.Configuration;
                }
                else
                {
                    _selectedConfig = _vm.StandardRoomAttributeConfigs.SelectedConfiguration.Configuration;

                }

                if (StandardRoomAttributeConfiguration != _selectedConfig)
                {
                    StandardRoomAttributeConfiguration = _selectedConfig;
                    OnPropertyChanged(nameof(StandardRoomAttributeConfiguration));
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }
        /// <summary>
        /// Like the instance selector but for article configurations. A missing selection shows the
        /// error and calls Close; a new choice replaces ArticleAttributeConfiguration and notifies.
        /// </summary>
        public void SelectArticleAttributeConfiguration(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                AttributeConfigurationSelectionViewModel _vm = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options { ShowArticleAttributeConfigs = true });
                DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, _vm);

                AttributeConfigurationSelectionViewModel.AttributeConfigurationSelectionOption selectedConfig = _vm.ArticleAttributeConfigs.SelectedConfiguration;

                if (selectedConfig == null)
                {
                    DialogServiceBase.CommonDialogService.ShowMessageBox(this, "No valid attribute configuration found! Please make sure that at least one valid configuration exists.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    Close();
                    return;
                }

                if (this.ArticleAttributeConfiguration != selectedConfig.Configuration)
                {
                    this.ArticleAttributeConfiguration = selectedConfig.Configuration;
                    OnPropertyChanged(nameof(ArticleAttributeConfiguration));
                }
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }
		#endregion

		#region Selection Time Changed
		/// <summary>
		/// Created on first read and then cached. The command parameter must be the row to update,
		/// and it is cast to EquipmentViewModelBase.
		/// </summary>
		public override DelegateCommand UpdateGaltenixCommand
        {
            // Updates galteNix from the model for one row. Download, occurrence update and split
            // are set here, and random matching is added only when the ambiguity option is on.
            get { return updateGaltenixCommand ?? (updateGaltenixCommand = new RevitDelegateCommand(param => SyncEquipment(new[] { (EquipmentViewModelBase)param }, SyncOccurrencesModes.MatchInstancesOfUnmatchedArticles | SyncOccurrencesModes.Split | SyncOccurrencesModes.Create | SyncOccurrencesModes.SyncData | SyncOccurrencesModes.Download | SyncOccurrencesModes.UpdateOccurrences | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.MatchOccurrencesRandomly : 0), transactionName: "Update Items planned in galteNix"))); }
        }

        public override string UpdateAllModelCommandLabel
        {
            get { return "Update Revit"; }
        }
        /// <summary>
        /// The prefixed key holds the responsibility list that MergeEquipmentList reads to decide
        /// which linked articles get rows.
        /// </summary>
        protected override Registry.IKey RegKeyArticleResponsibility { get { return Registry.Key.ArticleResponsibility.WithPrefix("revitplugin-"); } }

        /// <summary>
        /// Selects the row's instances in the active document. The view then zooms to the row's
        /// Revit room only if the selection is non-empty, so a row with no instances here leaves
        /// the view where it is.
        /// </summary>
        public override void SelectEquipment(object param)
        {
            var vm = (TRowViewModel)param;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                ModelInterface.SelectElementsInModel(vm.InstanceIdsInCurrentDocument, ui.ActiveUIDocument);
                if (ui.ActiveUIDocument.Selection.GetElementIds() != null && ui.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                    ModelInterface.ZoomOnElementInModel(vm.RevitRoomId, ui.ActiveUIDocument);
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }
        #endregion

        /// <summary>
        /// Same flags as UpdateGaltenixCommand, applied to every row that passes the current
        /// filter.
        /// </summary>
        protected override void UpdateAllGaltenix(IEnumerable<EquipmentViewModel> equipment)
        {
            var syncMode = SyncOccurrencesModes.MatchInstancesOfUnmatchedArticles
                         | SyncOccurrencesModes.Split
                         | SyncOccurrencesModes.Create
                         | SyncOccurrencesModes.SyncData
                         | SyncOccurrencesModes.Download
                         | SyncOccurrencesModes.UpdateOccurrences
                         | (SolveAmbiguityOnDataSync ? SyncOccurrencesModes.MatchOccurrencesRandomly : 0);
            // Items that are not EquipmentViewModelBase are dropped by OfType before the filter
            // runs.
            SyncEquipment(
                    equipment.OfType<EquipmentViewModelBase>().Where(item => SelectedItemFilter.Condition.Invoke(item)),
                    syncMode,
                    "Update Items planned in galteNix"
                );
        }

        /// <summary>
        /// Hands the work to RevitTaskExecutor as a named transaction and passes on the boolean
        /// that SyncEquipmentInTransaction returns. The equipment sequence is enumerated only when
        /// the transaction body runs, so a filtered query sees the rows as they are at that moment.
        /// </summary>
        protected void SyncEquipment(IEnumerable<EquipmentViewModelBase> equipment, SyncOccurrencesModes syncMode, string transactionName)
        {
            RevitTaskExecutor.ExecuteInTransaction(transactionName, data =>
                SyncEquipmentInTransaction(equipment, syncMode, data),
                this);
        }

        /// <summary>
        /// Builds one container per room and then syncs them all in one call. Rows are grouped by
        /// galteNix room and then by article, and each row with model types adds its matched
        /// instances. Returns false when no instance configuration is set or the preview is
        /// declined, and true once a sync has run. skipPreview is set by AddToGaltenix after it
        /// creates a new article.
        /// </summary>
        private bool SyncEquipmentInTransaction(IEnumerable<EquipmentViewModelBase> equipment, SyncOccurrencesModes syncMode, IRevitCommandData data, bool skipPreview = false)
        {
            if (InstanceAttributeConfiguration == null)
            {
                DialogServiceBase.CommonDialogService.ShowMessageBox(this, "No valid attribute configuration found! Please make sure that at least one valid configuration exists.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Distinct categories, compared by Id, gathered from article types and matched
            // instances. Instance shared parameters are created for each of them just before
            // syncing.
            var categories = new List<Category>();

            var matchedInstances = new List<Torvoza.Galtenix.Addins.Classes.MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>>();

            // group in the same room
            var roomGroups = equipment.Where(row => row.GaltenixRoom != null && row.RevitRoomId != null).GroupBy(row => row.GaltenixRoom.Id);

            foreach (var roomGroup in roomGroups)
            {
                // All rows in a group share one galteNix room, so the first row's Revit room id is
                // used for the whole group. If that element is not a spatial element, the whole
                // group is skipped.
                var revitRoom = data.Document.GetElement(roomGroup.First().RevitRoomId) as SpatialElement;
                if (revitRoom == null)
                {
                    continue;
                }

                // The room pair is marked Linked, with the model room wrapped for the sync and the
                // group's galteNix room as its counterpart.
                var linkedRoom = new LinkedItemBase<RevitSpatialElement, AbstractRoom>
                {
                    GaltenixItem = roomGroup.First().GaltenixRoom,
                    State = LinkedItemStates.Linked,
                    ExternalElement = new RevitSpatialElement(revitRoom)
                };

                // group in the same article
                var articleGroups = roomGroup.Where(row => row.Article != null && row.FamilySymbolIdsInCurrentDocument != null && row.FamilySymbolIdsInCurrentDocument.Any()).GroupBy(row => row.Article.Id);
                var matchedArticles = new List<MatchedArticleInstancesContainer<RevitInstance, RevitArticle>>();

                foreach (var articleGroup in articleGroups)
                {
                    // For each article group, only the first row's first type id is looked up. If
                    // that element is not a FamilySymbol, the whole group is skipped, including
                    // rows that point to other types.
                    var revitArticle = data.Document.GetElement(articleGroup.First().FamilySymbolIdsInCurrentDocument.First()) as FamilySymbol;
                    if (revitArticle == null)
                    {
                        continue;
                    }

                    // since categories presumably are the same for all instances of this article
                    // we just pike the first article to get all relevant categories.
                    if (categories.All(category => category.Id != revitArticle.Category.Id))
                    {
                        categories.Add(revitArticle.Category);
                    }

                    // One link object is shared by the containers of every row in this group, so
                    // each row adds its own container for the same article and type pair.
                    var linkedArticle = new LinkedItemBase<RevitArticle, Torvoza.Galtenix.Classes.Item.Article>
                    {
                        GaltenixItem = articleGroup.First().Article,
                        State = LinkedItemStates.Linked,
                        ExternalElement = new RevitArticle(revitArticle)
                    };

                    foreach (var articleRow in articleGroup)
                    {
                        // Each row matches its own instances against
                        // InstanceAttributeConfiguration. The categories of those instances that
                        // are not yet collected are appended.
                        var instancesOfArticle = articleRow.GetMatchedInstances(data, InstanceAttributeConfiguration);
                        matchedArticles.Add(new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(linkedArticle, instancesOfArticle));
                        
                        var newCategories = instancesOfArticle.MatchedInstances.Select(instance => instance.RevitElement.Symbol.Category).Where(newCategory => categories.All(category => category.Id != newCategory.Id)).ToList();
                        categories.AddRange(newCategories);
                    }
                }

                // Unmatched items are gathered only when the mode asks for them.
                // HandleRowsInModelWithAmbiguity collects the model instances of rows without an
                // article, grouped by type. MatchInstancesOfUnmatchedArticles collects occurrences
                // of rows that have an article, no model type and ToBeDrawn set, grouped by
                // article.
                var matchedInstancesByArticle = new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(matchedArticles)
                {
                    // fille the matched instance container with away for handling unmatched instances depending on the SyncOccurrencesMode.
                    InstancesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.HandleRowsInModelWithAmbiguity) ? roomGroup.Where(row => row.Article == null).SelectMany(row => GroupInstancesByArticle(row, data)) : Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>(),
                    OccurrencesOfUnmatchedArticles = syncMode.HasFlag(SyncOccurrencesModes.MatchInstancesOfUnmatchedArticles) ? roomGroup.Where(row => row.FamilySymbolIds == null || !row.FamilySymbolIds.Any()).Where(row => row.Article != null).Where(row => row.ToBeDrawn).GroupBy(row => row.Article).Select(groupOfOccurrences => new OccurrencesGroupedByArticle(groupOfOccurrences.Key, groupOfOccurrences.Where(rowVM => rowVM.Occurrences != null && rowVM.Occurrences.Occurrences != null).SelectMany(rowVM => rowVM.Occurrences.Occurrences))) : Enumerable.Empty<OccurrencesGroupedByArticle>()
                };

                // A room whose three collections are all empty is left out of both the preview and
                // the sync, even though its room pair was built.
                if (matchedInstancesByArticle.MatchedArticlesContent.Any() || matchedInstancesByArticle.InstancesOfUnmatchedArticles.Any() || matchedInstancesByArticle.OccurrencesOfUnmatchedArticles.Any()) // only show rooms that actually have instance to be synchronized.
                {
                    matchedInstances.Add(new MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>(linkedRoom, matchedInstancesByArticle));
                }
            }

            // Skipped when AddToGaltenix calls this right after creating a new article for the
            // row.
            if (!skipPreview)
            {
                // show a preview for the user.
                var preview = new GeneralSyncInstancesPreview(syncMode);
                // Each room adds its matched article contents plus one change record. The record
                // counts the unmatched model instances and holds the unmatched occurrences.
                foreach (var matchedInstancesByRoom in matchedInstances)
                {
                    // add each row in the model (aka expected instances) to the preview
                    matchedInstancesByRoom.MatchedArticlesContent.ForEach(preview.Add);
                    // add info about changes
                    var changes = new SimpleMatchedAggregatedOccurrence()
                    {
                        // number of instances in the model without matching Galtenix occurrence.
                        UnmatchedInstances = matchedInstancesByRoom.InstancesOfUnmatchedArticles.SelectMany(groupOfInstances => groupOfInstances).Count(),
                        // occurrences in Galtenix without matching instance.
                        UnmatchedOccurrences = matchedInstancesByRoom.OccurrencesOfUnmatchedArticles.SelectMany(groupOfOccurrences => groupOfOccurrences)
                    };
                    preview.Add(changes);
                }

                // when there is nothing to be done, don't show it to the user
                if (preview.IsChangeExpected)
                {
                    // show the preview
                    var messageTitle = syncMode.HasFlag(SyncOccurrencesModes.Download) ? "Update galteNix" : syncMode.HasFlag(SyncOccurrencesModes.Upload) ? "Update Model" : "Synchronize";
                    // The title follows the first flag found: Download gives "Update galteNix",
                    // otherwise Upload gives "Update Model", otherwise "Synchronize".
                    var dialogResult = DialogServiceBase.CommonDialogService.ShowMessageBox(this, $"{preview.ToString()} Proceed?", messageTitle, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                    // Any answer but Yes returns false before shared parameters are created or
                    // anything is synced.
                    if (dialogResult != MessageBoxResult.Yes)
                    {
                        return false;
                    }
                }

            }

            // Runs inside the same transaction as the sync, so the parameters exist on each
            // collected category before instance data is written.
            categories.ForEach(c => RevitUtilsExtensions.CreateInstanceSharedParameters(this.InstanceAttributeConfiguration, c, data.Document));

            // The same manager is passed to the sync method and to every SyncDataManager that the
            // factory creates for it.
            var instanceSyncManager = new InstanceSyncManager<IArticleOccurrence>(InstanceAttributeConfiguration);
            var instanceSync = new SyncInstancesMethod<RevitInstance, RevitArticle, RevitSpatialElement>(instanceSyncManager, updateGaltenix => new SyncDataManager(instanceSyncManager, updateGaltenix), new RevitInstancesMethodsProvider(data));

            // Article and room configurations are fetched fresh from the plugin for this document,
            // while the instance configuration is the one this list holds. The hide options come
            // from the list's current view settings.
            var opts = new SyncOptions(syncMode)
            {
                SelectedInstanceConfig = InstanceAttributeConfiguration,
                SelectedArticleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data),
                SelectedRoomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data),
                HideNotToBeModeled = HideNotToBeModeled,
                HideSubFFE = HideSubFFE
            };

            // Every room container collected above is synced in one call with these options.
            var result = instanceSync.Synchronize(opts, matchedInstances);

            // The list is rebuilt after every completed sync, whatever the result, so the rows
            // show the new model and galteNix state.
            RefreshCommand.Execute(null);

            // The result window opens only when exceptions were noted. Notes are split into three
            // groups: galteNix write discrepancies, unresolved matching and other errors.
            if (result.ResultNotes.ContainsExceptions)
            {
                // The three note groups are views of the same result notes, filtered by category:
                // discrepant values, ambiguous matches and general errors.
                SyncResultViewModel.Show(result.Changes, new ExceptionNote[]
                {
                    new DiscrepantValuesExceptionNote(result.ResultNotes.WithFilter(t => t == ResultCaregory.DiscrepantValues)),
                    new AmbiguityExceptionNote(result.ResultNotes.WithFilter(t => t == ResultCaregory.AmbiguousMatch)),
                    new GeneralErrorsExceptionNote(result.ResultNotes.WithFilter(t => t == ResultCaregory.GeneralError))
                });
            }
            return true;
        }

        /// <summary>
        /// Creates <see cref="InstancesGroupedByArticle{TArticleInstance,TArticle}"/>
        /// </summary>
        /// <param name="rowVM"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private IEnumerable<InstancesGroupedByArticle<RevitInstance, RevitArticle>> GroupInstancesByArticle(EquipmentViewModelBase rowVM, IRevitCommandData data)
        {
            // A missing row or a row with no instance ids in this document gives an empty
            // sequence, so the SelectMany above simply adds nothing.
            if (rowVM == null || rowVM.InstanceIdsInCurrentDocument == null)
            {
                return Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>();
            }

            // Ids that no longer resolve to a FamilyInstance are dropped. Instances are grouped by
            // their type's UniqueId, and each group is paired with a one-element array holding
            // that type. Example: three instances of type A and one of type B give two groups,
            // sized 3 and 1.
            return rowVM.InstanceIdsInCurrentDocument
                .Select(data.Document.GetElement)
                .OfType<FamilyInstance>()
                .Select(item => new RevitInstance(item))
                .GroupBy(instance => instance.RevitElement.Symbol, new FamilySymbolByUniqueIdComparer())
                .Select(groupOfInstances => new InstancesGroupedByArticle<RevitInstance, RevitArticle>(new[] { new RevitArticle(groupOfInstances.Key) }, groupOfInstances));
        }

        /// <summary>
        /// One model family type found in a room, together with its instances there. It is produced
        /// by GetRevitEquipment and consumed by MergeEquipmentList.
        /// </summary>
        protected class RevitEquipmentListEntry
        {
            public FamilySymbol FamilySymbol { get; set; }
            public IEnumerable<FamilyInstance> Instances { get; set; }
        }

        /// <summary>
        /// Compares family types by UniqueId, so separately fetched FamilySymbol objects for one
        /// element fall into the same group. Null equals only null, and a null type hashes to -1.
        /// </summary>
        private class FamilySymbolByUniqueIdComparer : IEqualityComparer<FamilySymbol>
        {
            public bool Equals(FamilySymbol x, FamilySymbol y)
            {
                return ReferenceEquals(x, y) || (x != null && y != null && x.UniqueId.Equals(y.UniqueId));
            }

            public int GetHashCode(FamilySymbol obj)
            {
                if (ReferenceEquals(obj, null)) return -1;
                return obj.UniqueId.GetHashCode();
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when TryGetFamilyInstances fails for the room. With
        /// the linked-model option on, instances from each placement of each linked document are
        /// appended, using that document's categories and the placement's transform. Types that
        /// ElementTypeComparer, keyed on the article key definition, finds equal form one entry,
        /// whose FamilySymbol is the first one met.
        /// </summary>
        protected IEnumerable<RevitEquipmentListEntry> GetRevitEquipment(SpatialElement room, IRevitCommandData data)
        {
            var categories = RevitExternalArticleAttributeManager.GetDefaultCategories(data);
            IEnumerable<FamilyInstance> instances;
            if (!RevitUtils.TryGetFamilyInstances(room, categories, out instances))
                return null;

            if (LookForFamiliesInLinkedModels)
            {
                var linkedModelsInstances = LinkedModelsManager.GetAllLinkedDocumentInstances(data);

                foreach (var instance in linkedModelsInstances)
                {
                    var linkedModelCategories = RevitExternalArticleAttributeManager.GetDefaultCategories(instance.Document);

                    foreach (var linkedModelInstanceData in instance.Instances)
                        instances = instances.Concat(RevitUtils.FamilyInstances(room, linkedModelCategories, instance.Document, linkedModelInstanceData.LinkTransform));
                }
            }

            var equalityComparer = new ElementTypeComparer(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);
            // The result is a lazy query; MergeEquipmentList turns it into a list before changing
            // it.
            var revitEquipment = instances
                .GroupBy(i => i.Symbol, equalityComparer)
                .Select(g => new RevitEquipmentListEntry { FamilySymbol = (FamilySymbol)g.Key, Instances = g.ToList() });

            return revitEquipment;
        }

        protected IEnumerable<Article> GetGaltenixArticles(IEnumerable<RevitEquipmentListEntry> modelEquipment, IEnumerable<RoomArticleOccurrence> occurrences, List<DbAttributeDefinition> attributeDefinitions)
        {
            // Reads each model type's value for the external key definition from the type's own
            // document. Those keys are then handed, with the occurrences and attribute
            // definitions, to the base overload.
            IEnumerable<object> modelArticleKeys = modelEquipment.Select(element => RevitUtils.GetElementValue(element.FamilySymbol.Document, element.FamilySymbol, ArticleAttributeConfiguration.ExternalAttributeKeyDefinition));
            return base.GetGaltenixArticles(modelArticleKeys, occurrences, attributeDefinitions);
        }

        /// <summary>
        /// Builds the rows for one room and adds them to Equipment in four passes. First come rows
        /// for each galteNix article that has occurrences. Next, model types of parent and child
        /// articles are attached. Then instances are moved into rows with fewer modeled than
        /// planned, and last, rows are made for the model types still unclaimed. revitEquipmentLeft
        /// shrinks as types are claimed.
        /// </summary>
        protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, IEnumerable<RoomArticleOccurrence> occurrences, IEnumerable<Article> articles, AbstractRoom room, SpatialElement revitRoom)
        {
            // A List argument is used as it is, so the removals below also shrink the caller's
            // list; any other sequence is copied.
            var revitEquipmentLeft = (revitEquipment as List<RevitEquipmentListEntry> ?? revitEquipment.ToList());
            var occurrencesLeft = (occurrences as List<RoomArticleOccurrence> ?? occurrences.ToList());
            var _articles = articles.ToList();
            var revitSymbols = revitEquipmentLeft.Select(s => s.FamilySymbol).ToList();
            var result = new List<TRowViewModel>();
            var incomplete = new Dictionary<FamilySymbol, TRowViewModel>();
            var syncer = new RevitArticleSyncManager(ArticleAttributeConfiguration);
            // The room's model types are matched against all passed articles. res.Linked pairs
            // articles with types and serves every later lookup by article id or type;
            // AllOnlyGaltenix supplies the articles left without a type.
            var res = syncer.SyncMatch(articles, revitSymbols, data);
            var galtenixOnlyArticles = res.AllOnlyGaltenix.Cast<Article>().ToList();

            // An empty list lets every linked article through. Otherwise only articles whose
            // responsibility attribute is in the list get rows in the linked branch below.
            var forbidden = Registry.ReadStringArray(RegKeyArticleResponsibility);
            var eqCompare = new ElementTypeComparer(ArticleAttributeConfiguration.ExternalAttributeKeyDefinition);

            // Occurrences without an article id are ignored, and the rest are handled one article
            // at a time. Articles missing from the passed list are skipped.
            foreach (var occs in occurrencesLeft.Where(o => o.ArticleId.HasValue).GroupBy(o => o.ArticleId.Value))
            {
                var linkedItem = res.Linked.FirstOrDefault(i => i.GaltenixItem.Id == occs.Key);
                var galtenixArticle = _articles.FirstOrDefault(a => a.Id == occs.Key);
                if (galtenixArticle == null)
                    continue;

                // A null parent_children_ids value becomes an empty array. When the article has no
                // link of its own, these ids are used to borrow the link of a related article.
                int[] parentIds = (int[])galtenixArticle.GetAttribute("parent_children_ids").Value ?? new int[0];
                if (linkedItem == null)
                {
                    linkedItem = res.Linked.FirstOrDefault(i => parentIds.Contains(i.GaltenixItem.Id));
                }
                if (linkedItem != null)
                {
                    if (!forbidden.Any() || forbidden.Contains(galtenixArticle.GetAttribute("responsibility").StrValue))
                    {
                        var row = revitEquipmentLeft.FirstOrDefault(s => s.FamilySymbol.Id == linkedItem.ExternalElement.RevitElement.Id);
                        var family = linkedItem.ExternalElement.RevitElement;
                        TRowViewModel inc = null;
                        if (row == null)
                        {
                            // No unclaimed entry has the linked type's Id. Instances are pumped
                            // from existing rows holding that type, largest DiffGrossModeledCount
                            // first, into one clone of the first such row, and occToDistribute
                            // counts down from the summed gross quantity. Example: with a quantity
                            // of 5, if the first donor yields 3 the next is asked for 2. When no
                            // row holds the type, no row is created for this article.
                            var occToDistribute = occs.Sum(o => o.GrossQuantity);
                            var sameTypeVMs = result.Where(row2 => row2.FamilySymbolIdsInCurrentDocument.Contains(family.UniqueId)).OrderByDescending(row2 => row2.DiffGrossModeledCount).GetEnumerator();
                            while (sameTypeVMs.MoveNext())
                            {
                                inc = inc ?? sameTypeVMs.Current.Clone(revitRoom);
                                var byLink = res.Linked.FirstOrDefault(link => link.GaltenixItem.Id.Equals(sameTypeVMs.Current.Article.Id));
                                var byRevitElement = byLink != null ? byLink.ExternalElement.RevitElement : null;
                                // Pumping is requested only when the donor row's own linked type
                                // differs, under the key comparer, from the type being
                                // distributed.
                                var toPump = !eqCompare.Equals(family, byRevitElement);
                                var instances = sameTypeVMs.Current.PumpInstancesOfType(data.Document, family, occToDistribute, toPump).ToList();
                                if (instances.Any())
                                {
                                    inc.SetRevitInfo(instances, data.Document);
                                    occToDistribute -= instances.Count;
                                }
                            }
                            if (inc != null)
                            {
                                inc.SetGaltenixInfo(galtenixArticle, occs);
                                result.Add(inc);
                            }
                        }
                        else
                        {
                            // The entry is claimed: the row takes all its instances and the
                            // article's occurrences, and the entry leaves the leftovers so no
                            // later pass reuses it.
                            inc = EquipmentVMFactory(data, room, revitRoom);
                            inc.SetRevitInfo(row.Instances, data.Document);
                            inc.SetGaltenixInfo(galtenixArticle, occs);
                            revitEquipmentLeft.Remove(row);
                            incomplete.Add(row.FamilySymbol, inc);
                            result.Add(inc);
                        }
                    }
                }
                else
                {
                    // This row starts with galteNix data only and may receive model instances in
                    // the later passes.
                    var addVM = EquipmentVMFactory(data, room, revitRoom);
                    // Articles with occurrences but no linked model type come from the
                    // galteNix-only set of the match result.
                    galtenixArticle = galtenixOnlyArticles.First(i => i.Id == occs.Key);
                    addVM.SetGaltenixInfo(galtenixArticle, occs);
                    result.Add(addVM);
                }
            }

            // Match model types of parent and child articles
            foreach (var row in result)
            {
                if (row.Article == null)
                    continue;

                // For each related id found among the loaded articles, the first unclaimed type
                // whose key string equals that article's galteNix key is given to this row and
                // removed from the leftovers. Ids that are not loaded are skipped.
                var relatedIds = (int[])row.Article.GetAttribute("parent_children_ids").Value ?? new int[0];
                foreach (var articleId in relatedIds)
                {
                    var relatedArticle = _articles.FirstOrDefault(a => a.Id == articleId);
                    if (relatedArticle == null)
                        continue;

                    var key = relatedArticle.GetAttribute(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue;
                    var entry = revitEquipmentLeft.FirstOrDefault(s => syncer.GetElementKeyValueAsString(new RevitArticle(s.FamilySymbol), ArticleAttributeConfiguration.ExternalAttributeKeyDefinition) == key);
                    if (entry != null)
                    {
                        row.SetRevitInfo(entry.Instances.ToList(), data.Document);
                        revitEquipmentLeft.Remove(entry);
                    }
                }
            }

            // The query is lazy, so each row's DiffGrossModeledCount is checked as the loop
            // reaches it, after earlier rows may already have taken instances. No row qualifies
            // when res.Linked is empty.
            var others = result.Where(row => row.Article != null && res.Linked.Any() && row.DiffGrossModeledCount < 0);

            // Match occurrences with similar articles
            foreach (var vm in others)
            {
                // The row's related ids are tried first and its own article id last. Each id that
                // has a link names a type whose donors are searched.
                var keys = (int[])vm.Article.GetAttribute("parent_children_ids").Value ?? Enumerable.Empty<int>();
                var iter = keys.Concat(new[] { vm.Article.Id });
                foreach (var articleId in iter)
                {
                    var linkedItem = res.Linked.FirstOrDefault(link => link.GaltenixItem.Id == articleId);
                    if (linkedItem != null)
                    {
                        // Donors have a positive DiffGrossModeledCount and hold the linked type,
                        // largest first. Example: a row at -2 asks its first donor for 2
                        // instances, and pumping stops once its count is no longer negative. These
                        // instances are pumped with toPump false.
                        var sameTypeVMs = result.Where(row => row.DiffGrossModeledCount  > 0 && row.FamilySymbolIdsInCurrentDocument.Contains(linkedItem.ExternalElement.RevitElement.UniqueId)).OrderByDescending(row => row.DiffGrossModeledCount).GetEnumerator();
                        while (vm.DiffGrossModeledCount < 0 && sameTypeVMs.MoveNext())
                        {
                            var instances = sameTypeVMs.Current.PumpInstancesOfType(data.Document, linkedItem.ExternalElement.RevitElement, (int)Math.Abs(vm.DiffGrossModeledCount), false).ToList();
                            if (instances.Any())
                                vm.SetRevitInfo(instances, data.Document);
                        }
                    }
                }
            }

            // Create the rest
            foreach (var element in revitEquipmentLeft)
            {
                // Each leftover type gets its own row, whose instances come from the first
                // leftover entry with this type's Id. A linked type also gets its article, with an
                // empty occurrence list.
                var vm = EquipmentVMFactory(data, room, revitRoom);
                var sym = element.FamilySymbol;
                vm.SetRevitInfo(revitEquipmentLeft.First(s => s.FamilySymbol.Id == sym.Id).Instances, data.Document);
                var link = res.Linked.FirstOrDefault(i => i.ExternalElement.RevitElement.UniqueId == sym.UniqueId);
                if (link != null)
                {
                    vm.SetGaltenixInfo(link.GaltenixItem, new List<RoomArticleOccurrence>());
                }
                result.Add(vm);
            }

            // Rows are sorted by LinkSortStatus and then by article label before AddRangeUnique
            // adds them.
            Equipment.AddRangeUnique(result.OrderBy(e => e.LinkSortStatus).ThenBy(e => e.GaltenixArticleLable));

            // Only RoomEquipmentViewModel rows are checked. Any row whose ModelCountTotal differs
            // from ModelCountCurrentModel gets its toggle button disabled.
            Equipment.OfType<RoomEquipmentViewModel>().Where(e => !(e.ModelCountTotal == e.ModelCountCurrentModel)).ForEach(e => e.IsToogleButtonEnabled = false);
        }

        /// <summary>
        /// For each row with an article, tries its parent and child ids and then its own id. A
        /// model type is added when exactly one type in the document's default categories carries
        /// that article's key and the row does not already hold it. Articles not in the passed list
        /// are loaded through ArticleBuilder with the key definition and added to a local copy, so
        /// the caller's list is not changed.
        /// </summary>
        protected void GetMissingFamilySymbols(IEnumerable<TRowViewModel> equipmentList, IEnumerable<Article> articles, IRevitCommandData data)
        {
            var eqList = equipmentList.Where(row => row.Article != null).ToList();
            var galtenixArticles = articles.ToList();
            var revitSymbols = RevitUtils.GetElementTypes(data.Document, RevitExternalArticleAttributeManager.GetDefaultCategories(data)).OfType<FamilySymbol>();

            var sync = new RevitArticleSyncManager(ArticleAttributeConfiguration);
            // Maps each key string to all document types carrying it. A key shared by two or more
            // types is ignored below, so an ambiguous key never attaches a type.
            var galtenixByResponsibleById = revitSymbols.ToLookup(s => sync.GetElementKeyValueAsString(new RevitArticle(s), ArticleAttributeConfiguration.ExternalAttributeKeyDefinition));

            // iterate through all rows
            foreach (var row in eqList.Where(vm => vm.Article != null))
            {
                var artList = (int[])row.Article.GetAttribute("parent_children_ids").Value;

                // A null parent_children_ids value leaves only the row's own article id to try.
                var iter = (artList ?? Enumerable.Empty<int>()).Concat(new[] { row.Article.Id });
                // iterate through not-yet found articles and synconyms
                foreach (var articleId in iter)
                {
                    var galtenixArticle = galtenixArticles.FirstOrDefault(a => a.Id == articleId);

                    if (galtenixArticle == null)
                    {
                        galtenixArticle = CSProject.CurrentInstance.ArticleBuilder.GetItem(articleId, CSProject.CurrentInstance.ArticleBuilder.GetDefaultAttributeDefinitions().Union(new[] { ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition }).ToList());
                        galtenixArticles.Add(galtenixArticle);
                    }

                    // get the key of the galtenix item
                    string galtenixArticleKey = galtenixArticle.GetAttribute(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue;

                    if (galtenixByResponsibleById.Contains(galtenixArticleKey) // can it be found...?
                        && galtenixByResponsibleById[galtenixArticleKey].Count() == 1 // and is it unique?
                        && !row.FamilySymbolIds.Contains(galtenixByResponsibleById[galtenixArticleKey].First().UniqueId)) // and the found element is not this one...
                    {
                        row.SetRevitInfo(galtenixByResponsibleById[galtenixArticleKey].First(), data.Document);
                    }
                }
            }
        }

        /// <summary>
        /// When the row has no article, the user enters level and responsibility, and a new article
        /// is created and saved. Its key is written into the model type and type data is synced,
        /// and then the row sync runs without a preview in the same transaction. Cancelling the
        /// dialog or a failed key write rolls back; a false sync result rolls back and refreshes
        /// the list.
        /// </summary>
        public override void AddToGaltenix(object param)
        {
            TRowViewModel vm = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var doc = ui.ActiveUIDocument.Document;

                RevitTaskExecutor.ExecuteInTransaction("Add Item to galteNix", transaction =>
                {
                    bool isCombinedTransaction = false;

                    // Check before adding to Galtenix if this tpye has an article already
                    if (vm.Article == null)
                    {
                        isCombinedTransaction = true;
                        var newArtDlgVm = new NewArticleViewModel();
                        DialogServiceBase.CommonDialogService.ShowDialog<NewArticleView>(this, newArtDlgVm);

                        if (!newArtDlgVm.DialogResult)
                        {
                            transaction.RollBack();
                            return;
                        }

                        string responsibility = newArtDlgVm.SelectedResponsibility;
                        // An empty responsibility is stored as null on the new article.
                        if (responsibility.Equals(string.Empty)) responsibility = null;

                        var newArticle = CSProject.CurrentInstance.ArticleBuilder.CreateNewItem();
                        newArticle.Level = newArtDlgVm.SelectedLevel;
                        newArticle.Responsibility = responsibility;
                        newArticle.Save();

                        // save the key data in Revit with the new article temporartily so that it can be read with the sync maanging class, and overwritten afterwards with the default values
                        var revitArticleSync = new RevitArticleSyncManager(ArticleAttributeConfiguration);
                        var family = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());
                        var revitArticle = new RevitArticle(family);

                        // Makes sure the category of the row's first type has the type shared
                        // parameter for the article configuration before the key is written into
                        // it.
                        RevitUtils.CreateTypeSharedParameter(ArticleAttributeConfiguration,
                            family.Category,
                            new RevitExternalArticleAttributeManager(data), doc);


                        // If the key cannot be written to the type, the transaction is rolled
                        // back. The article has already been saved in galteNix at this point.
                        if (!revitArticleSync.WriteKeyData(newArticle, revitArticle))
                        {
                            transaction.RollBack();
                            return;
                        }

                        revitArticleSync.SyncItemData(newArticle, revitArticle, true, true, false);

                        // When syncing left the article without a name, the family and type name
                        // from the model is used and the article is saved again.
                        if (string.IsNullOrEmpty(newArticle.Name))
                        {
                            var attrDef = new FamilySymbolAndTypeNameAttributeDefinition2(data.Document);
                            newArticle.Name = attrDef.GetValueFrom(family) as string;
                            newArticle.Save();
                        }

                        // The row is linked to the new article with no occurrences, so the sync
                        // that follows works on an article-linked row.
                        vm.SetGaltenixInfo(newArticle, null);
                    }
                    // ReSharper disable once PreserveArgumentsStyle
                    if (!SyncEquipmentInTransaction(new[] { vm }, SyncOccurrencesModes.Download | SyncOccurrencesModes.UpdateOccurrences | SyncOccurrencesModes.SyncData | SyncOccurrencesModes.Create | SyncOccurrencesModes.Split, data, isCombinedTransaction))
                    {
                        // The rollback undoes this transaction's model changes, and the refresh
                        // rebuilds the rows from the model.
                        transaction.RollBack();
                        RefreshCommand.Execute(null);
                    }
                }, (IRevitCommandData)data);
            }
            , this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        public void DeleteEquipment(object param)
        {
            var vm = (TRowViewModel)param;
            GaltenixRevitPlugin.EnqueueOneTimeTask(obj =>
            {
                var doc = obj.ActiveUIDocument.Document;
                // Deletes only surplus instances: the smaller of the model excess over GrossCount
                // and the instances in this document. Example: 7 modeled, 5 planned and 4 here
                // gives min(2, 4) = 2, so the first two ids go. A zero or negative count deletes
                // nothing.
                var count = Math.Min(vm.ModelCountTotal - vm.GrossCount, vm.ModelCountCurrentModel);
                var instances = vm.InstanceIdsInCurrentDocument.ToList();
                var trans = RevitUtils.InitializeTransaction(doc, "Delete galteNix Equipment");
                trans.Start();

                for (int i = 0; i < count; i++)
                {
                    var instance = doc.GetElement(instances[i]);
                    if (instance == null)
                    {
                        // A missing or undeletable element is reported and skipped. Only ids that
                        // Delete actually removed are taken out of the row.
                        MessageBox.Show("Unable to find element {0}".FormatWith(instances[i]));
                        continue;
                    }

                    ICollection<ElementId> deletedElements = null;
                    try
                    {
                        deletedElements = doc.Delete(instance.Id);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "Unable to delete element");
                        continue;
                    }

                    if (deletedElements == null || deletedElements.Count <= 0)
                        continue;

                    vm.DeleteInstance(instances[i]);
                }

                // If the commit does not succeed, the task returns, leaving the row, the list and
                // UpdateAllModelCommand as they are.
                if (RevitUtils.CommitWithChecks(trans, doc) != TransactionStatus.Committed)
                    return;

                // A row with no model instances left is removed from the list; any other row
                // refreshes its counts.
                if (vm.ModelCountTotal == 0)
                {
                    RemoveItemFromEquipmentList(vm);
                }
                else
                {
                    vm.Refresh();
                }
                // This command's enable state depends on which rows can add or delete instances,
                // so it is evaluated again.
                UpdateAllModelCommand.RaiseCanExecuteChanged();
            }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        public void PlaceEquipment(object param)
        {
            var vm = param as TRowViewModel;
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                // Placement needs an active plan view; otherwise the task returns without a
                // refresh.
                if (ui.ActiveUIDocument == null || !(ui.ActiveUIDocument.ActiveView is ViewPlan))
                    return;

                var doc = ui.ActiveUIDocument.Document;
                if (!vm.FamilySymbolIdsInCurrentDocument.Any())
                {
                    return;
                }
                FamilySymbol symbol;
                // With several types, the user picks one in a dialog that lists them by Name. A
                // null result places nothing, but the list still refreshes.
                if (vm.FamilySymbolIdsInCurrentDocument.Count() > 1)
                {
                    var symbols = vm.FamilySymbolIdsInCurrentDocument.Select(id => (FamilySymbol)doc.GetElement(id)).ToList();
                    symbol = SelectorDialog.Show("Choose wich symbol to place", symbols, "Name");
                }
                else
                {
                    symbol = (FamilySymbol)doc.GetElement(vm.FamilySymbolIdsInCurrentDocument.First());
                }
                if (symbol != null)
                {
                    try
                    {
                        // The placement prompt runs until the user ends it. Revit exceptions for
                        // an invalid operation or cancelling are shown as messages, and the
                        // refresh runs afterwards in every case.
                        ui.ActiveUIDocument.PromptForFamilyInstancePlacement(symbol);
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                RefreshCommand.Execute(null);
            }, this, "Place equipment in view and press ESC to end");
        }

        public void LinkArticle(object param)
        {
            // Preselects the row's article, or, when it has none, the dialog entry whose type Id
            // matches the row's first type. The dialog is shown modally and its view model is
            // disposed afterwards; the list then refreshes to show any new link.
            var occ = param as TRowViewModel;

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                using (var articleLinkVM = new ArticleSyncViewModel(data, this.ArticleAttributeConfiguration))
                {
                    if (occ.Article != null)
                    {
                        articleLinkVM.SelectedArticleId = occ.Article.Id;
                    }
                    else if (occ.FamilySymbolIdsInCurrentDocument.Any())
                    {
                        var symbol = ui.ActiveUIDocument.Document.GetElement(occ.FamilySymbolIdsInCurrentDocument.First()) as FamilySymbol;
                        if (symbol != null)
                        {
                            articleLinkVM.SelectedFamilySymbol = articleLinkVM.FamilySymbols.FirstOrDefault(s => s.Symbol.Id == symbol.Id);
                        }
                    }

                    var articleLinkDlg = new ArticleSyncWindow { LoadedCommand = articleLinkVM.LoadedCommand };
                    WpfUtil.ShowModalDialog(articleLinkDlg, articleLinkVM);
                }
                RefreshCommand.Execute(null);
            }, this, "Linking...");
        }

        /// <summary>
        /// The download completes before the load is queued, with this list passed in as the
        /// download's progress target. Only a successful download queues the load into the
        /// document, and the downloaded file is deleted right after loading. ProgressText is
        /// cleared as soon as the download returns, before the queued load runs.
        /// </summary>
        public void LoadFamily(object param)
        {
            var occ = (TRowViewModel)param;
            var article = occ.Article;

            string filename;
            ProgressText = "Starting download..";
            if (article.DownloadFamilyFile(Utils.GetdRofusTempPath(), out filename, this))
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
                {
                    var doc = ui.ActiveUIDocument.Document;
                    FamilyFileManager.LoadFamily(new RevitIdelingCommandData(doc), filename, article, this.ArticleAttributeConfiguration);
                    File.Delete(filename);
                    RefreshCommand.Execute(null);
                }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            }
            ProgressText = string.Empty;
        }

        public void SaveFamily(object param)
        {
            var occ = (TRowViewModel)param;

            // Throws at once, before anything is queued, when the row has no type in this
            // document.
            if (!occ.FamilySymbolIdsInCurrentDocument.Any())
            {
                throw new System.ApplicationException("There are no corresponding family symbols in current document.");
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
            {
                var doc = ui.ActiveUIDocument.Document;
                // Only the row's first type's family is saved. A family that is not editable is
                // skipped without any message.
                var fam = ((FamilySymbol)doc.GetElement(occ.FamilySymbolIdsInCurrentDocument.First())).Family;
                if (!fam.IsEditable)
                {
                    return;
                }
                try
                {
                    // The family is opened for editing, saved to a temporary .rfa file and closed
                    // before the upload to the row's article. A failure to delete the temp file is
                    // only reported.
                    var famDoc = doc.EditFamily(fam);
                    var tempFile = Utils.TempFile("rfa");
                    famDoc.SaveAs(tempFile);
                    famDoc.Close();
                    occ.Article.UploadFamilyFile(tempFile, fam.Name, this);
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch (IOException ex)
                    {
                        ReportError(ex.Message);
                    }
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
                {
                    // One exact Revit message is mapped to a viewer-mode error; any other
                    // InvalidOperationException gets a generic retry message. The refresh runs
                    // only after a successful save.
                    if (ex.Message == "Saving is not allowed in the current application mode.")
                    {
                        throw new GaltenixException("Unable to save families in Viewer mode", ex);
                    }

                    throw new GaltenixException("Unable to save the family - please try again.", ex);
                }
                RefreshCommand.Execute(null);
            }, this, "Saving Family...");
        }

        /// <summary>
        /// Shows the message with the title Error and a warning icon, as a plain message box rather
        /// than through the dialog service.
        /// </summary>
        public void ReportError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Both numbers are formatted as byte sizes. Before SetProgressRange is called, the total
        /// shows as zero bytes.
        /// </summary>
        public void ProgressChanged(int progress)
        {
            ProgressText = "{0} of {1}".FormatWith(Utils.FormatByteSize(progress), Utils.FormatByteSize(progressRange));
        }

        public void SetProgressRange(int range)
        {
            progressRange = range;
        }

        /// <summary>
        /// Task status text goes straight to ProgressText, and SetTaskFinished clears it when the
        /// task ends.
        /// </summary>
        public void SetTastExecuting(string message)
        {
            ProgressText = message;
        }

        public void SetTaskFinished()
        {
            ProgressText = "";
        }
	}

    #endregion
}
