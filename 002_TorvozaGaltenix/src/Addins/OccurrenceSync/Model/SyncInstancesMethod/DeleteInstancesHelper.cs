using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    /// <summary>
    /// This class deletes external instances using a IDeleteModelInstancesHelper provided.
    /// </summary>
    /// <typeparam name="TExternalInstance">The type of external instance</typeparam>
    public class DeleteInstancesHelper<TExternalInstance> 
        where TExternalInstance : class, IExternalItem
    {
        readonly IDeleteModelInstancesHelper<TExternalInstance> modelMethodsProvider;

        public DeleteInstancesHelper(IDeleteModelInstancesHelper<TExternalInstance> modelMethodsProvider)
        {
            this.modelMethodsProvider = modelMethodsProvider;
        }

        /// <summary>
        /// Calls IDeleteModelInstancesHelper for each of the external instance provided 
        /// and creates the sync result.
        /// </summary>
        /// <param name="unmatchedInstances">A collection of external instances</param>
        public SyncChanges Execute(IEnumerable<TExternalInstance> unmatchedInstances)
        {
            var result = new SyncChanges();

            // The result starts at zero, so the += has the same effect as an assignment; every
            // other counter stays at zero.
            result.DeletedInstancesCount +=
                unmatchedInstances.Count(modelMethodsProvider.DeleteExternalInstance);
            
            return result;
        }
    }
}
