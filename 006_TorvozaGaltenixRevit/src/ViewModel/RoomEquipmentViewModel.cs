/*
 * Drives one equipment row of a room list inside a Revit add-in: it pairs Revit family instances
 * in a room with occurrences stored in the galteNix database and shows them as expandable child
 * rows. LoadInstances builds two lists, matched occurrence rows and unmatched instance rows, which
 * InnerItems yields in that order and which the owning RoomEquipmentListViewModel inserts or
 * hides. Work that reads or edits the model is queued through
 * GaltenixRevitPlugin.EnqueueOneTimeTask, and the delete, link, unlink and create actions each
 * wrap their model edits in a Revit transaction that is rolled back or left uncommitted when a
 * step fails. Linking takes two steps: StartLinking stores the chosen instance id and notifies the
 * container, then the occurrence row picked next calls LinkInstanceToOccurrence, which uses up
 * that id.
 */
namespace Torvoza.Galtenix.Revit.ViewModel {
    using Torvoza.Galtenix.Classes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;
    using Torvoza.Galtenix.Revit.Classes;
    using Torvoza.MVVM;
    using Torvoza.Wpf;

    /// <summary>
    /// One expandable room equipment row; its child rows are built here and placed on screen
    /// through the list view model passed to the constructor.
    /// </summary>
    public class RoomEquipmentViewModel : EquipmentViewModelBase, IEquipmentViewModel<RoomEquipmentViewModel>, IEquipmentListItem {
        private readonly AttributeConfiguration articleConfig;
        /// <summary>
        /// UniqueId of the unmatched instance chosen by StartLinking; null when no link is pending.
        /// LinkInstanceToOccurrence and FinishLinkOperation clear it.
        /// </summary>
        private string externalInstanceToBeLinkedUniqueId;
        private bool isExpanded;
        private bool isEnabled = true;
        private DelegateCommand toggleInstancesCommand;
        private DelegateCommand onItemSelectedCommand;
        /// <summary>
        /// Container that inserts and hides child rows; also serves as RevitEquipmentListVM for the
        /// base class.
        /// </summary>
        protected readonly RoomEquipmentListViewModel ContextMethodsProvider;
        /// <summary>
        /// Both lists stay null until LoadInstances first runs; after that they are cleared and
        /// refilled in place on every reload.
        /// </summary>
        protected IList<OccurrenceRowMatchedViewModel> MatchedOccurrences;
        protected IList<OccurrenceRowModelInstanceViewModel> UnmatchedInstances;
        private bool isToogleButtonEnabled;

        public RoomEquipmentViewModel(RoomEquipmentListViewModel vm, AbstractRoom dbRoom, SpatialElement externalRoom)
            : base(vm, dbRoom, externalRoom) {
            // Starts out not loaded, so the first ShowInstances queues a LoadInstances call before
            // expanding; clones start the same way.
            IsInExpiredState = true;
            ContextMethodsProvider = vm;
            // The article configuration is read once from the container at construction and not
            // updated afterwards.
            articleConfig = vm.ArticleAttributeConfiguration;
            isToogleButtonEnabled = true;
        }

        /// <summary>
        /// Because I can not send the VM to the child equipment view models kernel
        /// </summary>
        public Action OnLinkOperationCompleted { private get; set; }

        /// <summary>
        /// Because I can not send the VM to the child equipment view models kernel
        /// </summary>
        public Action<IEnumerable<OccurrenceRowMatchedViewModel>> OnLinkOperationInitialized { private get; set; }

        /// <summary>
        /// Because I can not send the VM to the child equipment view models kernel
        /// </summary>
        public Action<RoomEquipmentViewModel> OnNoMoreInnerItems { private get; set; }

        /// <summary>
        /// Contains methods that are used to provide equipment list common functionality
        /// </summary>
        protected override ISharedListCommandsProvider RevitEquipmentListVM { get { return ContextMethodsProvider; } }

        protected override AttributeConfiguration ArticleConfiguration { get { return articleConfig; } }

        public DelegateCommand ToggleInstancesCommand {
            get {
                // Acts on the current isExpanded value rather than flipping it: true shows the
                // child rows, false hides them, so the IsExpanded binding must already carry the
                // new state when the command executes.
                return toggleInstancesCommand ?? (toggleInstancesCommand = new DelegateCommand(
                    o => {
                             if (isExpanded) {
                                 ShowInstances();
                             } else {
                                 HideInstances();
                             }
                         }));
            }
        }

        public DelegateCommand OnItemSelectedCommand {
            get {
                return onItemSelectedCommand ?? (onItemSelectedCommand = new DelegateCommand(
                    o => {
                         }));
            }
        }

        public bool IsToogleButtonEnabled {
            get { return isToogleButtonEnabled; }
            set { isToogleButtonEnabled = value; OnPropertyChanged("IsToogleButtonEnabled"); }
        }

        public bool IsEnabled {
            get { return isEnabled; }
            set { isEnabled = value; OnPropertyChanged("IsEnabled"); }
        }

        public bool IsExpanded {
            get { return isExpanded; }
            set {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
                // Also raises ContextMenuItems so bindings that depend on the expanded state
                // re-read it.
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// Only ShowInstances clears this, after a load; RefreshInnerItems reloads the lists
        /// without touching it.
        /// </summary>
        public bool IsInExpiredState { get; set; }

        /// <summary>
        /// Matched occurrence rows first, then unmatched instance rows. The concatenation is
        /// re-evaluated on each enumeration, so Count() after an Add sees the new row. Example: 2
        /// matched and 3 unmatched rows give positions 0 to 4, with the unmatched rows at 2 to 4.
        /// </summary>
        public IEnumerable<OccurrenceRowViewModel> InnerItems { get { return MatchedOccurrences.Concat<OccurrenceRowViewModel>(UnmatchedInstances); } }

        /// <summary>
        /// Factory that wires each occurrence row's buttons and events to this view model's
        /// handlers. A quantity change only calls base.Refresh, so it does not reload the child
        /// rows.
        /// </summary>
        private Func<MatchedOccurrence, OccurrenceRowMatchedViewModel> CreateOccurrenceViewModel {
            get {
                return matchedOccurrence => new OccurrenceRowMatchedViewModel(matchedOccurrence,
                    EquipmentListVM.InstanceAttributeConfiguration) {
                        OnOccurrenceSelected = LinkInstanceToOccurrence,
                        OnShowInGaltenixButtonPressed = OpenOccurrenceInGaltenix,
                        OnInstancesPlaced = RefreshAfterInstancesWereAdded,
                        OnInstancesDeleted = RefreshAfterInstancesWereDeleted,
                        OnItemsQuantityChanged = base.Refresh,
                        OnInstancesToBeSelected = SelectEquipmentInModel,
                        OnUpdateModelButtonPressed = UpdateModelForOccurrence,
                        OnDeleteButtonPressed = DeleteDbItem,
                        OnSplitButtonPressed = SplitInstances,
                        OnUnlinkButtonPressed = UnlinkInstances
                    };
            }
        }

        /// <summary>
        /// Factory for unmatched instance rows; their link and add buttons stay off until callers
        /// set IsLinkEnabled and IsAddToGaltenixEnabled.
        /// </summary>
        private Func<RevitExternalInstanceWrapper, OccurrenceRowModelInstanceViewModel> CreateInstanceViewModel {
            get {
                return
                    instance =>
                        new OccurrenceRowModelInstanceViewModel(instance) {
                            OnLinkButtonPressed = StartLinking,
                            OnInstancesToBeSelected = SelectEquipmentInModel,
                            OnDeleteButtonPressed = DeleteExternalInstance,
                            OnAddToGaltenixButtonPressed = CreateOccurrenceForExternalInstance
                        };
            }
        }

        private bool CanCreateOccurrence {
            // True only when an Article is set, is not new and its Permission value is 2 or less;
            // gates the add-to-galteNix button on unmatched rows.
            get { return Article != null && !Article.IsNew && !(Article.Permission > 2); }
        }

        public RoomEquipmentViewModel Clone(SpatialElement revitRoom) {
            // Builds a fresh row for another Revit room over the same database room and carries
            // over the three container callbacks; the copy starts expired, so its instances load
            // on first expand.
            return new RoomEquipmentViewModel(ContextMethodsProvider, GaltenixRoom, revitRoom) {
                OnLinkOperationInitialized = OnLinkOperationInitialized,
                OnLinkOperationCompleted = OnLinkOperationCompleted,
                OnNoMoreInnerItems = OnNoMoreInnerItems
            };
        }

        public override void Refresh() {
            // Queues a reload of the child rows against the active document; base.Refresh is
            // called right after queuing and does not depend on the result of that reload.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => RefreshInnerItems(new RevitIdelingCommandData(ui.ActiveUIDocument.Document)),
                (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            base.Refresh();
        }

        /// <summary>
        /// Cancels a pending link: forgets the chosen instance and turns off linking on every
        /// matched row. MatchedOccurrences is null before the first load, hence the
        /// null-conditional.
        /// </summary>
        public void FinishLinkOperation() {
            externalInstanceToBeLinkedUniqueId = null;
            MatchedOccurrences?.ForEach(o => o.DisableLinking());
        }

        private void StartLinking(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstance) {
            externalInstanceToBeLinkedUniqueId = occurrenceRowModelInstance.ExternalInstanceId;
            // The container is only notified when both callbacks are set, so it is never told that
            // a link has started without also having a way to be told it ended; the id is stored
            // either way.
            if (OnLinkOperationInitialized != null && OnLinkOperationCompleted != null) {
                OnLinkOperationInitialized(MatchedOccurrences);
            }
        }

        private void DeleteDbItem(RoomArticleOccurrence dbItem) {
            if (Occurrences.DeleteOccurrence(dbItem)) {
                // A row with no model instances and a gross count of zero is handed to the
                // container through OnNoMoreInnerItems; otherwise a full Refresh reloads the rows.
                // Nothing happens when DeleteOccurrence returns false.
                if (ModelCountTotal == 0 && GrossCount == 0) {
                    OnNoMoreInnerItems(this);
                } else {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Deletes one unmatched family instance from the model in its own transaction, then
        /// removes its row and updates the counts.
        /// </summary>
        private void DeleteExternalInstance(OccurrenceRowModelInstanceViewModel instanceViewModel) {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => {
                var doc = ui.ActiveUIDocument.Document;
                var commandData = new RevitIdelingCommandData(doc);
                var transaction = RevitUtils.InitializeTransaction(doc);
                // The transaction is named after the instance label and the room, so it reads that
                // way in Revit's undo list.
                if (transaction.Start(
                    StringExtensions.FormatWith("Deleted {0} from room \"{1}\".",
                        instanceViewModel.ModelLabel, ModelRoomName)) != TransactionStatus.Started) {
                    TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for deleting the family instance.");
                    return;
                }

                if (!instanceViewModel.Delete(commandData)) {
                    TaskDialog.Show("Unable to delete family instance", "Unable to delete the family instance from the model. Aborting.");
                    transaction.RollBack();
                    return;
                }

                // If the commit fails, the lists and the rows on screen are left as they were.
                if (RevitUtils.CommitWithChecks(transaction, commandData.Document) != TransactionStatus.Committed) {
                    TaskDialog.Show("Unable to complete transaction", "Unable to complete deliting the family instance from the model. Aborting.");
                    return;
                }

                // The row leaves the list before RefreshAfterInstancesWereDeleted checks
                // InnerItems, so deleting the last child row triggers OnNoMoreInnerItems.
                UnmatchedInstances.Remove(instanceViewModel);

                // Child rows are only on screen while the row is expanded, so hiding is needed
                // only then.
                if (IsExpanded) {
                    ContextMethodsProvider.HideInnerItem(instanceViewModel);
                }

                RefreshAfterInstancesWereDeleted(new[] { instanceViewModel.ExternalInstanceId });
            }, (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        private void UpdateModelForOccurrence(OccurrenceRowMatchedViewModel occurrenceVM) {
            // Queued so the occurrence row can adjust the model's items for this Revit room
            // through the active document.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => occurrenceVM.AdjustModelItems(new RevitIdelingCommandData(ui.ActiveUIDocument.Document), RevitRoomId),
                (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// On the first expand, and after a clone, loading needs the document, so it runs inside a
        /// queued Revit task that also expands. Later expands reuse the loaded lists without
        /// reading the model again.
        /// </summary>
        private void ShowInstances() {
            if (IsInExpiredState) {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui => {
                    var doc = ui.ActiveUIDocument.Document;
                    var commandData = new RevitIdelingCommandData(doc);
                    LoadInstances(commandData);
                    IsInExpiredState = false;
                    ExpandInnerItems();
                }, (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            } else {
                ExpandInnerItems();
            }
        }

        private void ExpandInnerItems() {
            var position = 0;
            // Inserts every child row under this row in order, matched then unmatched, at
            // positions 0, 1, 2 and so on.
            InnerItems.ForEach(i => ContextMethodsProvider.AddItemToList(this, i, position++));
        }

        private void HideInstances() {
            InnerItems.ForEach(ContextMethodsProvider.HideInnerItem);
        }

        /// <summary>
        /// Rebuilds both row lists. With family symbols and an article, room instances are matched
        /// against stored occurrences. With an article but no symbols, only occurrences are listed.
        /// With no article, every instance in the room becomes an unmatched row. Early returns
        /// leave both lists empty and skip the enable steps at the end.
        /// </summary>
        private void LoadInstances(IRevitCommandData data) {
            (MatchedOccurrences ?? (MatchedOccurrences = new List<OccurrenceRowMatchedViewModel>())).Clear();
            (UnmatchedInstances ?? (UnmatchedInstances = new List<OccurrenceRowModelInstanceViewModel>())).Clear();
            if ((FamilySymbolIds != null) && FamilySymbolIds.Any() && Article != null) {
                // Without an instance configuration no matching is possible, so both lists stay
                // empty.
                if (EquipmentListVM.InstanceAttributeConfiguration == null) {
                    return;
                }
                var instanceSyncManager = new InstanceSyncManager<RoomArticleOccurrence>(EquipmentListVM.InstanceAttributeConfiguration);
                // The Revit room may no longer exist in the document; then nothing is listed.
                var revitRoom = data.Document.GetElement(RevitRoomId) as SpatialElement;
                if (revitRoom == null) {
                    return;
                }
                // Ids that no longer resolve to a FamilySymbol are dropped; if none is left,
                // nothing is listed.
                var familySymbols =
                    FamilySymbolIds.Select(data.Document.GetElement)
                        .OfType<FamilySymbol>()
                        .Select(s => new RevitArticle(s)).ToList();
                if (!familySymbols.Any()) {
                    return;
                }
                var revitInstances =
                    InstanceIdsInCurrentDocument.Select(data.Document.GetElement)
                        .OfType<FamilyInstance>()
                        .Select(externalInstance => new RevitInstance(externalInstance)).ToList();
                // Without an occurrence container the list is empty, so every instance can only
                // end up unmatched.
                var dbOccurrences = Occurrences != null ? Occurrences.Occurrences.ToList() : new List<RoomArticleOccurrence>();
                IEnumerable<RevitInstance> unmatchedInstances;
                IEnumerable<RoomArticleOccurrence> notMappedOccurrences;
                // MatchGroupOfOccurrences returns groups plus leftover instances and occurrences;
                // the three statements below route each group by whether it has a database item
                // and whether it is ambiguous.
                var groupsOfMatchedOccurrences =
                    instanceSyncManager.MatchGroupOfOccurrences(revitInstances,
                        dbOccurrences, out unmatchedInstances,
                        out notMappedOccurrences).ToList();
                // A group with an item becomes a full matched row unless it is ambiguous with
                // nothing linked. Its linked instances are kept; its not-linked instances count as
                // matched only when the group is unambiguous. Every row uses the first resolved
                // family symbol as its external article. Example: an ambiguous group with 1 linked
                // and 2 not-linked instances gives a row with 1 linked and no matched instances,
                // and the 2 go to the unmatched list below.
                MatchedOccurrences.AddRangeUnique(groupsOfMatchedOccurrences
                    .Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null)
                    .Where(matchedOccurrence => !matchedOccurrence.IsAmbiguous || matchedOccurrence.LinkedInstances.Any())
                    .Select(matchedOccurrence => new MatchedOccurrence(matchedOccurrence.GaltenixItem, Article) {
                        ExternalArticle =
                            new RevitExternalArticleWrapper(
                            familySymbols.First()),
                        LinkedInstances =
                            matchedOccurrence.LinkedInstances.Select(instance => new RevitExternalInstanceWrapper(instance))
                            .ToList(),
                        MatchedInstances =
                            !matchedOccurrence.IsAmbiguous
                            ? matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances)
                            .Select(instance => new RevitExternalInstanceWrapper(instance))
                            .ToList()
                            : new List<RevitExternalInstanceWrapper>()
                    }).Select(CreateOccurrenceViewModel));

                // Occurrences that matched nothing, plus the items of ambiguous groups with no
                // linked instance, become rows that carry no instances.
                MatchedOccurrences.AddRangeUnique(notMappedOccurrences.Concat(
                        groupsOfMatchedOccurrences.Where(matchedOccurrence =>
                            matchedOccurrence.GaltenixItem != null && matchedOccurrence.IsAmbiguous && !matchedOccurrence.LinkedInstances.Any())
                        .Select(matchedOccurrence => matchedOccurrence.GaltenixItem))
                    .Select(o => CreateOccurrenceViewModel(new MatchedOccurrence(o, Article))));

                // Unmatched rows are the leftover instances plus the not-linked instances of
                // groups that have no item or are ambiguous.
                UnmatchedInstances.AddRangeUnique(unmatchedInstances
                    .Concat(groupsOfMatchedOccurrences
                        .Where(matchedOccurrence => matchedOccurrence.GaltenixItem == null || matchedOccurrence.IsAmbiguous)
                        .SelectMany(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances)))
                    .Select(instance => new RevitExternalInstanceWrapper(instance)).Select(CreateInstanceViewModel));

            } else if (Article != null) {
                // Article but no family symbols: every stored occurrence becomes a row, and the
                // model is not read.
                MatchedOccurrences.AddRangeUnique(Occurrences.Occurrences.Select(o => CreateOccurrenceViewModel(new MatchedOccurrence(o, Article))));
            } else {
                // No article: every instance in the room is listed as unmatched.
                var revitInstances =
                    InstanceIdsInCurrentDocument.Select(data.Document.GetElement)
                        .OfType<FamilyInstance>()
                        .Select(externalInstance => new RevitInstance(externalInstance))
                        .ToList();
                UnmatchedInstances.AddRangeUnique(
                    revitInstances.Select(i => new RevitExternalInstanceWrapper(i)).Select(CreateInstanceViewModel));
            }

            // A link needs a target, so the link button on unmatched rows is enabled only when at
            // least one matched row exists.
            if (MatchedOccurrences.Any()) {
                UnmatchedInstances.ForEach(i => i.IsLinkEnabled = true);
            }

            // The add button is enabled only when CanCreateOccurrence holds.
            if (CanCreateOccurrence) {
                UnmatchedInstances.ForEach(i => i.IsAddToGaltenixEnabled = true);
            }
        }

        /// <summary>
        /// Creates a database occurrence for one unmatched instance and writes its key into that
        /// instance. The occurrence is created before the Revit transaction starts, so a later
        /// failure leaves it in the database unlinked, as the messages say.
        /// </summary>
        private void CreateOccurrenceForExternalInstance(OccurrenceRowModelInstanceViewModel occurrenceRowModelInstanceVM) {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var instance = data.Document.GetElement(occurrenceRowModelInstanceVM.ExternalInstanceId) as FamilyInstance;
                if (instance == null) {
                    TaskDialog.Show("A family instance is not found", "Unable to find the family instance. Occurrence will not be created. Please refresh the view and try again.");
                    return;
                }
                RoomArticleOccurrence occurrence;
                AttributeConfiguration configuration = EquipmentListVM.InstanceAttributeConfiguration;
                if (configuration == null) {
                    TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                    return;
                }
                // Passes 1 and all galteNix attributes of the instance configuration; false means
                // no occurrence was created, and the method stops before touching the model.
                if (!Occurrences.CreateOccurrence(1, configuration.AllGaltenixAttributes, out occurrence)) {
                    TaskDialog.Show("Unable to create an occurrence", "Unable to create an occurrence of a selected Item type. Please make sure that you have sufficient user rights to perform this operation.");
                    return;
                }
                var transaction = RevitUtils.InitializeTransaction(data.Document, string.Format("Linked \"{0}\" to a new occurrence", occurrenceRowModelInstanceVM.ModelLabel));
                if (transaction.Start() != TransactionStatus.Started) {
                    TaskDialog.Show("Unable to begin a transaction", "Unable to begin a transaction in Revit for linking a family instance to a new occurrence created in galteNix. The occurrence has been created, but not linked.");
                    return;
                }
                var instanceSyncManager = new InstanceSyncManager<RoomArticleOccurrence>(configuration);
                // The key attribute's shared parameter is created on the instance's category
                // before WriteKeyData writes the key into it.
                RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { configuration.KeyAttributeDefinition },
                    instance.Category, data.Document);
                if (instanceSyncManager.WriteKeyData(occurrence, new RevitInstance(instance))) {
                    if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed) {
                        TaskDialog.Show("Unable to compelete a transaction", "Unable to complete a transaction of linking a family instance to a new occurrence created in galteNix. The occurrence has been created, but not linked.");
                    }
                } else {
                    TaskDialog.Show("Unable to link to an occurrence", "Unable to link a family instance to a new occurrence created in galteNix. The occurrence has been created, but not linked.");
                    transaction.RollBack();
                }
                // Reached after a link success, a link failure or a commit failure, so the new
                // occurrence appears as a row in each case; only the early returns skip the
                // reload.
                RefreshInnerItems(data);
                base.Refresh();
            }, (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// Called when the user picks an occurrence row while a link may be pending. The model work
        /// is queued, but turning off linking and the completion callback run in this call, without
        /// waiting for the queued task.
        /// </summary>
        private void LinkInstanceToOccurrence(OccurrenceRowMatchedViewModel matchedOccurrence) {
            if (!string.IsNullOrWhiteSpace(externalInstanceToBeLinkedUniqueId)) {
                GaltenixRevitPlugin.EnqueueOneTimeTask(ui => {
                    var doc = ui.ActiveUIDocument.Document;
                    var data = new RevitIdelingCommandData(doc);
                    var externalInstance = doc.GetElement(externalInstanceToBeLinkedUniqueId) as FamilyInstance;
                    // The id is copied before the field is cleared because it is needed after
                    // commit to find the unmatched row; Single expects exactly one row with that
                    // id.
                    string instanceId = externalInstanceToBeLinkedUniqueId;
                    externalInstanceToBeLinkedUniqueId = null;
                    if (externalInstance != null) {
                        var transaction = RevitUtils.InitializeTransaction(doc);
                        if (transaction.Start(StringExtensions.FormatWith("Linked \"{0}\" in room \"{1}\".", externalInstance.Name, ModelRoomName)) != TransactionStatus.Started) {
                            TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for linking the family instance.");
                            return;
                        }
                        AttributeConfiguration configuration = EquipmentListVM.InstanceAttributeConfiguration;
                        if (configuration == null) {
                            TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                            transaction.RollBack();
                            return;
                        }
                        // The key attribute's shared parameter must exist on the instance's
                        // category before LinkInstance writes to it.
                        RevitUtilsExtensions.CreateInstanceSharedParameters(new[] { configuration.KeyAttributeDefinition },
                                            externalInstance.Category, doc);
                        string message;
                        var instanceSyncManager = new InstanceSyncManager<RoomArticleOccurrence>(configuration);
                        // On failure the row's message is shown in a warning dialog and the whole
                        // transaction is rolled back.
                        if (!matchedOccurrence.LinkInstance(new RevitInstance(externalInstance), instanceSyncManager, out message)) {
                            new TaskDialog("Unable to link the instance") {
                                MainInstruction = "The instance has not been linked because of the following error:",
                                MainContent = message,
                                CommonButtons = TaskDialogCommonButtons.Close,
                                MainIcon = TaskDialogIcon.TaskDialogIconWarning
                            }.Show();
                            transaction.RollBack();
                            return;
                        }
                        if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed) {
                            TaskDialog.Show("Unable to compelete a transaction", "Unable to complete a transaction of linking family instance(s) to an occurrence in galteNix. Aborting.");
                            return;
                        }
                        // Only after a successful commit is the linked instance's row hidden and
                        // taken out of the unmatched list.
                        var unmatchedInstanceVM = UnmatchedInstances.Single(vm => instanceId.Equals(vm.ExternalInstanceId));
                        ContextMethodsProvider.HideInnerItem(unmatchedInstanceVM);
                        UnmatchedInstances.Remove(unmatchedInstanceVM);
                    } else {
                        TaskDialog.Show("Selected item does not exist", "Selected item does not exist in the model. Most probably it has been recently deleted.");
                    }
                }, (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            }

            // Linking is turned off on all matched rows whether or not a link was pending.
            MatchedOccurrences?.ForEach(o => o.DisableLinking());

            // The container must supply OnLinkOperationCompleted; without it this throws after
            // linking has already been turned off.
            if (OnLinkOperationCompleted != null) {
                OnLinkOperationCompleted();
            } else {
                throw new ApplicationException("A callback method for enabling items in a list is not defined in a container view model.");
            }
        }

        /// <summary>
        /// Moves the matched, not linked, instances out of an occurrence row into new unmatched
        /// rows, without touching the model. Each row is inserted at InnerItems.Count() before
        /// being added to the list, so with 5 rows shown the first lands at 5 and the next at 6.
        /// </summary>
        private void SplitInstances(OccurrenceRowMatchedViewModel occurrenceViewModel) {
            var instancesToBeRemoved = occurrenceViewModel.RemoveMatchedInstances();
            var instanceViewModels = instancesToBeRemoved.Select(CreateInstanceViewModel);
            foreach (var instanceViewModel in instanceViewModels) {
                instanceViewModel.IsLinkEnabled = true;
                if (CanCreateOccurrence) {
                    instanceViewModel.IsAddToGaltenixEnabled = true;
                }
                ContextMethodsProvider.AddItemToList(this, instanceViewModel, InnerItems.Count());
                UnmatchedInstances.Add(instanceViewModel);
            }
        }

        /// <summary>
        /// Unlinks the given instances inside one transaction: any missing element or failed unlink
        /// rolls back all of them.
        /// </summary>
        private void UnlinkInstances(OccurrenceRowMatchedViewModel occurrenceViewModel, IEnumerable<RevitExternalInstanceWrapper> instancesToBeUnlinked) {
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => {
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                var transaction = RevitUtils.InitializeTransaction(data.Document, "Unlink galteNix occurrences");
                if (transaction.Start() != TransactionStatus.Started) {
                    TaskDialog.Show("Unable to start transaction", "Unable to start a transaction in Revit for unlinking family instance(s).");
                    return;
                }
                AttributeConfiguration configuration = EquipmentListVM.InstanceAttributeConfiguration;
                // The is test is false for null, so a missing configuration rolls back and stops.
                if (!(configuration is AttributeConfiguration)) {
                    TaskDialog.Show("Invalid instances configuration", "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                    transaction.RollBack();
                    return;
                }
                var instanceSyncManager = new InstanceSyncManager<RoomArticleOccurrence>(configuration);
                // Materialised once because the sequence is walked in the loop and again after
                // commit.
                var instancesToBeUnlinkedCopy = instancesToBeUnlinked as IList<RevitExternalInstanceWrapper> ??
                                                instancesToBeUnlinked.ToList();
                foreach (var instanceToBeUnlinked in instancesToBeUnlinkedCopy) {
                    var externalInstance = data.Document.GetElement(instanceToBeUnlinked.UniqueId) as FamilyInstance;
                    if (externalInstance == null) {
                        TaskDialog.Show("Family instance is not found", "Unable to find one of the family instances that were set to be unlinked. Please refresh the view and try again. Aborting.");
                        transaction.RollBack();
                        return;
                    }
                    string message;
                    if (!occurrenceViewModel.UnlinkInstance(new RevitInstance(externalInstance), instanceSyncManager, out message)) {
                        TaskDialog.Show("Unable to unlink a family instance",
                            "Unable to unlink one of the family instances from an occurrence planned in galteNix. The following error occurred:\n" + message);
                        transaction.RollBack();
                        return;
                    }
                }
                // If the commit fails, no rows are moved.
                if (RevitUtils.CommitWithChecks(transaction, data.Document) != TransactionStatus.Committed) {
                    TaskDialog.Show("Unable to compelete a transaction", "Unable to complete a transaction of unlinking family instance(s) from an occurrence planned in galteNix. Aborting.");
                    return;
                }

                // Add instances as UnmatchedInstances
                var newUnmatchedInstances = occurrenceViewModel.RemoveLinkedInstances(instancesToBeUnlinkedCopy.Select(i => i.UniqueId))
                    .Select(CreateInstanceViewModel);
                // Each unlinked instance becomes an unmatched row with linking enabled, appended
                // after the current rows; the occurrence row then updates itself through
                // RefreshView.
                foreach (var newUnmatchedInstance in newUnmatchedInstances) {
                    newUnmatchedInstance.IsLinkEnabled = true;
                    if (CanCreateOccurrence) {
                        newUnmatchedInstance.IsAddToGaltenixEnabled = true;
                    }
                    ContextMethodsProvider.AddItemToList(this, newUnmatchedInstance, InnerItems.Count());
                    UnmatchedInstances.Add(newUnmatchedInstance);
                }

                occurrenceViewModel.RefreshView();
            }, (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        private void SelectEquipmentInModel(IEnumerable<string> instanceIds) {
            // Selects the given instances, then zooms to the Revit room only if the selection
            // ended up non-empty.
            GaltenixRevitPlugin.EnqueueOneTimeTask(ui => {
                ModelInterface.SelectElementsInModel(instanceIds, ui.ActiveUIDocument);
                if (ui.ActiveUIDocument.Selection.GetElementIds() != null && ui.ActiveUIDocument.Selection.GetElementIds().Count > 0) {
                    ModelInterface.ZoomOnElementInModel(RevitRoomId, ui.ActiveUIDocument);
                }
            }, (RoomEquipmentListViewModel)EquipmentListVM, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        /// <summary>
        /// Old rows are hidden before LoadInstances clears the lists, because afterwards they can
        /// no longer be reached through InnerItems; the new rows are then inserted from position 0.
        /// When collapsed, only the lists are rebuilt.
        /// </summary>
        private void RefreshInnerItems(IRevitCommandData data) {
            if (IsExpanded) {
                InnerItems.ForEach(ContextMethodsProvider.HideInnerItem);
            }
            LoadInstances(data);
            if (IsExpanded) {
                var position = 0;
                InnerItems.ForEach(i => ContextMethodsProvider.AddItemToList(this, i, position++));
            }
        }

        /// <summary>
        /// Removes each deleted id through DeleteInstance and refreshes the base counts; when no
        /// child row remains and the container has set OnNoMoreInnerItems, it is told through that
        /// callback.
        /// </summary>
        private void RefreshAfterInstancesWereDeleted(IEnumerable<string> instanceIds) {
            instanceIds.ForEach(DeleteInstance);
            base.Refresh();
            if (!InnerItems.Any() && OnNoMoreInnerItems != null) {
                OnNoMoreInnerItems(this);
            }
        }

        /// <summary>
        /// Registers each newly placed id through AddInstance, then refreshes the base counts
        /// without reloading the child rows.
        /// </summary>
        private void RefreshAfterInstancesWereAdded(IEnumerable<string> instanceIds) {
            instanceIds.ForEach(AddInstance);
            base.Refresh();
        }

        /// <summary>
        /// Asks the running galteNix application, over a WCF named-pipe channel, to open this
        /// room's equipment window at the article and occurrence. On failure it shows the returned
        /// error message. If nothing listens on the pipe, EndpointNotFoundException is caught and
        /// the user is told that the application is not open.
        /// </summary>
        private void OpenOccurrenceInGaltenix(int occurrenceId, int listTypeId) {
            var channelFactory = new System.ServiceModel.ChannelFactory<WCF.IModelToDbWcfProxy>(new System.ServiceModel.NetNamedPipeBinding(), new System.ServiceModel.EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
            var client = channelFactory.CreateChannel();
            try {
                int processId;
                string errorMessage;
                var res = client.OpenEquipmentWindowAndSelectOccurrence(GaltenixRoom.Id, listTypeId, Article.Id, occurrenceId, out processId, out errorMessage);
                if (!res) {
                    System.Windows.MessageBox.Show(errorMessage, "galteNix Revit Plugin");
                } else {
                    // The service returns the process id of its window, which is brought to the
                    // front on success.
                    WpfUtil.SwitchToThisWindow(System.Diagnostics.Process.GetProcessById(processId).MainWindowHandle, true);
                }
                channelFactory.Close();
            } catch (System.ServiceModel.EndpointNotFoundException) {
                System.Windows.MessageBox.Show("galteNix application is not open", "galteNix Revit Plugin");
            }
        }
    }
}
