/*
 * Drives a result view that matches Galtenix database items against elements of an external
 * application and shows the outcome as three grids: linked pairs, Galtenix items without a
 * partner, and external elements without a partner. The constructor first builds the column sets
 * and their saved layouts, then loads items and runs the match, because loading asks the column
 * builders which attributes to fetch. The item lists are rebuilt from the stored match result each
 * time they are read, and RefreshResult raises change notifications for them after each new match.
 * The refresh command refetches only when added columns need more item data.
 */
using Torvoza.MVVM;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Wpf.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ViewModel
{
    public class SyncFilterResultViewModelBase<TExternalElement, TDbItem> : ViewModelBase
        where TExternalElement : class, IExternalItem
        where TDbItem : DbItem, new()
    {
        private readonly SyncManagerBase<TExternalElement, TDbItem> syncManager;
        /// <summary>
        /// Kept for every refresh; only the database items are reloaded, these elements are reused
        /// as given.
        /// </summary>
        private readonly IEnumerable<TExternalElement> externalElements;

        /// <summary>
        /// Supplies the column builders with attribute definitions and default attributes, and
        /// loads the items that are matched.
        /// </summary>
        private readonly IDbItemProvider<TDbItem> dbItemBuilder;
        /// <summary>
        /// Passed unchanged to every item fetch, so each refresh loads the same subset.
        /// </summary>
        readonly DbFilter dbItemFilter;

        /// <summary>
        /// Attribute ids whose columns start shown; read only while the columns are built.
        /// </summary>
        private readonly IList<string> defaultDbItemAttributesIds;
        private readonly IList<string> defaultExternalItemAttributesIds;
        private readonly string saveLayoutKey;

        /// <summary>
        /// Forwarded to SyncMatch; the LinkedObjects getter expands whatever one-to-many links the
        /// result then holds.
        /// </summary>
        private readonly bool isOneToManyAllowed;
        /// <summary>
        /// Two builders from the same definitions give the linked and unlinked Galtenix grids
        /// separate column sets; RefreshResult fetches the attributes of both.
        /// </summary>
        private AttributeDefinitionGridListColumnBuilder dbItemLinkedColumnBuilder;
        private AttributeDefinitionGridListColumnBuilder dbItemUnlinkedColumnBuilder;
        /// <summary>
        /// Maps each external attribute StringId to its first definition; every row wrapper shares
        /// this one dictionary to resolve external values.
        /// </summary>
        private Dictionary<string, IExternalAttributeDefinition> externalAttributeDefinitionsLookup;

        /// <summary>
        /// Replaced on each refetch; all list and count properties read from it.
        /// </summary>
        private SyncMatchResultBase<TExternalElement, TDbItem> syncResult;

        public SyncFilterResultViewModelBase(SyncManagerBase<TExternalElement, TDbItem> syncManager, IEnumerable<TExternalElement> externalElements,
                                                IDbItemProvider<TDbItem> dbItemBuilder, IList<string> defaultDbItemAttributesIds, IList<string> defaultExternalItemAttributesIds, IExternalAttributeManager manager,
                                                string saveLayoutKey, DbFilter dbItemFilter, bool isOneToManyAllowed = false)
        {
            this.dbItemFilter = dbItemFilter;
            this.dbItemBuilder = dbItemBuilder;
            this.externalElements = externalElements;
            this.syncManager = syncManager;
            this.isOneToManyAllowed = isOneToManyAllowed;

            this.defaultDbItemAttributesIds = defaultDbItemAttributesIds;
            this.defaultExternalItemAttributesIds = defaultExternalItemAttributesIds;
            this.saveLayoutKey = saveLayoutKey;

            // Columns must exist before RefreshResult, which reads the builders' current
            // attributes to decide what to fetch.
            BuildListColumns(manager);

            // The command parameter is cast to the list of added columns; a null parameter causes
            // no refetch.
            RefreshResultCommand = new DelegateCommand((p) => RefreshResult(false, (List<IGridListViewColumnDefinition>)p));

            // Forces the first fetch and match whatever the columns are.
            RefreshResult(true);
        }

        public string ExternalApplicationName { get { return syncManager.ExternalLinkedApplicationName; } }

        public DelegateCommand RefreshResultCommand { get; private set; }
        public GridListViewColumnDefinitionCollection LinkedObjectsColumns { get; private set; }
        public GridListViewColumnDefinitionCollection UnLinkedGaltenixColumns { get; private set; }
        public GridListViewColumnDefinitionCollection UnLinkedExternalColumns { get; private set; }

        public GridListViewRegistrySaver LinkedObjectsColumnsSaver { get; private set; }
        public GridListViewRegistrySaver UnLinkedGaltenixColumnsSaver { get; private set; }
        public GridListViewRegistrySaver UnLinkedExternalColumnsSaver { get; private set; }

        /// <summary>
        /// Raised true before and false after the fetch and match in RefreshResult, with a change
        /// notification each time.
        /// </summary>
        public bool IsLoading { get; private set; }

        public string UsingAttributeConfigurationName { get { return syncManager.Configuration.Name; } }

        #region Linked objects
        public IList<SyncFilterLinkedItemWrapper<TDbItem>> LinkedObjects
        {
            get
            {
                // Built anew on every read, so each binding refresh gets new wrapper objects.
                List<SyncFilterLinkedItemWrapper<TDbItem>> linkedObjects = new List<SyncFilterLinkedItemWrapper<TDbItem>>();

                foreach (var linkedObject in syncResult.Linked)
                {
                    // A non-null ExternalElements marks a one-to-many link; e.g. one item linked
                    // to three elements yields three rows sharing the same GaltenixItem, each in
                    // state LinkedOneToMany, while other links are wrapped as they are.
                    if (linkedObject.ExternalElements != null)
                    {
                        // These are linked 1-* LinkedItemBases, project each into its own so the number of items shown is correct.
                        linkedObjects.AddRange(linkedObject.ExternalElements.Select(element => new SyncFilterLinkedItemWrapper<TDbItem>() { 
                                                                                                    LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { GaltenixItem = linkedObject.GaltenixItem, ExternalElement = element, State = LinkedItemStates.LinkedOneToMany},
                                                                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup } ));
                    }
                    else
                    {
                        linkedObjects.Add(new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = linkedObject, ExternalAttributeDefinitions = externalAttributeDefinitionsLookup });
                    }
                }

                return linkedObjects;
            }
        }

        /// <summary>
        /// Read from the match result rather than counted from LinkedObjects.
        /// </summary>
        public int LinkedObjectsCount { get { return syncResult.LinkedCount; } }

        #endregion Linked objects

        #region Unlinked Galtenix items
        public IList<SyncFilterLinkedItemWrapper<TDbItem>> UnlinkedGaltenixItems
        {
            get
            {
                // Rows come in a fixed order: duplicates, then items with an empty key value, then
                // items found only in Galtenix. Only GaltenixItem is set, so these rows have no
                // external element. Empty-key rows are marked read-only or mutable by whether the
                // configured Galtenix key attribute is read-only, checked for each row.
                return
                (
                   syncResult.DuplicateGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { GaltenixItem = item, State = LinkedItemStates.DuplicateGaltenix },
                                                                                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup })
                        .Concat(syncResult.EmptyKeyParameterItemsGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { GaltenixItem = item, State = syncManager.Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition.IsReadOnly ? LinkedItemStates.EmptyKeyParamReadOnlyGaltenix : LinkedItemStates.EmptyKeyParamMutableGaltenix },
                                                                                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup }))
                        .Concat(syncResult.OnlyGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { GaltenixItem = item, State = LinkedItemStates.OnlyGaltenix },
                                                                                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup }))
                ).ToList();
            }
        }

        /// <summary>
        /// Counts only the OnlyGaltenix group; empty-key items are in neither count.
        /// </summary>
        public int UnlinkedGaltenixUniqueCount { get { return syncResult.OnlyGaltenix.Count; } }

        /// <summary>
        /// Counts the duplicate group alone, while UnlinkedGaltenixItems also holds the empty-key
        /// and Galtenix-only rows.
        /// </summary>
        public int UnlinkedGaltenixDuplicateCount { get { return syncResult.DuplicateGaltenix.Count; } }
        #endregion Unlinked Galtenix items

        #region Unlinked External items
        public IList<SyncFilterLinkedItemWrapper<TDbItem>> UnlinkedExternalItems
        {
            get
            {
                // Same pattern for external elements with a fourth group at the end, the
                // missing-key group, marked ExternalKeyParamNotDefined. Only ExternalElement is
                // set on these rows, and empty-key rows follow the read-only flag of the external
                // key attribute.
                return
                (
                   syncResult.DuplicateExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { ExternalElement = item, State = LinkedItemStates.DuplicateExternal },
                                                                                                                        ExternalAttributeDefinitions = externalAttributeDefinitionsLookup })
                        .Concat(syncResult.EmptyKeyParameterItemsExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { ExternalElement = item, State = syncManager.Configuration.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly ? LinkedItemStates.EmptyKeyParamReadOnlyExternal : LinkedItemStates.EmptyKeyParamMutableExternal  },
                                                                                                                        ExternalAttributeDefinitions = externalAttributeDefinitionsLookup }))
                        .Concat(syncResult.OnlyExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { ExternalElement = item, State = LinkedItemStates.OnlyExternal },
                                                                                                                        ExternalAttributeDefinitions = externalAttributeDefinitionsLookup }))
                        .Concat(syncResult.MissingKeyParameterItemsExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>() { LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>() { ExternalElement = item, State = LinkedItemStates.ExternalKeyParamNotDefined },
                                                                                                                        ExternalAttributeDefinitions = externalAttributeDefinitionsLookup }))
                ).ToList();
            }
        }

        /// <summary>
        /// As on the Galtenix side, empty-key and missing-key elements are counted by neither this
        /// nor the duplicate count.
        /// </summary>
        public int UnlinkedExternalUniqueCount { get { return syncResult.OnlyExternalApplication.Count; } }

        public int UnlinkedExternalDuplicateCount { get { return syncResult.DuplicateExternalApplication.Count; } }
        #endregion Unlinked External items
        #region Private methods

        private AttributeDefinitionGridListColumnBuilder GetDbItemAttributesColumnBuilder(IEnumerable<DbAttributeDefinition> fromAttributeDefinitions)
        {
            // Ids in the default list are switched on as default columns; the other definitions
            // are only offered as available columns under the galteNix group.
            var defaultOn = defaultDbItemAttributesIds;

            AttributeDefinitionGridListColumnBuilder builder = AttributeDefinitionGridListColumnBuilder.Create(dbItemBuilder);

            // Column paths are rooted at LinkedItem.GaltenixItem; RefreshResult checks for this
            // path to know when a refetch is needed.
            builder.AddAvailableColumns(fromAttributeDefinitions, "LinkedItem.GaltenixItem", groupName: "galteNix");

            foreach (string item in defaultOn)
            {
                builder.SetDefaultColumn(item);
            }

            return builder;
        }

        private IList<GridListColumnDefinition> GetExternalItemColumns(IEnumerable<IExternalAttributeDefinition> fromAttributeDefinitions)
        {
            var defaultOn = defaultExternalItemAttributesIds;


            // Each external attribute becomes a column that names GetExternalValueByName and
            // carries the attribute's StringId, the same key used in
            // externalAttributeDefinitionsLookup. Columns in the default list get DefaultInclude,
            // the rest DefaultExcludePassiveInclude. Group names carry the external application
            // name, e.g. application "CAD" and group "Geometry" give "CAD: Geometry".
            return fromAttributeDefinitions.Select(def => new GridListColumnDefinition("GetExternalValueByName", def.StringId, def.Label)
                                                            {
                                                                GroupName = ExternalApplicationName + ": " + def.GroupLabel,
                                                                IncludeOption = defaultOn.Contains(def.StringId) ? ListViewColumnIncludeOption.DefaultInclude : ListViewColumnIncludeOption.DefaultExcludePassiveInclude
                                                            }).ToList();
        }

        private void BuildListColumns(IExternalAttributeManager manager)
        {
            IEnumerable<IExternalAttributeDefinition> externalAttributeDefinitions = manager.GetAllExternalAttributeDefinitions();

            List<IExternalAttributeDefinition> distinctExternalAttributes = new List<IExternalAttributeDefinition>();

            externalAttributeDefinitionsLookup = new Dictionary<string, IExternalAttributeDefinition>();

            // Duplicates by StringId are dropped, keeping the first; e.g. definitions with ids A,
            // B, A give a lookup and column list of A (the first) and B, so no id yields two
            // columns or a second dictionary insert.
            foreach (IExternalAttributeDefinition def in externalAttributeDefinitions)
            {
                if (!externalAttributeDefinitionsLookup.ContainsKey(def.StringId))
                {
                    externalAttributeDefinitionsLookup.Add(def.StringId, def);
                    distinctExternalAttributes.Add(def);
                }
            }

            // Linked objects
            var galtenixAttributesDef = syncManager.Configuration.GaltenixAttributeManager.GetAllAttributeDefinitions();

            // Linked rows show Galtenix columns, then the external columns added through
            // AddRangeUnique, then a link status column.
            dbItemLinkedColumnBuilder = GetDbItemAttributesColumnBuilder(galtenixAttributesDef);

            var linkedList = dbItemLinkedColumnBuilder.GetColumnDefinitions();

            linkedList.AddRangeUnique(GetExternalItemColumns(distinctExternalAttributes));

            linkedList.Add(new GridListColumnDefinition("LinkedItem.StateLabel", "Link Status") { GroupName = "Link Status" });

            LinkedObjectsColumns = linkedList;

            // Unlinked galtenix items
            dbItemUnlinkedColumnBuilder = GetDbItemAttributesColumnBuilder(galtenixAttributesDef);

            var unlinkedGaltenixList = dbItemUnlinkedColumnBuilder.GetColumnDefinitions();

            // The unlinked Galtenix grid gets only Galtenix columns plus status; its rows carry no
            // external element.
            unlinkedGaltenixList.Add(new GridListColumnDefinition("LinkedItem.StateLabel", "Link Status") { GroupName = "Link Status" });

            UnLinkedGaltenixColumns = unlinkedGaltenixList;

            // Unlinked external items
            var unlinkedExternalList = GetExternalItemColumns(distinctExternalAttributes);
            unlinkedExternalList.Add(new GridListColumnDefinition("LinkedItem.StateLabel", "Link Status") { GroupName = "Link Status" });
            // Wrapped because GetExternalItemColumns returns a plain IList while the property
            // needs a GridListViewColumnDefinitionCollection.
            UnLinkedExternalColumns = new GridListViewColumnDefinitionCollection(unlinkedExternalList);

            // Assign LayoutSavers
            LinkedObjectsColumnsSaver = new GridListViewRegistrySaver("SyncFilterResult" + saveLayoutKey + "Linked", CSProject.CurrentInstance);
            // Each saver has its own key from saveLayoutKey, e.g. key "Rooms" gives
            // "SyncFilterResultRoomsLinked", and loads the stored layout only after every column
            // of its grid exists.
            LinkedObjectsColumnsSaver.Load(LinkedObjectsColumns);

            UnLinkedGaltenixColumnsSaver = new GridListViewRegistrySaver("SyncFilterResult" + saveLayoutKey + "UnlinkedGaltenix", CSProject.CurrentInstance);
            UnLinkedGaltenixColumnsSaver.Load(UnLinkedGaltenixColumns);

            UnLinkedExternalColumnsSaver = new GridListViewRegistrySaver("SyncFilterResult" + saveLayoutKey + "UnlinkedExternal", CSProject.CurrentInstance);
            UnLinkedExternalColumnsSaver.Load(UnLinkedExternalColumns);
        }

        private void RefreshResult(bool forceRefresh, IEnumerable<IGridListViewColumnDefinition> columnDefinitionsAdded = null)
        {
            // Refetch happens on the first call or when an added column's ObjectPath is exactly
            // LinkedItem.GaltenixItem; any other added column changes nothing here.
            if (forceRefresh || (columnDefinitionsAdded != null && columnDefinitionsAdded.Any(c => c.ObjectPath == "LinkedItem.GaltenixItem")))
            {
                #region Get attribute list for the Galtenix items fetch
                IsLoading = true;
                OnPropertyChanged("IsLoading");

                // The fetch asks for the attributes both Galtenix grids currently show, the
                // provider's defaults, and the key attribute, which is added even when no column
                // shows it.
                var attributesUsed = dbItemLinkedColumnBuilder.GetCurrentAttributes();
                attributesUsed.AddRangeUnique(dbItemBuilder.GetDefaultAttributeDefinitions());
                attributesUsed.AddRangeUnique(dbItemUnlinkedColumnBuilder.GetCurrentAttributes());
                attributesUsed.AddUnique(syncManager.Configuration.GaltenixAttributeKeyDefinition);
                #endregion

                var dbItems = dbItemBuilder.GetItems(attributesUsed, dbItemFilter);
                // The whole result is replaced; externalElements is the instance given to the
                // constructor, so only the Galtenix side is reloaded.
                syncResult = syncManager.SyncMatch(dbItems, externalElements, this.isOneToManyAllowed);

                #region Refresh properties
                // Notifications follow the new result so bound grids re-read the getters, which
                // build fresh wrapper lists from it.
                OnPropertyChanged("LinkedObjects");
                OnPropertyChanged("LinkedObjectsCount");


                OnPropertyChanged("UnlinkedGaltenixItems");
                OnPropertyChanged("UnlinkedGaltenixUniqueCount");
                OnPropertyChanged("UnlinkedGaltenixDuplicateCount");

                OnPropertyChanged("UnlinkedExternalItems");
                OnPropertyChanged("UnlinkedExternalUniqueCount");
                OnPropertyChanged("UnlinkedExternalDuplicateCount");

                IsLoading = false;
                OnPropertyChanged("IsLoading");
                #endregion
            }
        }
        #endregion Private methods

        /// <summary>
        /// Row object for all three grids; the list getters fill both properties, sharing one
        /// lookup dictionary across all rows.
        /// </summary>
        public class SyncFilterLinkedItemWrapper<TWrappedDbItem> where TWrappedDbItem : DbItem
        {
            public LinkedItemBase<TExternalElement, TWrappedDbItem> LinkedItem { get; set; }
            public Dictionary<string, IExternalAttributeDefinition> ExternalAttributeDefinitions { get; set; }

            public object GetExternalValueByName(string attributeId)
            {
                // Looks the definition up by attribute id and asks the external element for its
                // value; an id missing from the dictionary makes the indexer throw
                // KeyNotFoundException.
                return LinkedItem.ExternalElement.GetElementValue(ExternalAttributeDefinitions[attributeId]);
            }
        }
    }
}
