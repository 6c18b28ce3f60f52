using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class DeleteOccurrencesHelper<TExternalInstance> where TExternalInstance : class, IExternalItem
    {
        /// <summary>
        /// Deletes the occurrences provided, creates the proper messages and adds them to the sync result.
        /// </summary>
        /// <param name="unmatchedOccurrences">The list of occurrences to be deleted</param>
        /// <param name="syncResult">The sync result to be extended with the delete result and reportes</param>
        public ISyncChanges Execute(IEnumerable<IArticleOccurrence> unmatchedOccurrences, ResultContainerArticleContent syncResult)
        {
            var result = new SyncChanges();

            foreach (var occurrence in unmatchedOccurrences.OfType<RoomArticleOccurrence>())
            {
                // Delete is called only on editable occurrences, because the && short-circuits.
                // Any occurrence that is not editable, or whose delete fails, gets a permission
                // error in syncResult.
                if (occurrence.IsEditable && occurrence.Delete())
                {
                    result.DeletedOccurrencesCount++;
                }
                else
                {
                    syncResult.AddSingleItemResult(
                        new GeneralErrorResultContainer(
                            "The occurrence cannot be deleted. Please make sure that you have enough permissions.")
                        {
                            GaltenixItem = occurrence
                        });
                }

                // Counted whether the delete succeeded or failed, so ExistingOccurrencesCount
                // minus DeletedOccurrencesCount gives the occurrences that remain.
                result.ExistingOccurrencesCount++;
            }

            return result;
        }
    }
}
