/*
 * Builds a list that compares equipment in building-model rooms or spaces with galteNix
 * occurrences, for rooms linked on both sides. The constructor sets up sorting, grid columns,
 * saved filters and commands. RefreshCommand clears Equipment and queues Run as a Revit task. Run
 * checks the configurations, loads galteNix rooms and matches them against the spatial elements
 * that a subclass returns from GetModelItems. It then queues one task per linked room, which
 * merges that room's galteNix occurrences with its Revit equipment, and one last task that
 * resolves family symbols and re-evaluates the bulk commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf.Controls;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Base for equipment lists that compare rooms from the building model with galteNix rooms;
    /// subclasses decide which spatial elements are read through GetModelItems.
    /// </summary>
    public abstract class ModelEquipmentListViewModel :
        EquipmentListViewModel<ModelEquipmentViewModel>, ISharedListCommandsProvider
    {
        #region Constructors

        /// <summary>
        /// Holds the available and chosen galteNix room columns; Run calls GetCurrentAttributes on
        /// it so only the room attributes shown in the grid, plus required ones, are loaded.
        /// </summary>
        private readonly AttributeDefinitionGridListColumnBuilder roomListbuilder;
        /// <summary>
        /// Does the same as roomListbuilder for article columns; Run starts its article attribute
        /// list from it.
        /// </summary>
        private readonly AttributeDefinitionGridListColumnBuilder articleListbuilder;

        /// <summary>
        /// The order of steps matters. SelectedModelObjectFilter is assigned before RefreshCommand
        /// exists, and this only works because the setter skips the refresh while its old value is
        /// still null.
        /// </summary>
        protected ModelEquipmentListViewModel(
            IRevitCommandData data,
            GaltenixRevitPlugin plugin,
            AttributeConfiguration articleAttributeConfiguration)
            : base(
            data,
            articleAttributeConfiguration)
        {
            // Sort by link status.
            ICollectionView view = CollectionViewSource.GetDefaultView(Equipment);
            // LinkSortStatus is the primary sort key, and GaltenixArticleLable orders rows within
            // the same link status.
            view.SortDescriptions.Add(
                new SortDescription(
                    "LinkSortStatus",
                    ListSortDirection.Ascending));
            view.SortDescriptions.Add(
                new SortDescription(
                    "GaltenixArticleLable",
                    ListSortDirection.Ascending));
            // Offers room columns from five attribute groups of the room builder, all bound under
            // the GaltenixRoom path and shown in the "galteNix room" group.
            this.roomListbuilder =
                AttributeDefinitionGridListColumnBuilder.Create(
                    CSProject.CurrentInstance.RoomBuilder);
            roomListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Name and Numbers"),
                "GaltenixRoom",
                "galteNix room");
            roomListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Functional Location"),
                "GaltenixRoom",
                "galteNix room");
            roomListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Areas and measurements"),
                "GaltenixRoom",
                "galteNix room");
            roomListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Groups"),
                "GaltenixRoom",
                "galteNix room");
            roomListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.RoomBuilder.GetAttributeDefinitions("Statuses"),
                "GaltenixRoom",
                "galteNix room");

            // The room columns form the base collection; article columns and fixed columns are
            // appended to it below.
            GridListViewColumnDefinitionCollection columns = roomListbuilder.GetColumnDefinitions();

            articleListbuilder =
                AttributeDefinitionGridListColumnBuilder.Create(
                    CSProject.CurrentInstance.ArticleBuilder);
            // Article columns are bound under the Article path, and AddRangeUnique merges them
            // into the room columns.
            articleListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity"),
                "Article",
                "galteNix Item");
            articleListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Identity data"),
                "Article",
                "galteNix Item");
            articleListbuilder.AddAvailableColumns(
                CSProject.CurrentInstance.ArticleBuilder.GetAttributeDefinitions("Groups"),
                "Article",
                "galteNix Item");

            columns.AddRangeUnique(articleListbuilder.GetColumnDefinitions());

            // The fixed columns show Revit room and family data; these come from the model rather
            // than from galteNix attribute definitions.
            columns.Add(
                new GridListColumnDefinition(
                    "ModelRoomNumber",
                    "Revit Room Number")
                {
                    GroupName = "Revit Room"
                });
            columns.Add(
                new GridListColumnDefinition(
                    "ModelRoomName",
                    "Revit Room Name")
                {
                    GroupName = "Revit Room"
                });
            columns.Add(new GridListColumnDefinition("RevitFamilyLable", "Family")
            {
                GroupName = "Revit Family"
            });
            columns.Add(new GridListColumnDefinition("RevitTypeLable", "Type")
            {
                GroupName = "Revit Family"
            });
            // The three count columns use ListViewColumnIncludeOption.Always, integer format and
            // width 40. They make up the plan-versus-design comparison.
            columns.Add(
                new GridListColumnDefinition(
                    "GrossCount",
                    "Planned",
                    ListViewColumnDataFormat.Integer,
                    40,
                    ListViewColumnIncludeOption.Always)
                {
                    GroupName = "Occurrence"
                });
            columns.Add(new GridListColumnDefinition("GaltenixOccurrencesComments", "Comments")
            {
                GroupName = "Occurrence",
                HelpText = "List of comments on the ocurrences in galteNix."
            });
            columns.Add(
                new GridListColumnDefinition(
                    "ModelCountTotal",
                    "Designed",
                    ListViewColumnDataFormat.Integer,
                    40,
                    ListViewColumnIncludeOption.Always)
                {
                    GroupName = "Occurrence"
                });
            columns.Add(
                new GridListColumnDefinition(
                    "DiffGrossModeledCount",
                    "Difference",
                    ListViewColumnDataFormat.Integer,
                    40,
                    ListViewColumnIncludeOption.Always)
                {
                    GroupName = "Occurrence",
                    HelpText = "Difference between plan and design: ModelCountTotal - GrossCount"
                });


            Columns = columns;
            // Sets ModelRoomNumber as the default sort column; ListSaver.Load runs afterwards with
            // the same collection.
            CurrentSortColumn = columns["ModelRoomNumber"];

            ModelFilters = SyncViewModel.RevitObjectFilter.All;
            // Column layout is saved in the registry under "EquipmentReport" for the current
            // project, and Load applies the stored layout to Columns.
            ListSaver = new GridListViewRegistrySaver("EquipmentReport", CSProject.CurrentInstance);
            ListSaver.Load(Columns);

            // The saved item filter is matched by comparing its Type text with the registry
            // string. When nothing matches, for example because no value has been stored yet, the
            // first filter is used.
            ItemFilters = ItemFilter.All;
            SelectedItemFilter =
                ItemFilters.FirstOrDefault(
                    f =>
                        f.Type.ToString() ==
                        Registry.ReadString(Registry.Key.ModelEquipmentItemFilter)) ?? ItemFilters[0];
            // The model filter is matched by its Index text, with ModelFilters[2] as the fallback.
            // The setter writes the chosen index back to the registry at once.
            SelectedModelObjectFilter =
                ModelFilters.FirstOrDefault(
                    f =>
                        f.Index.ToString() ==
                        Registry.ReadString(Registry.Key.ModelEquipmentRevitFilter)) ?? ModelFilters[2];
            // Any change to the multi-selection raises ContextMenuItems, so the bulk entries are
            // recomputed.
            SelectedItems = new ObservableCollection<ModelEquipmentViewModel>();
            SelectedItems.CollectionChanged +=
                (sender, args) => OnPropertyChanged("ContextMenuItems");
            // Clears the list right away, then queues Run with command data built from the active
            // document at the time the task runs.
            RefreshCommand = new RevitDelegateCommand(
                p =>
                {
                    Equipment.Clear();
                    GaltenixRevitPlugin.EnqueueOneTimeTask(
                        o =>
                            Run(new RevitIdelingCommandData(o.ActiveUIDocument.Document), o.ActiveUIDocument.Selection),
                        this,
                        "Refreshing...");
                });

            // Closing the project closes this list. The handler is kept in a local so that
            // WindowCloseCommand can detach the same delegate; otherwise the plugin would keep
            // calling Close on a dismissed list.
            EventHandler loginHandler = (sender, args) => Close();
            plugin.CloseProject += loginHandler;
            WindowCloseCommand = new RevitDelegateCommand(
                o =>
                {
                    // Cancels every task queued with this list as owner, so per-room tasks that
                    // are still pending do not run after the window closes.
                    GaltenixRevitPlugin.CancelAllTasks(this);
                    plugin.CloseProject -= loginHandler;
                });

            UpdateGaltenixSelectedItemsCommand = new RevitDelegateCommand(
                o => UpdateAllGaltenix(SelectedItems));

            // Combines quantity update, delete and add in a single flag set.
            // SolveAmbiguityOnAttributeValue is added only when SolveAmbiguityOnDataSync is true.
            UpdateRevitSelectedItemsCommand = new RevitDelegateCommand(
                obj =>
                    SyncEquipment(
                        SelectedItems,
                        SyncOccurrencesModes.UpdateRevitQuantity | SyncOccurrencesModes.Delete | SyncOccurrencesModes.Add |
                        (SolveAmbiguityOnDataSync
                            ? SyncOccurrencesModes.SolveAmbiguityOnAttributeValue
                            : SyncOccurrencesModes.None), "Update galteNix equipment"));
        }

        #endregion

        #region Properties

        public DelegateCommand UpdateRevitSelectedItemsCommand { get; set; }

        public DelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }

        public ObservableCollection<ModelEquipmentViewModel> SelectedItems { get; set; }

        public GridListViewRegistrySaver ListSaver { get; set; }

        public GridListViewColumnDefinitionCollection Columns { get; set; }
        public IGridListViewColumnDefinition CurrentSortColumn { get; set; }

        private SyncViewModel.RevitObjectFilter selectedModelObjectFilter;

        private ModelEquipmentViewModel selected;

        public SyncViewModel.RevitObjectFilter SelectedModelObjectFilter
        {
            get { return selectedModelObjectFilter; }
            set
            {
                // The old value is kept so the first assignment, made from the constructor, can be
                // told apart from later user changes.
                SyncViewModel.RevitObjectFilter oldValue = selectedModelObjectFilter;
                selectedModelObjectFilter = value;
                // Every assignment is saved to the registry, including the initial one that was
                // restored from it.
                Registry.WriteString(Registry.Key.ModelEquipmentRevitFilter, value.Index.ToString());

                // Only later assignments reload the list. There is no equality check, so assigning
                // the current filter again also triggers a refresh.
                if (oldValue != null)
                    RefreshCommand.Execute(null);

                OnPropertyChanged("SelectedModelObjectFilter");
            }
        }

        /// <summary>
        /// Gets the properties filters.
        /// </summary>
        public ObservableCollection<SyncViewModel.RevitObjectFilter> ModelFilters { get; private set; }

        /// <summary>
        /// Changing the single selection raises ContextMenuItems even when the value is unchanged.
        /// </summary>
        public ModelEquipmentViewModel Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// Because this is an iterator, the menu is rebuilt each time it is enumerated. For
        /// example, with three rows selected, "Update Revit" appears only if every one of them can
        /// add missing equipment or delete from Revit; one row that can do neither hides it. With
        /// one row selected, only that row's own entries are shown.
        /// </summary>
        public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (SelectedItems.Count > 1)
                {
                    if (
                        SelectedItems.All(vm => vm.CanAddMissingEquipment || vm.CanDeleteFromRevit))
                    {
                        yield return new ContextMenuItemViewModel("Update Revit", UpdateRevitSelectedItemsCommand);
                    }


                    if (SelectedItems.All(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix))
                    {
                        yield return new ContextMenuItemViewModel("Update Galtenix", UpdateGaltenixSelectedItemsCommand);
                    }
                }
                // When Selected is null, only bulk entries can appear, and with fewer than two
                // selected items the menu is empty.
                if (Selected == null)
                    yield break;

                foreach (ContextMenuItemViewModel item in Selected.ContextMenuItems)
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Always true, so the model update is never disabled through this property.
        /// </summary>
        public bool IsUpdateModelEnabled
        {
            get { return true; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="selection">The selection.</param>
        private void Run(IRevitCommandData data, Selection selection)
        {
            // The checks run in order, and the first failure shows a dialog and stops. Because
            // RefreshCommand has already cleared Equipment, the list then stays empty.
            if (UniqueRoomAttributeConfiguration == null)
            {
                TaskDialog.Show(
                    "Invalid room configuration",
                    "Invalid room configuration is selected. Please make sure that a valid configuration exists and is selected.");
                return;
            }
            if (ArticleAttributeConfiguration == null)
            {
                TaskDialog.Show(
                    "Invalid Item configuration",
                    "Invalid Item configuration is selected. Please make sure that a valid configuration exists and is selected.");
                return;
            }
            if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
            {
                TaskDialog.Show(
                    "Invalid room configuration",
                    "Key attribute to find rooms that is linked to galteNix does not exist. Please synchronize the rooms using the current configuration or change the current configuration");
                return;
            }
            if (InstanceAttributeConfiguration == null)
            {
                TaskDialog.Show(
                    "Invalid instances configuration",
                    "Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.");
                return;
            }
            // A missing article key is handled differently from a missing room key: instead of
            // aborting, a type shared parameter is created and loading continues.
            if (ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
                RevitUtils.CreateTypeSharedParameter(
                    ArticleAttributeConfiguration,
                    null,
                    new RevitExternalArticleAttributeManager(data),
                    data.Document);

            // Adds the default room attributes, the key attribute and "id" to the user's columns,
            // so matching works even when none of them is shown.
            List<DbAttributeDefinition> roomAttributes = roomListbuilder.GetCurrentAttributes();
            roomAttributes.AddRangeUnique(CSProject.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions());
            roomAttributes.AddUnique(UniqueRoomAttributeConfiguration.GaltenixAttributeKeyDefinition);
            roomAttributes.AddUnique(UniqueRoomAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("id"));
            ProgressText = "Getting rooms from galteNix...";


            IList<Room> rooms = CSProject.CurrentInstance.RoomBuilder.GetItems(roomAttributes);

            ProgressText = "Getting rooms/spaces from Revit";
            // The filter's Index is cast to RevitObjectFilterType, so the order of ModelFilters
            // must match that enum.
            IEnumerable<SpatialElement> models = GetModelItems(
                (SyncViewModel.RevitObjectFilter.RevitObjectFilterType)SelectedModelObjectFilter.Index,
                data,
                selection);

            // Only rooms found on both sides are processed below; rooms existing only in galteNix
            // or only in Revit produce no rows.
            SyncMatchResultBase<RevitSpatialElement, Room> result =
                new RevitSpatialElementSyncManager<Room>(UniqueRoomAttributeConfiguration, false)
                    .SyncMatch(rooms, models, data, false);

            // Only matched pairs from the sync result are processed further.
            var linkedRooms = result.Linked;

            // Each option adds its flag independently; with both enabled, the filter is
            // HideNotToBeModeled combined with HideSubArticles.
            LoadOccurrencesFilter options =
                (HideNotToBeModeled ? LoadOccurrencesFilter.HideNotToBeModeled : LoadOccurrencesFilter.None) |
                (HideSubFFE ? LoadOccurrencesFilter.HideSubArticles : LoadOccurrencesFilter.None);


            // Starts from the chosen article columns and adds the key plus the fixed attributes
            // that later steps work with: id, name, function number, responsibility, to_be_drawn,
            // parent/children, family file and permission.
            List<DbAttributeDefinition> articleAttribs = articleListbuilder.GetCurrentAttributes();

            articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition);
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_id"));
            articleAttribs.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("name"));
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_func_no"));
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("responsibility"));
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("to_be_drawn"));
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("parent_children_ids"));
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("revitfamilyfile"));
            articleAttribs.AddUnique(
                ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_permission"));


            RoomArticleOccurrenceBuilder occurrenceBuilder =
                CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
            // Maps each galteNix attribute of the instance configuration to the occurrence
            // builder's definition with the same StringId. Attributes without a match are dropped,
            // and the builder's defaults are added through Union.
            List<DbAttributeDefinition> roomOcrnAttbs =
                occurrenceBuilder.GetAllAttributeDefinitions().ToList();
            List<DbAttributeDefinition> occurrenceAttributesToLoad =
                InstanceAttributeConfiguration.AllGaltenixAttributes.Select(
                    attb =>
                        roomOcrnAttbs.FirstOrDefault(
                            roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId))
                    .IgnoreNulls()
                    .Union(
                        occurrenceBuilder
                            .GetDefaultAttributeDefinitions())
                    .ToList();

            // Queues a separate Revit task for each linked room instead of one long loop, passing
            // the index into the progress text.
            linkedRooms.Each(
                (room, idx) => GaltenixRevitPlugin.EnqueueOneTimeTask(
                    o =>
                    {
                        ProgressText = String.Format("Getting equipment, room {0}/{1}", idx, linkedRooms.Count);
                        Room galtenixRoom = room.GaltenixItem;
                        // galteNix occurrences are loaded per room with the hide options and the
                        // attribute list computed above.
                        IList<UniqueRoomArticleOccurrence> galtenixOccurrences =
                            occurrenceBuilder.GetRoomArticleOccurrences(
                                galtenixRoom, options, occurrenceAttributesToLoad, null);

                        // Revit equipment is read through fresh command data for the active
                        // document at run time, while MergeEquipmentList receives the data passed
                        // to Run.
                        Document activeDoc = o.ActiveUIDocument.Document;
                        RevitIdelingCommandData data2 = new RevitIdelingCommandData(activeDoc);
                        IEnumerable<RevitEquipmentListEntry> revitEquipment =
                            GetRevitEquipment(room.ExternalElement.RevitElement, data2);
                        // A null result skips the room silently; an empty one is still valid and
                        // only skipped below when galteNix also has nothing.
                        if (revitEquipment == null) return;
                        // A room that has neither Revit equipment nor galteNix occurrences adds no
                        // rows.
                        bool anyRevitEquipment = revitEquipment.Any();
                        bool anyGaltenixOccurrences = galtenixOccurrences.Any();
                        if (!anyRevitEquipment && !anyGaltenixOccurrences)
                            return;

                        // Articles are resolved from both sides so that rows that exist only in
                        // Revit or only in galteNix can still show article data.
                        IEnumerable<Article> galtenixArticle = GetGaltenixArticles(
                            revitEquipment,
                            galtenixOccurrences,
                            articleAttribs);

                        MergeEquipmentList(
                            data,
                            revitEquipment,
                            galtenixOccurrences,
                            galtenixArticle,
                            galtenixRoom,
                            room.ExternalElement.RevitElement);
                    },
                    this,
                    "Waiting for Revit...\nMove the mouse or select something if this hangs"));


            // Queued after all per-room tasks. It loads every galteNix article with only the key
            // and article_id, which is enough to look up family symbols for the merged rows.
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                o =>
                {
                    RevitIdelingCommandData data2 = new RevitIdelingCommandData(o.ActiveUIDocument.Document);
                    ProgressText = "Getting Revit Family symbols.";

                    Collection<DbAttributeDefinition> articleAttribs2 =
                        new Collection<DbAttributeDefinition>();
                    articleAttribs2.AddUnique(ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition);
                    articleAttribs2.AddUnique(
                        ArticleAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("article_id"));
                    IList<Article> allGaltenixArticles = CSProject.CurrentInstance.ArticleBuilder.GetItems(
                        articleAttribs2);

                    GetMissingFamilySymbols(Equipment.Cast<ModelEquipmentViewModel>(), allGaltenixArticles, data2);
                    // The bulk commands re-check CanExecute now that Equipment has been filled.
                    UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
                    UpdateAllModelCommand.RaiseCanExecuteChanged();
                    SyncAllDataCommand.RaiseCanExecuteChanged();
                    // An empty progress text marks the end of the refresh.
                    ProgressText = String.Empty;
                },
                this,
                "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }


        /// <summary>
        /// Subclasses return the rooms or spaces selected by the filter type, and may use the
        /// current selection; Run matches the result against galteNix rooms.
        /// </summary>
        public abstract IEnumerable<SpatialElement> GetModelItems(
            SyncViewModel.RevitObjectFilter.RevitObjectFilterType roomFilter,
            IRevitCommandData data,
            Selection selection);

        /// <summary>
        /// Removes one row from the shared Equipment collection; the list's sorting is set on that
        /// collection's default view.
        /// </summary>
        public override void RemoveItemFromEquipmentList(ViewModelBase item)
        {
            Equipment.Remove(item);
        }


        /// <summary>
        /// Lets rows ask the list to rebuild its context menu after their own state changes.
        /// </summary>
        public override void RefreshContextMenu()
        {
            OnPropertyChanged("ContextMenuItems");
        }
        #endregion


        /// <summary>
        /// Gets the equipment VM factory.
        /// </summary>
        /// <value>
        /// The equipment VM factory.
        /// </value>
        public override Func<IRevitCommandData, AbstractRoom, SpatialElement, ModelEquipmentViewModel> EquipmentVMFactory
        {
            // The data argument is ignored. Every row is created with this list as its owner,
            // together with the galteNix room and the model room.
            get { return (data, room, modelRoom) => new ModelEquipmentViewModel(this, room, modelRoom); }
        }

        #region Implementation of ISharedListCommandsProvider

        /// <summary>
        /// Explicit interface members pass the inherited commands on to callers that know the list
        /// only as ISharedListCommandsProvider.
        /// </summary>
        DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand
        {
            get { return SelectEquipmentCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand
        {
            get { return OpenEquipmentListInGaltenixCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand
        {
            get { return DeleteFromGaltenixCommand; }
        }

        DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand
        {
            get { return AddToGaltenixCommand; }
        }

        #endregion
    }
}
