namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    /// <summary>
    /// Holds the aggregated counters next to the per-room notes for a single synchronization run.
    /// </summary>
    public class SyncResultContainer
    {
		/// <summary>
		/// Summarized statistics 
		/// </summary>
		public SyncChanges Changes { get; set; }

		/// <summary>
		/// Contaner containing the messages reported by all categories of (article, instance) synchronization results
		/// </summary>
		public ResultContainerTotal ResultNotes { get; set; }
    }

	/// <summary>
	/// This class should disappear after the validation logic is also refactored.
	/// </summary>
	[System.Obsolete("Came from the previous refactoring stage.")]
	public class EvaluationResult
	{
		public enum Status
		{
			Passed,
			WithWarning,
			Rejected
		}

		public Status CheckStatus { get; set; }

		public string ErrorMessage { get; set; }
	}
}
