/*
 * Drives a WPF dialog that links the selected items of the external program to one database item,
 * or unlinks them, using a level tree, a filtered item list and the chosen attribute
 * configuration. The constructor wires the commands and calls InitializeView, which restores saved
 * settings from the registry, picks a configuration, builds a sync manager and the level tree, and
 * then fills the list without the database items that are already linked.
 * SelectAttributeConfiguration repeats that chain when the configuration changes. Linking and
 * unlinking go through SyncManager once per external item, and closing the window writes the
 * filter, level and update flag back to the registry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf.Controls;
using IKey = Torvoza.Galtenix.Classes.Registry.IKey;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    /// <summary>
    /// Base ViewModel class for the syncronisation views.
    /// </summary>
    public abstract class
        LinkViewModelBase<TExternalItem, TDbItem, TDbLevelItem> : Torvoza.Galtenix.ViewModel.LinkViewModelBase
        where TExternalItem : class, IExternalItem
        where TDbItem : DbItem, IIndexedItem, new()
        where TDbLevelItem : DbItem, ILevelItem, new()
    {
        #region Protected fields

        /// <summary>
        /// List of items in the currently connected external program.
        /// </summary>
        protected readonly List<TExternalItem> ExternalItems;

        #endregion

        #region Private Field

        /// <summary>
        /// Supplies the external program's model items when UpdateLinkedDbItems recomputes the set
        /// of already linked keys.
        /// </summary>
        private readonly IModelMethodsProvider<TExternalItem> externalItemsBuilder;
        private readonly IExternalAttributeManager attributeManager;
        /// <summary>
        /// Passed unchanged to every SyncManager.Link call.
        /// </summary>
        private readonly bool isExternalItemNew;
        /// <summary>
        /// Set only by UpdateCurrentLinkInfo, and null unless all external items share one key
        /// value; UnlinkCommand and UnlinkExternalItem depend on it.
        /// </summary>
        private TDbItem linkedDbItem;
        /// <summary>
        /// Stays null until late in InitializeView, and RefreshDbItemList does nothing while it is
        /// null.
        /// </summary>
        private AttributeDefinitionGridListColumnBuilder listBuilder;
        private DbItem selectedDbItem;

        #endregion

        #region Constructors

        /// <summary>
        /// Basic initialization of all fields and properties that don't need user input.
        /// </summary>
        protected
            LinkViewModelBase(IEnumerable<TExternalItem> externalItems, bool isExternalItemNew, IExternalAttributeManager attribManager, IModelMethodsProvider<TExternalItem> modelAgent)
        {
            // The caller's sequence is copied into a list once, so indexing and the repeated
            // Distinct calls below do not enumerate it again.
            ExternalItems = externalItems.ToList();
            this.isExternalItemNew = isExternalItemNew;
            externalItemsBuilder = modelAgent;
            attributeManager = attribManager;

            // Linking needs a selected database item and a configuration. If the external key is
            // read-only, the selected item must also be editable and all external items must share
            // exactly one key value, because LinkExternalItem then reads that key from the first
            // external item only.
            LinkCommand = new DelegateCommand(o => LinkExternalItem(false),
                                              o => (SelectedDbItem != null) && (SelectedAttributeConfiguration != null) && (!SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly || (SelectedDbItem.IsEditable && (ExternalItemsDistinctByKey.Count() == 1))));

            // Unlinking needs a resolved linked item, which exists only when the external items
            // share one key; a read-only external key also requires that item to be editable.
            UnlinkCommand = new DelegateCommand(o => UnlinkExternalItem(),
                                                o => (linkedDbItem != null) && (SelectedAttributeConfiguration != null) && (!SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly || linkedDbItem.IsEditable));

            NewCommand = new DelegateCommand(o => CreateNewDbItem(),
                                             o => {
                                                 // A new item can only be created on a leaf level of
                                                 // the level item type, and only when all external
                                                 // items share one label, because CreateNewDbItem
                                                 // names the new item after the first external item's
                                                 // label.
                                                 return UserHasGaltenixWriteAccess
                                                        && (SelectedLevel != null)
                                                        && !SelectedLevel.HasChildren
                                                        && !SelectedLevel.HasDummyChild
                                                        && (SelectedLevel.DataObject is TDbLevelItem)
                                                        && (ExternalItemsDistinctByLabel.Count() == 1)
                                                        && (!SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly || (UserHasGaltenixWriteAccess && (ExternalItemsDistinctByKey.Count() == 1)));
                                             });

            SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration());

            RefreshDbItemsCommand = new DelegateCommand(o => RefreshDbItemsSearch());

            BuildDbItemsOnSelectedLevelCommand = new DelegateCommand(o => RefreshDbItemList());

            ViewModelCloseCommand = new DelegateCommand(o => Close());

            WindowCloseCommand = new DelegateCommand(o => HandleWindowClosing());

            // InitializeView runs inside the base constructor, so the abstract members it uses are
            // reached before a derived constructor body has run and must already return usable
            // values.
            InitializeView();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The currently selected attribute configuration.
        /// </summary>
        public AttributeConfiguration SelectedAttributeConfiguration { get; set; }

        /// <summary>
        /// The setter refreshes LinkCommand's enabled state because that command's predicate reads
        /// this property.
        /// </summary>
        public override DbItem SelectedDbItem
        {
            get { return selectedDbItem; }
            set
            {
                selectedDbItem = value;
                LinkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reads the current configuration's name; SelectAttributeConfiguration raises the change
        /// notification for it.
        /// </summary>
        public override string AttributeConfigurationName { get { return SelectedAttributeConfiguration.Name; } }

        /// <summary>
        /// Asks the builder on every read instead of caching the result.
        /// </summary>
        public sealed override List<DbAttributeDefinition> DbItemAttributes { get { return DbItemBuilder.GetSearchAttributeDefinitions(); } }

        #endregion

        #region Protected Properties

        /// <summary>
        /// A distinct list of all items with key in the current external program selection.
        /// </summary>
        protected IEnumerable<TExternalItem> ExternalItemsDistinctByKey
        {
            get
            {
                // Collapses external items whose key attribute values are equal. With three items
                // whose keys are A, A and B, this yields two items, so the link and new commands
                // that need exactly one distinct key stay disabled.
                return ExternalItems.Distinct(item => item.GetElementValue(SelectedAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition));
            }
        }

        /// <summary>
        /// A distinct list of all items with label in the current external program selection.
        /// </summary>
        protected IEnumerable<TExternalItem> ExternalItemsDistinctByLabel { get { return ExternalItems.Distinct(item => item.Label); } }

        /// <summary>
        /// Key values of all galteNix items currently linked to an external item in the program.
        /// </summary>
        protected HashSet<string> LinkedDbItems { get; set; }

        /// <summary>
        /// Syncronisation manager. Connects an external program to galteNix.
        /// </summary>
        protected SyncManagerBase<TExternalItem, TDbItem> SyncManager { get; set; }

        #endregion

        #region Protected Methods

        protected override void RefreshDbItemList()
        {
            // Returns early during InitializeView until both the configuration and the column
            // builder exist.
            if (SelectedAttributeConfiguration == null || listBuilder == null) { return; }

            DbFilter filter = null;

            if (SelectedDbItemsFilterAttribute != null && !string.IsNullOrEmpty(DbItemsFilter))
            {
                // ILIKE gives a case-insensitive pattern match.
                var attributeFilter = new DbFilterAttribute(SelectedDbItemsFilterAttribute) {Operator = "ILIKE"};

                // With a '*' in the text, each '*' becomes '%' and the pattern must match the
                // whole value, so "wall*" becomes "wall%". Without one, the text is wrapped for a
                // substring match, so "wall" becomes "%wall%". Backslashes are doubled so they
                // match literally rather than act as the pattern escape character.
                if (DbItemsFilter.Contains("*"))
                    attributeFilter.Value = DbItemsFilter.Trim().Replace("*", "%").Replace("\\", "\\\\");
                else attributeFilter.Value = "%" + DbItemsFilter.Trim().Replace("\\", "\\\\") + "%";

                filter = new DbFilter(attributeFilter);
            }

            if (SelectedLevel != null && SelectedLevel.DataObject != null)
            {
                // The level's Id is bound to the same parameter name that
                // GetDbItemFilterByLevelQuery receives.
                var parameters = new Dictionary<string,object> { { ":parent_id", ((ILevelItem)SelectedLevel.DataObject).Id } };
                var levelFilter = new DbFilter(GetDbItemFilterByLevelQuery(":parent_id"), parameters);

                // The level filter is combined with any text filter, so both conditions must hold.
                filter = DbFilter.And(filter, levelFilter);
            }
            else if (DbItemsFilter == null)
            {
                // Without a level and with no filter text at all, the list is emptied rather than
                // queried. An empty but non-null text skips this branch, so the query then runs
                // with only ToBeModeledItemsFilter.
                DbItemsOnSelectedLevel.Clear();
                OnPropertyChanged("DbItemsOnSelectedLevel");
                return;
            }

            filter = DbFilter.And(filter, ToBeModeledItemsFilter);
            
            // The query loads the visible grid columns plus the default attributes, the
            // configuration's key attribute and the id column. The key attribute is read below to
            // exclude items that are already linked.
            List<DbAttributeDefinition> visibleAttributes = listBuilder.GetCurrentAttributes();
            visibleAttributes.AddRangeUnique(DbItemBuilder.GetDefaultAttributeDefinitions());
            visibleAttributes.AddUnique(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition);
            visibleAttributes.AddUnique(SelectedAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition(DbColumnNameAttributeId));

            DbItemsOnSelectedLevel = new List<DbItem>(DbItemBuilder.GetItems(visibleAttributes, filter));

            if (DbItemsOnSelectedLevel.Count > 0 && LinkedDbItems != null && LinkedDbItems.Count > 0)
            {
                // Drops every item whose key value is in LinkedDbItems, so only items not yet
                // linked to an external item are offered.
                DbItemsOnSelectedLevel = DbItemsOnSelectedLevel.Where(r => !LinkedDbItems.Contains(r.GetAttribute(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue)).ToList();
            }

            OnPropertyChanged("DbItemsOnSelectedLevel");

            if (DbItemsOnSelectedLevel.Count > 0)
            {
                // Selecting the first item through the property also refreshes LinkCommand's
                // enabled state.
                SelectedDbItem = DbItemsOnSelectedLevel.First();
            }
        }

        protected override void HandleWindowClosing()
        {
            // These four values are read back by InitializeView. A missing filter attribute is
            // stored as an empty string, and a missing level or a level without data as 0, which
            // InitializeView treats as the top level.
            Registry.WriteString(RegKeyDbItemsFilterValue, DbItemsFilter);
            Registry.WriteString(RegKeyDbItemsFilterAttribute, SelectedDbItemsFilterAttribute != null ? SelectedDbItemsFilterAttribute.StringId : string.Empty);
            Registry.WriteInt(RegKeySelectedLevel, SelectedLevel != null && SelectedLevel.DataObject != null ? ((ILevelItem)SelectedLevel.DataObject).Id : 0);
            Registry.WriteBoolean(RegKeyUpdateDbItemFlag, UpdateGaltenixData);
            base.HandleWindowClosing();
        }

        protected void InitializeView()
        {
            DbItemsFilter = Registry.ReadString(RegKeyDbItemsFilterValue);
            SelectedDbItemsFilterAttribute = DbItemAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyDbItemsFilterAttribute));
            // The stored flag is only honoured when a write is expected and the user has write
            // access, so the result is false otherwise, whatever the registry holds.
            UpdateGaltenixData = IsWriteToGaltenixExpected && UserHasGaltenixWriteAccess
                               && Registry.ReadBoolean(RegKeyUpdateDbItemFlag);
            OnPropertyChanged("UpdateGaltenixData");
            OnPropertyChanged("SelectedDbItemsFilterAttribute");

            var builder = ConfigurationBuilder;

            // The sync manager must be built before UpdateLinkedDbItems and UpdateCurrentLinkInfo
            // run, since both call it.
            List<AttributeConfiguration> configs = builder.AllValidConfigurations(attributeManager);
            SelectedAttributeConfiguration = builder.GetLastedUsedOrDefaultConfiguration(configs);

            SyncManager = GetNewSyncManager(SelectedAttributeConfiguration);

            IList<TDbLevelItem> allLevelItems = DbLevelItemBuilder.GetAllItems();
            var levelVms = new Dictionary<int, TreeViewItemViewModel>();
            // A duplicate level Id makes Dictionary.Add throw here.
            foreach (TDbLevelItem l in allLevelItems) levelVms.Add(l.Id, new DbLevelItemViewModel<TDbLevelItem>(l, DbLevelNameKey));
            // A ParentId of 0 marks a root level. Any other ParentId must be the Id of a loaded
            // level, or the dictionary lookup throws.
            foreach (TDbLevelItem level in allLevelItems.Where(level => level.ParentId != 0))
            {
                levelVms[level.ParentId].AddChild(levelVms[level.Id]);
            }

            var topLevel = new ProjectLevelViewModel { IsExpanded = true };
            // Levels left without a parent after the wiring above become children of one synthetic
            // project-level node.
            levelVms.Where(vm => vm.Value.Parent == null).ForEach(vm => topLevel.AddChild(vm.Value));

            Levels = new ObservableCollection<TreeViewItemViewModel> { topLevel };
            int selectedLevelId = Registry.ReadInt(RegKeySelectedLevel);
            // The saved level is only restored if it still exists, and it is expanded when
            // restored; otherwise the project node is selected.
            if (selectedLevelId > 0 && levelVms.ContainsKey(selectedLevelId))
            {
                levelVms[selectedLevelId].IsExpanded = true;
                SelectedLevel = levelVms[selectedLevelId];
            }
            else SelectedLevel = topLevel;

            listBuilder = new AttributeDefinitionGridListColumnBuilder(DbItemBuilder);
            // Default columns from the derived class are applied before the saver loads the column
            // layout stored under RegKeyGridListSaver.
            DefaultItemListColumns.ForEach(column => listBuilder.SetDefaultColumn(column.Key, column.Value));
            DbItemsListColumns = listBuilder.GetColumnDefinitions();
            GridListViewSaver = new GridListViewRegistrySaver(RegKeyGridListSaver, CSProject.CurrentInstance);
            GridListViewSaver.Load(DbItemsListColumns);

            // LinkedDbItems must be filled before RefreshDbItemList so the exclusion filter sees
            // it; UpdateCurrentLinkInfo sets the command states.
            UpdateLinkedDbItems();
            UpdateCurrentLinkInfo();
            RefreshDbItemList();
        }

        protected void SelectAttributeConfiguration()
        {
            var mailvm = new AttributeConfigurationEditViewModel(ConfigurationBuilder.AllValidConfigurations(attributeManager),
                                                                 string.Empty, ConfigurationBuilder, attributeManager, DbItemBuilder, ConfigEditorTitle, false, ExternalToolName, true)
            ;

            // The dialog is modal, so the selection below is read after the user closes it.
            CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, mailvm);

            (mailvm.SelectedAttributeConfiguration).ReBuild(attributeManager);
            // After the selection is rebuilt against the external attributes, an invalid result
            // falls back to the last-used or default configuration.
            SelectedAttributeConfiguration = mailvm.SelectedAttributeConfiguration.IsValid
                                                 ? mailvm.SelectedAttributeConfiguration
                                                 : ConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(ConfigurationBuilder.AllValidConfigurations(attributeManager));

            OnPropertyChanged("AttributeConfigurationName");
            // The same sync-manager, link and list chain as InitializeView runs again, because all
            // three depend on the configuration.
            SyncManager = GetNewSyncManager(SelectedAttributeConfiguration);
            UpdateLinkedDbItems();
            UpdateCurrentLinkInfo();
            RefreshDbItemList();
        }

        protected virtual void CreateNewDbItem()
        {
            if (CommonDialogService.ShowMessageBox(this, "This will create a new {1} in {0} and link it. Continue?".FormatWith(SelectedLevel.Label, DbItemName), "Create a new {0} in galteNix".FormatWith(DbItemName),
                                                   MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                return;
            }

            // The new item gets the selected level, then becomes SelectedDbItem before saving,
            // because LinkExternalItem reloads SelectedDbItem by its Id.
            TDbItem item = DbItemBuilder.CreateNewItem();
            item.Level = (DbItem)SelectedLevel.DataObject;
            SelectedDbItem = item;

            try
            {
                // A failed save, or a database exception from Npgsql, shows a message and stops
                // before any link is made.
                if (!item.Save())
                {
                    CommonDialogService.ShowMessageBox(this, "The {0} has not been saved to the database and it can't be linked.".FormatWith(DbItemName), "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }
            catch (Npgsql.NpgsqlException e)
            {
                CommonDialogService.ShowMessageBox(this, e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Passing true tells the sync manager that the database item is newly created.
            LinkExternalItem(true);

            // If linking left the item without a name, it takes the first external item's label
            // and is saved again.
            if (string.IsNullOrEmpty(item.Name))
            {
                item.Name = ExternalItems.First().Label;
                item.Save();
            }
        }

        protected void LinkExternalItem(bool createNewDbItem)
        {
            // The attribute list covers all configured database attributes plus the defaults, so
            // the reload below brings every value that syncing needs.
            List<DbAttributeDefinition> attributes = SelectedAttributeConfiguration.AllGaltenixAttributes;
            attributes.AddRangeUnique(DbItemBuilder.GetDefaultAttributeDefinitions());

            // When the external key cannot be written, the external item's key value is kept, so
            // other database items holding the same key must give it up to avoid duplicates.
            if (SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly)
            {
                string dbKeyParamName = SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition.StringId;
                // Only the first external item is read, since LinkCommand requires a single
                // distinct key in this case.
                object keyValue = ExternalItems[0].GetElementValue(SelectedAttributeConfiguration.ExternalAttributeKeyDefinition);

                IList<TDbItem> items = DbItemBuilder.GetItemsByCondition(dbKeyParamName, "=", keyValue, attributes);

                if (items.Count > 0)
                {
                    // If any matching item is not editable, its key cannot be cleared, so linking
                    // is abandoned.
                    if (items.Any(d => !d.IsEditable))
                    {
                        MessageBox.Show("The item is currently linked to an item in galteNix you do not have write permission to and the key needs to be cleared to avoid duplicate items. The linking can not be completed.", "Duplicate keys", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // A single matching item has its key cleared and is saved without asking.
                    if (items.Count == 1)
                    {
                        TDbItem d = items.First();
                        d.SetValue(dbKeyParamName, null);
                        d.Save();
                    }
                    else
                    {
                        MessageBoxResult answer = MessageBox.Show("There are {0} {1}s with the same key in galteNix. Would you like to unlink these items first to avoid duplicate keys?".FormatWith(items.Count, DbItemName), "Duplicate keys", MessageBoxButton.YesNoCancel);
                        // With several matches, Cancel aborts, Yes clears and saves them all, and
                        // No links anyway while the duplicate keys remain.
                        if (answer == MessageBoxResult.Cancel) return;

                        if (answer == MessageBoxResult.Yes)
                        {
                            items.ForEach(d =>
                            {
                                d.SetValue(dbKeyParamName, null);
                                d.Save();
                            });
                        }
                    }
                }
            }

            // Reloads the selected item by its Id with the full attribute list and takes the first
            // result, so a row with that Id must exist.
            SelectedDbItem = DbItemBuilder.GetItemsByCondition(DbColumnNameAttributeId, "=", ((IIndexedItem)SelectedDbItem).Id, attributes)[0];

            // Every external item is linked to the same database item, and the dialog closes
            // afterwards.
            ExternalItems.ForEach(item => SyncManager.Link(SelectedDbItem, item, UpdateGaltenixData, isExternalItemNew, createNewDbItem));
            UpdateCurrentLinkInfo();
            Close();
        }

        protected void UnlinkExternalItem()
        {
            // Every external item is unlinked from the item resolved by UpdateCurrentLinkInfo. The
            // linked set, link info and list are then rebuilt so the freed item reappears in the
            // list.
            ExternalItems.ForEach(item => SyncManager.Unlink(linkedDbItem, item, UpdateGaltenixData));
            UpdateLinkedDbItems();
            UpdateCurrentLinkInfo();
            RefreshDbItemList();
        }

        #endregion

        #region Private Methods

        private void RefreshDbItemsSearch()
        {
            // When the project level is already selected, the list is refreshed directly;
            // otherwise only the selection moves to the project node, and RefreshDbItemList is not
            // called here.
            if (SelectedLevel is ProjectLevelViewModel)
            {
                RefreshDbItemList();
                return;
            }

            SelectedLevel = Levels.First(l => l is ProjectLevelViewModel);
        }

        private void UpdateCurrentLinkInfo()
        {
            // A linked item is only looked up when all external items share one key; otherwise it
            // becomes null, which disables UnlinkCommand.
            linkedDbItem = ExternalItemsDistinctByKey.Count() == 1
                               ? SyncManager.GetLinkedItem<TDbItem>(ExternalItems.First(), DbItemBuilder)
                               : default(TDbItem);

            // Shown as "Number - Name", or empty when nothing is linked.
            CurrentLinkInformation = linkedDbItem != null ? "{0} - {1}".FormatWith(linkedDbItem.Number, linkedDbItem.Name) : string.Empty;
            OnPropertyChanged("CurrentLinkInformation");
            // All three commands depend on linkedDbItem or the key count, so their enabled states
            // are re-evaluated.
            UnlinkCommand.RaiseCanExecuteChanged();
            LinkCommand.RaiseCanExecuteChanged();
            NewCommand.RaiseCanExecuteChanged();
        }

        private void UpdateLinkedDbItems()
        {
            // All database items are loaded with only the key attribute, and only external items
            // that have a key defined are matched against them.
            IList<TDbItem> dbItems = DbItemBuilder.GetItems(new List<DbAttributeDefinition> { SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition });
            IEnumerable<TExternalItem> keyedItems = externalItemsBuilder.GetModelItems(OptionGetAllExternalItems, SelectedAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition)
                                                                        .Where(e => e.IsKeyParamDefined);

            var matchResult = SyncManager.SyncMatch(dbItems, keyedItems, IsOneToManyLinkAllowed);
            // The key values of the matched database items form the set that RefreshDbItemList
            // excludes.
            LinkedDbItems = new HashSet<string>(matchResult.Linked.Select(e => ((DbItem)e.GaltenixItem).GetAttribute(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue));
        }

        #endregion

        #region Abstract Methods / Properties

        /// <summary>
        /// Title for the view.
        /// </summary>
        public abstract string DialogTitle { get; }

        /// <summary>
        /// Returns false if the user doesn't have read/write access to galtenix.
        /// </summary>
        public abstract bool UserHasGaltenixWriteAccess { get; }

        #endregion

        #region Abstract Methods / Properties - Settings

        /// <summary>
        /// Registry key saving name of last used galtenix item filter attribute.
        /// </summary>
        protected abstract IKey RegKeyDbItemsFilterAttribute { get; }

        /// <summary>
        /// Registry key saving last used galtenix item filter value.
        /// </summary>
        protected abstract IKey RegKeyDbItemsFilterValue { get; }

        /// <summary>
        /// Registry key saving last used level in level tree.
        /// </summary>
        protected abstract IKey RegKeySelectedLevel { get; }

        /// <summary>
        /// Registry key saving checkbox states.
        /// </summary>
        protected abstract IKey RegKeyUpdateDbItemFlag { get; }

        /// <summary>
        /// Registry key for the list with attributes in override 1.
        /// </summary>
        protected abstract string RegKeyGridListSaver { get; }

        /// <summary>
        /// Database item builder for the db item type.
        /// </summary>
        protected abstract DbItemBuilder<TDbItem> DbItemBuilder { get; }

        /// <summary>
        /// Builder for the level items that make up the level tree.
        /// </summary>
        protected abstract DbItemBuilder<TDbLevelItem> DbLevelItemBuilder { get; }

        /// <summary>
        /// Attribute configuration builder for the DbItem's attribute types.
        /// </summary>
        protected abstract AttributeConfigurationBuilder ConfigurationBuilder { get; }

        /// <summary>
        /// A flag defining if all items in the external program should be retrieved or if it should only retrieve
        /// items with missing linked item.
        /// </summary>
        protected abstract IConvertible OptionGetAllExternalItems { get; }

        /// <summary>
        /// Expected name of DbItem.
        /// </summary>
        protected abstract string DbItemName { get; }

        /// <summary>
        /// Name of external program.
        /// </summary>
        protected abstract string ExternalToolName { get; }

        /// <summary>
        /// Title of config editor.
        /// </summary>
        protected abstract string ConfigEditorTitle { get; }

        /// <summary>
        /// Database column name for "unique" Id column.
        /// </summary>
        protected abstract string DbColumnNameAttributeId { get; }

        /// <summary>
        /// True if a db item can contain multiple external items.
        /// </summary>
        protected abstract bool IsOneToManyLinkAllowed { get; }

        /// <summary>
        /// Passed to each level view model when the tree is built.
        /// </summary>
        protected abstract string DbLevelNameKey { get; }

        /// <summary>
        /// Default columns in the attribute list.
        /// </summary>
        protected abstract Dictionary<string,int?> DefaultItemListColumns { get; }

        /// <summary>
        /// Filter in from of WHERE that is always applied to the DbItems.
        /// </summary>
        protected abstract DbFilter ToBeModeledItemsFilter { get; }

        /// <summary>
        /// Returns the level filter condition text, which must reference the given parameter name;
        /// RefreshDbItemList binds the selected level's Id to it.
        /// </summary>
        protected abstract string GetDbItemFilterByLevelQuery(string paramName);
        /// <summary>
        /// Called in InitializeView and again whenever the configuration changes, so each sync
        /// manager matches the current configuration.
        /// </summary>
        protected abstract ACSyncManager<TExternalItem, TDbItem> GetNewSyncManager(AttributeConfiguration currentConfig);

        #endregion
    }
}
