/*
 * Collects discrepant-value results into an internal list in the order they are reported, and
 * exposes them through ReportedResults. Duplicates are kept, and the class itself never removes
 * entries.
 */
using System.Collections.Generic;
using System.Windows;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class SyncDataResultContainer : ISyncDataResultCollector
	{
        public IEnumerable<DiscrepantValuesResult> ReportedResults
        {
            get { return reportedResults; }
        }

        public void ReportElementaryResult(DiscrepantValuesResult contextInfo)
        {
            reportedResults.Add(contextInfo);
        }

        private readonly IList<DiscrepantValuesResult> reportedResults = new List<DiscrepantValuesResult>();
	}
}
