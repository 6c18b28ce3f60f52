/*
 * Reconciles external model instances with galteNix article occurrences, one room and one article
 * at a time, using match results produced elsewhere. Synchronize walks each room group and each
 * matched article pair. For each match it decides whether to create, split or keep an occurrence
 * and collects the kept ones in a per-article list. It then deletes unmatched items, resizes
 * quantities on whichever side the options allow, links instances and copies attribute data. The
 * private Skip methods guard these stages: each adds a note to the article's results and tells the
 * caller whether to drop that match. All counts go into one SyncChanges object and all notes into
 * nested room and article containers, returned together.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;


namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Generic over the model-side instance, article and room types. The only requirement is that
    /// each is a reference type implementing IExternalItem. The galteNix side is fixed to
    /// IArticleOccurrence throughout.
    /// </summary>
    public class SyncInstancesMethod<TExternalInstance, TExternalArticle, TExternalRoom>
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        #region Private fields
        /// <summary>
        /// Used twice: it writes link keys between an occurrence and an instance during linking,
        /// and it is passed to the occurrence helper that creates and splits occurrences.
        /// </summary>
        private readonly ILinkManager linkItemsHelper;
        /// <summary>
        /// Factory for the attribute data helper. Synchronize calls it once per run, passing
        /// options.UpdateGaltenix, and reuses the result for every match in that run.
        /// </summary>
        private readonly System.Func<bool, ISyncDataManager<TExternalInstance, IArticleOccurrence>> getSyncDataHelper;
        /// <summary>
        /// Performs every create and delete of model instances, either directly or through the
        /// DeleteInstancesHelper built from it.
        /// </summary>
        private readonly IModelInstancesMethodsProvider<TExternalInstance, TExternalArticle, TExternalRoom> modelMethodsProvider;
        #endregion

        #region Interface
        #region Constructors
        /// <summary>
        /// Stores the three collaborators. Nothing else is set up here, so
        /// OnSingleMatchSynchronized can be assigned at any time before Synchronize is called.
        /// </summary>
        public SyncInstancesMethod(
            ILinkManager linkItemsHelper,
            System.Func<bool, ISyncDataManager<TExternalInstance, IArticleOccurrence>> getSyncDataHelper,
            IModelInstancesMethodsProvider<TExternalInstance, TExternalArticle, TExternalRoom> modelMethodsProvider
        )
        {
            this.linkItemsHelper = linkItemsHelper;
            this.getSyncDataHelper = getSyncDataHelper;
            this.modelMethodsProvider = modelMethodsProvider;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Progress callback. It receives a running count of article pairs finished across all
        /// rooms of one Synchronize call. It stays optional, because each call is guarded by a null
        /// check.
        /// </summary>
        public System.Action<int> OnSingleMatchSynchronized { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Processes every room group in matchResult and returns the totals together with the
        /// notes. Within each article pair the steps run in a fixed order: classify matches into
        /// toSync, delete unmatched items, resize, then link and copy data. Deletion has to come
        /// before the resize loop because unmatched occurrences may be appended to toSync when the
        /// model side is updated.
        /// </summary>
        public SyncResultContainer Synchronize(
            SyncOptions options,
            IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
                matchResult
        )
        {
            #region Prepare
            //prepare resultable data
            var changes = new SyncChanges();
            // Root of the note tree. Each room's container is added to it after all of that room's
            // articles are done.
            var resultNotes = new ResultContainerTotal();
            // Never reset between rooms, so the progress callback sees one increasing sequence.
            // For example, rooms with 3 and 2 article pairs report 1 through 5.
            var syncedMatchesCount = 0;


            // Both deletion helpers are created once per run and shared by all rooms and articles.
            var deleteInstancesHelper =
                new DeleteInstancesHelper<TExternalInstance>(this.modelMethodsProvider);
            var deleteOccurrencesHelper = new DeleteOccurrencesHelper<TExternalInstance>();

            // The occurrence helper below is built from the project's current occurrence builders
            // and the attributes of the selected instance configuration.
            var syncDataHelper = getSyncDataHelper(options.UpdateGaltenix);
            var syncOccurrencesHelper = new SyncOccurrencesHelper<TExternalInstance>(
                CSProject.CurrentInstance.RoomArticleOccurrenceBuilder,
                CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder,
                options.SelectedInstanceConfig.AllGaltenixAttributes,
                this.linkItemsHelper
            );
            #endregion

            // Each group pairs one galteNix room with one model room, together with the articles
            // matched inside them and the leftovers on either side.
            foreach (var matchedRoomContentGroup in matchResult)
            {
                // The cast yields null when the galteNix room is not a Room. In that case no
                // existing list types are gathered for it below.
                var roomInGaltenix = matchedRoomContentGroup.RoomInGaltenix as Room;
                var roomInModel = matchedRoomContentGroup.RoomInModel;
                var roomResults = new ResultContainerRoomContent(options.SelectedRoomConfig)
                {
                    RoomInDb = matchedRoomContentGroup.RoomInGaltenix,
                    RoomInModel = roomInModel
                };
                // Each pair is one galteNix article matched to one or more model articles, with
                // its own result container and its own toSync list.
                foreach (var roomArticlePair in matchedRoomContentGroup.MatchedArticlesContent)
                {
                    var articleInGaltenix = roomArticlePair.ArticleInGaltenix;
                    var articlesInModel = roomArticlePair.ArticlesInModel;
                    var articleResults = new ResultContainerArticleContent(options.SelectedArticleConfig)
                    {
                        ArticleInDb = articleInGaltenix,
                        ArticlesInModel = articlesInModel
                    };
                    // Collects every match that reaches the resize and data stages. Entries can be
                    // created occurrences, split parts, unchanged matches and, when the model side
                    // is updated, unmatched occurrences.
                    var toSync = new List<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
                    // Candidate equipment list types for new occurrences. It takes the list types
                    // of this article's existing matched occurrences, most frequent first,
                    // dropping nulls and lists that are STANDARD in this room. For example,
                    // occurrences in lists 4, 4 and 7, all non-standard, give [4, 7]. If the room
                    // is not a Room, the result is empty.
                    var typeIds = roomInGaltenix == null ? new List<int>() :
                        roomArticlePair.MatchedGroupsOfInstances.Where(matchedOccurrence => matchedOccurrence.GaltenixItem != null)
                        .Select(matchedOccurrence => matchedOccurrence.GaltenixItem).GroupBy(o => o.ListType).OrderByDescending(list => list.Count())
                        .Select(list => list.Key).Where(typeId => typeId.HasValue).Select(typeId => typeId.Value).Where(typeId =>
                            !(roomInGaltenix.GetEquipmentType(typeId) == Room.Type.STANDARD)).ToList();
                    //Execute syncing method
                    #region Sync
                    IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> instancesGroupedByOccurrence;
                    // Unless not-linked instances are wanted, only matches that have a galteNix
                    // occurrence and at least one group with instances linked to it are kept. Each
                    // kept match is rebuilt from just those linked instances. As a result, matches
                    // without an occurrence never reach the Add branch in this mode. The query is
                    // deferred and only runs when the loop below enumerates it.
                    if (!options.SynchronizeNotLinked) instancesGroupedByOccurrence = roomArticlePair
                                                                                      .MatchedGroupsOfInstances
                                                                                      .Where(match =>
                                                                                          match.GaltenixItem != null &&
                                                                                          match.GroupsOfExternalItems
                                                                                              .Any(groupOfInstances =>
                                                                                                  groupOfInstances
                                                                                                      .GetLinkedTo(
                                                                                                          match
                                                                                                              .GaltenixItem)
                                                                                                      .Any()
                                                                                                  )
                                                                                      ).Select(match =>
                                                                                          new MatchedGroupOfInstances<
                                                                                              TExternalInstance,
                                                                                              IArticleOccurrence
                                                                                          >(
                                                                                              match.GaltenixItem,
                                                                                              match.GroupsOfExternalItems
                                                                                                  .Where(
                                                                                                      groupOfInstances =>
                                                                                                          groupOfInstances
                                                                                                              .GetLinkedTo(
                                                                                                                  match
                                                                                                                      .GaltenixItem)
                                                                                                              .Any())
                                                                                                  .Select(
                                                                                                      groupOfInstances =>
                                                                                                          groupOfInstances
                                                                                                              .TakeOutInstances(
                                                                                                                  groupOfInstances
                                                                                                                      .GetLinkedTo(
                                                                                                                          match
                                                                                                                              .GaltenixItem))),
                                                                                              false
                                                                                          ));
                    else instancesGroupedByOccurrence = roomArticlePair.MatchedGroupsOfInstances;

                    // Sorts every match into one of three branches: create a missing occurrence,
                    // split an existing one, or keep it for quantity sync.
                    foreach (var matchedOccurrence in instancesGroupedByOccurrence)
                    {
                        // Dropped matches get no counter changes. Any note about them is added
                        // inside the check.
                        if (SkipOnOccurrenceLevel(matchedOccurrence, articleResults, options)) continue;

                        #region Add
                        // Occurrence doesn't exist or conflicting somehow
                        if (matchedOccurrence.GaltenixItem == null)
                        {
                            // With galteNix quantities enabled, the missing occurrence is created.
                            // Otherwise, with model quantities enabled, the model instances are
                            // deleted instead. GalteNix takes precedence when both options are
                            // set.
                            if (options.UpdateQuantityGaltenix)
                            {
                                int typeId;
                                // Chooses the equipment list for the new occurrence, or records
                                // why it can't be chosen.
                                if (!SkipWhileCreatingOccurrence(matchedOccurrence, roomArticlePair.ArticleInGaltenix,
                                    matchedRoomContentGroup.RoomInGaltenix, typeIds, articleResults, out typeId))
                                {
                                    // With complete splitting, every instance becomes its own
                                    // single-instance group, so each one can get its own
                                    // occurrence.
                                    var instancesToSync = !options.SplitOccurrencesCompletely
                                        ? matchedOccurrence.GroupsOfExternalItems
                                        : matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances =>
                                            groupOfInstances.SplitBySingleInstance());
                                    IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>
                                        syncedOccurrences;
                                    // On success, the new occurrences already paired with their
                                    // instances go on to resize and data sync. On failure a single
                                    // note covers the whole match.
                                    if (syncOccurrencesHelper.Create(
                                        matchedRoomContentGroup.RoomInGaltenix, roomArticlePair.ArticleInGaltenix,
                                        instancesToSync, typeId, out syncedOccurrences))
                                    {
                                        var syncedOccurrencesList = syncedOccurrences.ToList();
                                        toSync.AddRange(syncedOccurrencesList);
                                        changes.CreatedOccurrencesCount += syncedOccurrencesList.Count();
                                    }
                                    else
                                    {
                                        articleResults.AddSingleItemResult(new GeneralErrorResultContainer(
                                            @"An occurrence has not been created. Please do it manually."
                                        )
                                        {
                                            GaltenixItem = matchedOccurrence.GaltenixItem,
                                            ModelItems = matchedOccurrence.GroupsOfExternalItems
                                                .SelectMany(g => g as IEnumerable<TExternalInstance>)
                                        });
                                    }
                                }
                            }
                            else
                                if (options.UpdateQuantityModel)
                            {
                                // Count with a predicate calls DeleteExternalInstance on every
                                // instance and counts only the calls that returned true. A failed
                                // delete is therefore left out of the total rather than reported.
                                changes.DeletedInstancesCount +=
                                    matchedOccurrence.GroupsOfExternalItems
                                        .SelectMany(
                                            groupOfInstances =>
                                                groupOfInstances as IEnumerable<TExternalInstance>)
                                        .Count(modelMethodsProvider.DeleteExternalInstance);

                            }
                        }
                        else
                        {
                            #endregion
                            #region Split
                            // The && operators bind tighter than ||, so this reads as (more than
                            // one group and DirectionToGaltenix and SplitOccurrences) or
                            // (SplitOccurrencesCompletely and more than one instance in total).
                            // For example, a single group of 3 instances with
                            // SplitOccurrencesCompletely set is split, while the same group
                            // without that option goes to plain quantity sync.
                            if (matchedOccurrence.GroupsOfExternalItems.Count() > 1
                                //if there's more than one match and the size can be synced
                                && options.DirectionToGaltenix
                                && options.SplitOccurrences
                                //or the split of occurrences is enabled
                                || options.SplitOccurrencesCompletely &&
                                matchedOccurrence.GroupsOfExternalItems.Sum(
                                    groupOfInstacnces => groupOfInstacnces.Quantity) > 1
                                //they all should be unpacked
                            )
                            {
                                // Complete splitting first breaks the match into single-instance
                                // groups. Otherwise the existing groups are split as they are.
                                var groupToSplit = options.SplitOccurrencesCompletely
                                    ? matchedOccurrence.SplitBySingleInstance()
                                    : matchedOccurrence;
                                // When the split is refused, the match is dropped entirely: it is
                                // not added to toSync, so it gets no quantity or data sync.
                                if (!SkipWhileSplittingOccurrence(groupToSplit, articleResults, options))
                                {
                                    // The flag passed here tells the helper whether the planned
                                    // quantity may change. SkipWhileSplittingOccurrence has
                                    // already refused the case where it may not and the groups
                                    // outnumber the gross quantity.
                                    var splitOccurrences = syncOccurrencesHelper.Split(groupToSplit,
                                        matchedRoomContentGroup.RoomInGaltenix,
                                        options.UpdateQuantityGaltenix).ToList();
                                    toSync.AddRange(splitOccurrences);
                                    // One split adds the number of resulting parts to
                                    // SplitIntoCount and adds one each to the original-split count
                                    // and the existing-occurrence count.
                                    changes.SplitIntoCount += splitOccurrences.Count;
                                    changes.ToBeSplitOriginalCount++;
                                    changes.ExistingOccurrencesCount++;
                                }
                            }
                            // Just synchronize quantity
                            else
                            {
                                // Matches that need no split are synced as they are, quantities
                                // included.
                                toSync.Add(matchedOccurrence);
                                if (matchedOccurrence.GaltenixItem != null) changes.ExistingOccurrencesCount++;
                            }
                        }
                        #endregion
                    }
                    #endregion

                    #region Delete/sync/link
                    // Runs after classification, so occurrences created above are not part of
                    // UnmatchedOccurrences.
                    if (options.UpdateQuantityGaltenix)
                    {
                        // Delete unmatched occurrences if required
                        // and count the number of deleted occurrences into synchnges object
                        changes.Add(deleteOccurrencesHelper.Execute(roomArticlePair.UnmatchedOccurrences,
                            articleResults));
                    }

                    // Unmatched model instances are deleted. Unmatched occurrences are then queued
                    // with one empty instance group each, so the resize loop handles them like
                    // matches that currently have no instances.
                    if (options.UpdateQuantityModel)
                    {
                        //Delete unmatched instances
                        changes.Add(deleteInstancesHelper.Execute(roomArticlePair.UnmatchedInstances));
                        toSync.AddRange(roomArticlePair.UnmatchedOccurrences.Select(unmatchedOccurrence =>
                            new MatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>(unmatchedOccurrence,
                                new GroupOfInstancesContainer<TExternalInstance, IArticleOccurrence>[]
                                {
                                    new GroupOfInstancesContainer<TExternalInstance, IArticleOccurrence>(
                                        Enumerable.Empty<TExternalInstance>(), null)
                                }, false)));
                    }

                    #endregion

                    #region Resize
                    // For each queued match, quantities are reconciled first, then instances are
                    // linked and attribute data is copied.
                    foreach (var overallSyncOccurrenceItem in toSync)
                    {
                        // GaltenixItem is null for items such as those created with no occurrence.
                        // Mismatched quantities go to galteNix only when that option is on and an
                        // occurrence exists; every other case falls to the model branch.
                        if (options.UpdateQuantityGaltenix && overallSyncOccurrenceItem.GaltenixItem != null && (overallSyncOccurrenceItem.InstancesShortage > 0 ||
                             overallSyncOccurrenceItem.InstancesSurplus > 0))
                        {
                            bool canUpdateQuantity;
                            // Only an occurrence without a list type returns true here. That skips
                            // the rest of this item's processing, linking and data sync included.
                            if (SkipWhileUpdatingQuantity(overallSyncOccurrenceItem, matchedRoomContentGroup.RoomInGaltenix, articleResults, out canUpdateQuantity)) continue;
                            // False for template-defined or non-editable occurrences. Those still
                            // continue to linking and data sync below.
                            if (canUpdateQuantity)
                            {
                                syncOccurrencesHelper.UpdateQuantity(overallSyncOccurrenceItem);
                                changes.QuantityChangedCount++;
                            }
                        }
                        else
                        {
                            if (options.UpdateQuantityModel)
                            {
                                // Surplus instances are removed in two passes. The first pass
                                // takes only not-linked instances, group by group. The second
                                // takes any instances, starting with the largest group. Both
                                // passes stop once the surplus is used up or the item reports
                                // none.
                                if (overallSyncOccurrenceItem.InstancesSurplus > 0)
                                {
                                    var surplus = overallSyncOccurrenceItem.InstancesSurplus;
                                    // Example: with a surplus of 3 and groups holding 2 and 1
                                    // not-linked instances, the first pass takes all three and the
                                    // second pass does not run.
                                    var groupOfInstancesController =
                                        overallSyncOccurrenceItem.GroupsOfExternalItems.GetEnumerator();
                                    var instancesToDel = new List<TExternalInstance>();
                                    while (surplus > 0 && overallSyncOccurrenceItem.InstancesSurplus > 0 &&
                                           groupOfInstancesController.MoveNext())
                                    {
                                        var removedInstances =
                                            groupOfInstancesController.Current
                                                .TakeOutInstances(
                                                    groupOfInstancesController.Current.NotLinkedInstances.Take(
                                                        surplus));
                                        if (removedInstances != null)
                                        {
                                            instancesToDel.AddRange(removedInstances);
                                            surplus -= removedInstances.Quantity;
                                        }
                                    }
                                    // Reached only when not enough not-linked instances existed.
                                    // At this point linked instances can be removed too, biggest
                                    // group first.
                                    groupOfInstancesController = overallSyncOccurrenceItem.GroupsOfExternalItems
                                        .OrderByDescending(groupOfInstances => groupOfInstances.Quantity)
                                        .GetEnumerator();
                                    while (surplus > 0 && overallSyncOccurrenceItem.InstancesSurplus > 0 &&
                                           groupOfInstancesController.MoveNext())
                                    {
                                        var removedInstances =
                                            groupOfInstancesController.Current.TakeOutInstances(
                                                groupOfInstancesController.Current.Take(surplus));
                                        if (removedInstances != null)
                                        {
                                            instancesToDel.AddRange(removedInstances);
                                            surplus -= removedInstances.Quantity;
                                        }
                                    }
                                    // As with the earlier bulk delete, only deletions that return
                                    // true are counted.
                                    changes.DeletedInstancesCount +=
                                        instancesToDel.Count(modelMethodsProvider.DeleteExternalInstance);
                                }
                                else if (overallSyncOccurrenceItem.InstancesShortage > 0)
                                {
                                    // The missing instances are requested in the model room, under
                                    // the first matched model article.
                                    var shortage = overallSyncOccurrenceItem.InstancesShortage;
                                    string globalMessage;
                                    IEnumerable<TExternalInstance> newInstances;
                                    var canCreate = modelMethodsProvider.AddExternalInstance(matchedRoomContentGroup.RoomInModel,
                                        roomArticlePair.ArticlesInModel.First(),
                                        shortage, out newInstances,
                                        out globalMessage);
                                    // The returned instances are added as a new group even when
                                    // creation reports failure. This keeps the counts and the
                                    // later data sync consistent with what was actually created.
                                    var newInstancesGroup =
                                        new GroupOfInstancesContainer<TExternalInstance, IArticleOccurrence>(
                                            newInstances, null);
                                    overallSyncOccurrenceItem.GroupsOfExternalItems.Add(newInstancesGroup);
                                    changes.CreatedInstancesCount += newInstancesGroup.Quantity;
                                    
                                    // Failure is reported with the provider's own message, listing
                                    // the match's instances including any new ones.
                                    if (!canCreate)
                                    {
                                        articleResults.AddSingleItemResult(new GeneralErrorResultContainer(globalMessage)
                                        {
                                            GaltenixItem = overallSyncOccurrenceItem.GaltenixItem,
                                            ModelItems =
                                                overallSyncOccurrenceItem.GroupsOfExternalItems
                                                    .SelectMany(g => g as IEnumerable<TExternalInstance>)

                                        }
                                        );
                                    }
                                }
                            }
                        }
                        // The && short-circuits, so SkipWhileSynchronizingToGaltenix, which may
                        // add notes, runs only for items that have an occurrence and at least one
                        // instance.
                        if (overallSyncOccurrenceItem.GaltenixItem != null && overallSyncOccurrenceItem.GroupsOfExternalItems.Sum(
                                                        groupOfInstances => groupOfInstances.Quantity) > 0 && !SkipWhileSynchronizingToGaltenix(overallSyncOccurrenceItem, matchedRoomContentGroup.RoomInGaltenix, articleResults, options)
                        )
                        {
                            // Linking is attempted only for instances that are not linked yet.
                            // Already linked ones are neither rewritten nor counted.
                            if (options.LinkMatchedInstances)
                            { 
                                // try to link instances to galteNix
                                var potentialLinkIssues = false;
                                var fullyLinkedOccurrence = false;

                                // Example: 3 not-linked instances where the second write fails.
                                // This adds 2 to LinkedInstancesCount, 1 to LinkedOccurrencesCount
                                // and one error note.
                                foreach (var lInstance in overallSyncOccurrenceItem.GroupsOfExternalItems
                                    .SelectMany(groupOfInstances => groupOfInstances.NotLinkedInstances))
                                {
                                    if (linkItemsHelper.WriteKeyData(overallSyncOccurrenceItem.GaltenixItem, lInstance)
                                    )
                                    {
                                        changes.LinkedInstancesCount++;
                                        // fullyLinkedOccurrence turns true on the first successful
                                        // write. The occurrence counter therefore grows at most
                                        // once per item, whatever the number of instances.
                                        if (!fullyLinkedOccurrence) changes.LinkedOccurrencesCount++;
                                        fullyLinkedOccurrence = true;

                                    }
                                    else potentialLinkIssues = true;
                                }
                                // Any failed write, even alongside successes, produces one note
                                // for the whole item.
                                if (potentialLinkIssues)
                                    articleResults.AddSingleItemResult(new GeneralErrorResultContainer(
                                        @"Failed to link the occurrence. Please do the operation manually."
                                    )
                                    {
                                        GaltenixItem = overallSyncOccurrenceItem.GaltenixItem,
                                        ModelItems =
                                            overallSyncOccurrenceItem.GroupsOfExternalItems
                                                .SelectMany(g => g as IEnumerable<TExternalInstance>)
                                    });
                            }


                            // For standard occurrences, the data sync is limited to configured
                            // elements whose galteNix attribute matches, by StringId, one of the
                            // standard occurrence builder's attribute definitions. Every other
                            // occurrence passes null instead.
                            var standardOccurrenceAttributes =
                                CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder.GetAllAttributeDefinitions
                                    ().ToList();
                            var attributes = overallSyncOccurrenceItem.GaltenixItem is StandardRoomArticleOccurrence
                                ? options.SelectedInstanceConfig.Elements
                                    .Where(e => e.GaltenixAttributeDefinition != null &&
                                                standardOccurrenceAttributes.Any(
                                                    stdOcrnAttb =>
                                                        stdOcrnAttb.StringId == e.GaltenixAttributeDefinition.StringId))
                                : null;

                            // The data helper was chosen by the UpdateGaltenix flag when the run
                            // began.
                            var syncResult = syncDataHelper.SyncData(
                                overallSyncOccurrenceItem.GaltenixItem,
                                overallSyncOccurrenceItem.GroupsOfExternalItems.SelectMany(groupOfInstances =>
                                    groupOfInstances as IEnumerable<TExternalInstance>)
                                , attributes
                            );

                            // The discrepancies reported by the data helper are kept as the item's
                            // result note, even when none are reported.
                            articleResults.AddSingleItemResult(new DiscrepantValuesResultContainer(
                                syncResult.ReportedResults)
                            {
                                GaltenixItem = overallSyncOccurrenceItem.GaltenixItem,
                                ModelItems =
                                    overallSyncOccurrenceItem.GroupsOfExternalItems.SelectMany(
                                        g => (IEnumerable<TExternalInstance>)g)
                            });
                            // Counted only for items that reached data sync, using the total
                            // number of instances across all groups.
                            changes.SyncedInstancesCount += overallSyncOccurrenceItem.GroupsOfExternalItems
                                .Sum(groupOfInstances => groupOfInstances.Quantity);
                            changes.SyncedOccurrencesCount++;
                        }
                       

                    }

                    #endregion

                    // Incremented once per article pair, after all of its queued matches are done,
                    // whether or not any of them synced.
                    syncedMatchesCount++;
                    // Invoked synchronously, so the handler runs before the next article pair
                    // starts.
                    if (OnSingleMatchSynchronized != null) OnSingleMatchSynchronized(syncedMatchesCount);
                    roomResults.Add(articleResults);
                }

                #region Delete
                
                // Articles that exist only in galteNix have all their occurrences deleted. Each
                // such article gets its own result container in the room's results.
                if (options.UpdateQuantityGaltenix)
                {
                    //Delete the whole articles that exist only in galteNix
                    foreach (var occurrencesGroupedByArticle in matchedRoomContentGroup.OccurrencesOfUnmatchedArticles)
                    {
                        // No model articles exist for these, so only the galteNix article is set.
                        var articleResults = new ResultContainerArticleContent(options.SelectedArticleConfig)
                        {
                            ArticleInDb = occurrencesGroupedByArticle.ArticleInGaltenix
                        };
                        var currentChanges = deleteOccurrencesHelper.Execute(occurrencesGroupedByArticle,
                            articleResults);
                        changes.Add(currentChanges);
                        roomResults.Add(articleResults);
                    }

                }

                //Delete instances of articles that exist only in Model
                if (options.UpdateQuantityModel)
                {
                    // Instances of model-only articles are flattened out of their groups and
                    // deleted together. This produces a counter change only, with no per-article
                    // notes.
                    changes.Add(deleteInstancesHelper.Execute(matchedRoomContentGroup.InstancesOfUnmatchedArticles.SelectMany(
                        groupOfInstances => groupOfInstances as IEnumerable<TExternalInstance>)));
                }
                #endregion

                // Added after both deletion steps, so the room's container also holds the notes
                // for galteNix-only articles.
                resultNotes.NestedRoomResults.Add(roomResults);
            }

            return new SyncResultContainer {Changes = changes, ResultNotes = resultNotes};
        }

        #endregion
        #endregion

        #region Implementation

        /// <summary>
        /// First filter for every match: true means drop it. Ambiguous matches are refused unless
        /// conflicts may be resolved randomly. Complete splitting is refused when quantities differ
        /// and galteNix quantities can't change. A match without an occurrence is dropped when
        /// neither side's quantity may change.
        /// </summary>
        private bool SkipOnOccurrenceLevel(IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> matchedOccurrence,
            ResultContainerArticleContent syncResult, SyncOptions options)
        {
            // Checked first, so an ambiguous match is reported only as ambiguous, even if other
            // conditions would also apply.
            if (!options.ResolveConflictsRandomly && matchedOccurrence.IsAmbiguous)
            {
                syncResult.AddSingleItemResult(new AmbiguousMatchResultContainer()
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems =
                        matchedOccurrence.GroupsOfExternalItems.SelectMany(
                            g => g as IEnumerable<TExternalInstance>)

                });
                return true;
            }


            // Example: an occurrence planned for 2 matched to 3 instances has a surplus. Without
            // galteNix quantity updates it can't be split into single-instance occurrences, so it
            // is refused with a note.
            if (options.SplitOccurrencesCompletely && !options.UpdateQuantityGaltenix)
            {
                if (matchedOccurrence.InstancesSurplus > 0 || matchedOccurrence.InstancesShortage > 0)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"Can not split an occurrence without changing its quantity. Please adjust the planned quantity and then try to do the operation again."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });
                    return true;
                }
            }

            // This drop adds no note, because such a match has nothing that could be changed.
            if (matchedOccurrence.GaltenixItem == null && !options.UpdateQuantityGaltenix && !options.UpdateQuantityModel)
                return true;

            return false;
        }

        /// <summary>
        /// Picks the equipment list for a new occurrence through listTypeId, returning true and
        /// adding a note when it can't. The article's permission is checked first. Next come the
        /// candidate lists gathered from existing occurrences. Only when no candidate exists is the
        /// builder's best list used.
        /// </summary>
        private bool SkipWhileCreatingOccurrence(IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> matchedOccurrence,
            Article articleInDb, AbstractRoom roomInDb, IEnumerable<int> listTypeIds, ResultContainerArticleContent syncResult, out int listTypeId)
        {
            // Left at -1 on every path that returns true. The caller only uses the value after a
            // false return.
            listTypeId = -1;
            // Materialized once because it is both counted and read below. A list passed in is
            // used as is.
            var typeIds = (listTypeIds as IList<int> ?? listTypeIds.ToList());
            // A permission value above 2 blocks creation outright, before any list is considered.
            if (articleInDb.Permission > 2)
            {
                syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"You don't have enough permissions to create the occurrence."
                    )
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems
                        .SelectMany(g => g as IEnumerable<TExternalInstance>)
                });
                return true;
            }

            // The candidates already exclude STANDARD lists, so no template check is needed on
            // this path.
            if (typeIds.Any())
            {
                // Example: existing occurrences in lists 4 and 7 give two candidates and a request
                // to choose manually. A single candidate, say 4, is used directly.
                if (typeIds.Count() > 1)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"There are occurrences of that type in multiple equipment lists. Please choose which list you want to add the occurrence(s) to and do the operation manually."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });
                    return true;
                }
                listTypeId = typeIds.First();
            }
            else
            {
                EquipmentListType eqListTypeId;
                // The fallback asks the occurrence builder for the best list in this room for this
                // article.
                if (!OccurrenceBuilder.TryGetBestListToAddTo(out eqListTypeId, roomInDb, articleInDb, true))
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"There is no equipment list configured in galteNix that can be used to store occurrences of that specific type. Please talk to the project administrator."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });

                    return true;
                }

                // Unlike the candidates, the builder's choice can still be a template list, so it
                // is checked here, but only when the room is a Room.
                if (roomInDb is Room && ((Room)roomInDb).GetEquipmentType(eqListTypeId.Id) == Room.Type.STANDARD)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"The occurrence can't be added to an equipment list defined on a template. Please create the occurrence manually."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });
                    return true;
                }

                listTypeId = eqListTypeId.Id;

            }
            return false;
        }

        /// <summary>
        /// Returns true when an existing occurrence must not be split. This applies when it is not
        /// editable, when it is a unique occurrence with existing equipment or sub-articles, or
        /// when the groups outnumber its gross quantity and that quantity can't be raised.
        /// </summary>
        private bool SkipWhileSplittingOccurrence(IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> matchedOccurrence,
            ResultContainerArticleContent syncResult, SyncOptions options)
        {
            // This is never null here, because the caller reaches the split branch only for
            // matches with an occurrence.
            var galtenixItem = matchedOccurrence.GaltenixItem;
            // non-editable occurrences that are synced directly can't be split
            if (!galtenixItem.IsEditable)
            {
                syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                    @"The occurrence is not editable and it can not be synchronized without being split."
                )
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems
                        .SelectMany(g => g as IEnumerable<TExternalInstance>)
                });
                return true;
            }

            // occurrences with existing equipment or sub-articles should not be split apart
            if (galtenixItem is UniqueRoomArticleOccurrence)
            {
                // Only unique occurrences carry these counts. Any other occurrence type passes
                // this check.
                if (((UniqueRoomArticleOccurrence)galtenixItem).RealExistingQuantity > 0 ||
                    ((UniqueRoomArticleOccurrence)galtenixItem).SubArticlesCount > 0)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"An occurrence that has sub-articles or existing equipment can not be split here. Please do the operation manually."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });
                    return true;
                }
            }

            // Example: 3 groups against a gross quantity of 2 is refused when galteNix quantities
            // can't change. With that option on, the same split is allowed.
            if (!options.UpdateQuantityGaltenix &&
                matchedOccurrence.GroupsOfExternalItems.Count() > galtenixItem.GrossQuantity)
            {
                syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                    @"The occurrence can not be split without changing planned quantity. Please increase the quantity planned and then try to synchronize again."
                )
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems
                        .SelectMany(g => g as IEnumerable<TExternalInstance>)
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether an occurrence's quantity can be written, through canUpdateQuantity. It
        /// returns true only when the occurrence has no list type, which makes the caller skip the
        /// item entirely. Template lists and non-editable occurrences return false with
        /// canUpdateQuantity false, so the item still goes on to linking and data sync.
        /// </summary>
        private bool SkipWhileUpdatingQuantity(IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> matchedOccurrence,
            AbstractRoom roomInDb, ResultContainerArticleContent syncResult, out bool canUpdateQuantity)
        {
            // Stays false on every path except the final editable check.
            canUpdateQuantity = false;
            var galtenixItem = matchedOccurrence.GaltenixItem;
            //if it doesn't belong to a equipment list, do nothing
            if (galtenixItem.ListType == null)
            {
                syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                    @"Can not synchronize an occurrence that does not belong to an equipment list."
                )
                {
                    GaltenixItem = matchedOccurrence.GaltenixItem,
                    ModelItems = matchedOccurrence.GroupsOfExternalItems
                        .SelectMany(g => g as IEnumerable<TExternalInstance>)
                });
                return true;
            }
            // The template check applies only when the room is a Room. Other rooms fall through to
            // the editability test.
            var room = roomInDb as Room;
            if (room != null)
            {
                var equipmentType = room.GetEquipmentType((int) galtenixItem.ListType);
                if (equipmentType == Room.Type.STANDARD || equipmentType == Room.Type.DERIVED)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"The occurrence is defined on a template and its quantity can not be changed. Please adjust the quantity manually."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });
                    // The caller continues with linking and data sync even though the quantity
                    // stays unchanged.
                    return false;
                }
            }
            
            // Editability alone decides whether the quantity is written at this point.
            canUpdateQuantity = galtenixItem.IsEditable;
            if (!canUpdateQuantity)
            {
                syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                        @"The occurrence is not editable, that is why its quantity can not be changed. Please make sure that you have sufficient rights to perform the operation"
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems = matchedOccurrence.GroupsOfExternalItems
                            .SelectMany(g => g as IEnumerable<TExternalInstance>)
                    });
            }
            return false;

        }

        /// <summary>
        /// Last check before linking and data sync: true means the item is not synced. Template
        /// occurrences only get a note when core attributes would be written toward galteNix.
        /// Non-editable occurrences are refused unless they are unique. An occurrence without a
        /// list type is refused only when galteNix is being updated.
        /// </summary>
        private bool SkipWhileSynchronizingToGaltenix(IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> matchedOccurrence,
            AbstractRoom roomInDb, ResultContainerArticleContent syncResult, SyncOptions options)
        {

            // Both template lists and non-editable occurrences are recognised only for occurrences
            // that have a list type.
            if (matchedOccurrence.GaltenixItem.ListType != null)
            {
                var room = roomInDb as Room;
                if (room != null)
                {
                    var equipmentType = room.GetEquipmentType((int)matchedOccurrence.GaltenixItem.ListType);
                    if (equipmentType == Room.Type.STANDARD || equipmentType == Room.Type.DERIVED)
                    {
                        // Dynamic attribute definitions are exempt. Only other attributes,
                        // configured to flow toward galteNix, trigger the note.
                        if (options.DirectionToGaltenix && options.SelectedInstanceConfig.Elements.Where(
                            element => element.Direction ==
                                       AttributeConfigurationElementDirection.ToGaltenix).Any(
                            element => !(element.GaltenixAttributeDefinition is DbDynamicAttributeDefinition)))
                        {
                             
                            syncResult.AddSingleItemResult(new GeneralErrorResultContainer(  @"The core attributes (Owner, Priority, Comment) were not updated because the occurrence is defined on a template.")
                            {
                                GaltenixItem = matchedOccurrence.GaltenixItem,
                                ModelItems =
                                    matchedOccurrence.GroupsOfExternalItems.SelectMany(
                                        g => (IEnumerable<TExternalInstance>)g)
                            });

                            // Returning here skips the editability check for template occurrences,
                            // and the data sync still runs.
                            return false;
                        }
                    }
                }
                // Only matters when data flows toward galteNix. Reading from a non-editable
                // occurrence is not blocked.
                if (!matchedOccurrence.GaltenixItem.IsEditable && options.DirectionToGaltenix)
                {
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                         @"The occurrence " + (matchedOccurrence.GaltenixItem is UniqueRoomArticleOccurrence ? "has been synchronized partially or has not been synchronized" : "has not been synchronized") + ", because it is readonly. Please make sure that you have enough permissions to write data to it."
                    )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems =
                            matchedOccurrence.GroupsOfExternalItems.SelectMany(
                                g => (IEnumerable<TExternalInstance>)g)
                    });
                    // Unique occurrences still go on to sync, matching the "partially" wording of
                    // the note. All other non-editable occurrences are skipped.
                    return !(matchedOccurrence.GaltenixItem is UniqueRoomArticleOccurrence);
                }
            }
            else
            {
                //if it doesn't belong to a equipment list, nothing can be written to it
                if (options.UpdateGaltenix)
                {
                    // Without galteNix updates, such an occurrence passes silently and can still
                    // be read.
                    syncResult.AddSingleItemResult(new GeneralErrorResultContainer(
                           @"Can not synchronize an occurrence that does not belong to an equipment list."
                        )
                    {
                        GaltenixItem = matchedOccurrence.GaltenixItem,
                        ModelItems =
                            matchedOccurrence.GroupsOfExternalItems.SelectMany(
                                g => (IEnumerable<TExternalInstance>)g)
                    });
                    return true;
                }
            }
            // Reached when no rule blocks the sync, including when only the template note was
            // added.
            return false;
        }
        #endregion
    }
}
