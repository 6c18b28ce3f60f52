/*
 * Adapts a SyncManagerBase for Revit instances and article occurrences to a simpler interface.
 * SyncData syncs one database item against the given model items and returns the collected
 * results. The updateDbItemData flag is fixed at construction and passed to every call.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class SyncDataManager : ISyncDataManager<Classes.RevitInstance, IArticleOccurrence>
    {
        private readonly SyncManagerBase<Classes.RevitInstance, IArticleOccurrence> syncManager;
        private readonly bool updateDbItemData;

        public SyncDataManager(SyncManagerBase<Classes.RevitInstance, IArticleOccurrence> syncManager, bool updateDbItemData)
        {
            this.syncManager = syncManager;
            this.updateDbItemData = updateDbItemData;
        }

        public SyncDataResultContainer SyncData(IArticleOccurrence dbItem, IEnumerable<Classes.RevitInstance> modelItems, IEnumerable<AttributeConfigurationElement> configurationElements = null)
        {
            // A new container is created for each call, so results from separate calls never mix.
            var resultCollector = new SyncDataResultContainer();
            // The second argument is always null and the two flags after updateDbItemData are
            // always false; configurationElements may be null, its default.
            syncManager.SyncItemData(dbItem, null, modelItems, updateDbItemData, false, false, resultCollector, configurationElements);
            return resultCollector;
        }
    }
}
