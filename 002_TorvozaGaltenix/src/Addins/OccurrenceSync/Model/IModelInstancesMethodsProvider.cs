/*
 * Splits model-side instance operations into two contracts: one deletes a single external
 * instance, and the other extends it by also adding instances for a room and article. The `in`
 * modifiers make the deletion parameter and the article and room types contravariant, so a
 * provider written for a more general item type can stand in where a more specific one is
 * expected.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IDeleteModelInstancesHelper<in TExternalInstance>
            where TExternalInstance : class, IExternalItem
    {
        bool DeleteExternalInstance(TExternalInstance instanceToBeDeleted);
    }

    public interface IModelInstancesMethodsProvider<TExternalInstance, in TExternalArticle, in TExternalRoom> : IDeleteModelInstancesHelper<TExternalInstance>
            where TExternalInstance : class, IExternalItem
            where TExternalArticle : class, IExternalItem
            where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// The bool reports success, while the added instances and any error description come back
        /// through the out parameters.
        /// </summary>
        bool AddExternalInstance(TExternalRoom room, TExternalArticle article, int count, out IEnumerable<TExternalInstance> addedInstances, out string errorDescription);
    }

}
