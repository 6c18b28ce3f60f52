using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class SyncChanges : ISyncChanges, ISyncChangesTemp
    {
        public int LinkedInstancesCount { get; set;}

        public int LinkedOccurrencesCount { get; set; }

        /// <summary>
        /// The count of external instances added to the model
        /// </summary>
        public int CreatedInstancesCount { get; set; }

        /// <summary>
        /// The count of external instances deleted from the model
        /// </summary>
        public int DeletedInstancesCount { get; set; }

        public int SyncedInstancesCount { get; set; }

        public int SyncedOccurrencesCount { get; set; }

        /// <summary>
        /// Original occurrences that have been or are to be split. One occurrence may be split into several ones.
        /// </summary>
        public int ToBeSplitOriginalCount { get; set; }

        /// <summary>
        /// The count of occurrences the original ones have been split into.
        /// </summary>
        public int SplitIntoCount { get; set; }

        public int ExistingOccurrencesCount { get; set; }

        public int DeletedOccurrencesCount { get; set; }

        public int CreatedOccurrencesCount { get; set; }

        public int QuantityChangedCount { get; set; }

        public string Description
        {
            get
            {
                // Builds a new formatter on every read, so the text always reflects the current
                // counter values.
                return new SyncChangesStringBuilder(this).Message;
            }
        }

        /// <summary>
        /// Adds every counter from other to this one. Combining per-article results this way gives
        /// the totals; for example, 2 created plus 3 created gives 5.
        /// </summary>
        public void Add(ISyncChanges other)
        {
            LinkedInstancesCount += other.LinkedInstancesCount;
            LinkedOccurrencesCount += other.LinkedOccurrencesCount;
            CreatedInstancesCount += other.CreatedInstancesCount;
            DeletedInstancesCount += other.DeletedInstancesCount;
            SyncedInstancesCount += other.SyncedInstancesCount;
            SyncedOccurrencesCount += other.SyncedOccurrencesCount;
            ToBeSplitOriginalCount += other.ToBeSplitOriginalCount;
            SplitIntoCount += other.SplitIntoCount;
            ExistingOccurrencesCount += other.ExistingOccurrencesCount;
            DeletedOccurrencesCount += other.DeletedOccurrencesCount;
            CreatedOccurrencesCount += other.CreatedOccurrencesCount;
            QuantityChangedCount += other.QuantityChangedCount;
        }
    }
}
