/*
 * Declares read-only counters that summarise a synchronisation run, covering linked, created,
 * deleted and synced instances and occurrences, split counts and quantity changes. A separate
 * contract carries only a text description.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public interface ISyncChanges
    {
        int LinkedInstancesCount { get; }
        int LinkedOccurrencesCount { get; }
        int CreatedInstancesCount { get; }
        int DeletedInstancesCount { get; }
        int SyncedInstancesCount { get; }
        int SyncedOccurrencesCount { get; }
        int ToBeSplitOriginalCount { get; }
        int SplitIntoCount { get; }
        int ExistingOccurrencesCount { get; }
        int DeletedOccurrencesCount { get; }
        int CreatedOccurrencesCount { get; }
        int QuantityChangedCount { get; }
    }

    public interface ISyncChangesTemp
    {
        string Description { get; }
    }
}
