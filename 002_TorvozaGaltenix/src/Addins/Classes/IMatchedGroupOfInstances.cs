using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// A result of matching instances (from one or several galteNix item instances) and instances in 3D-context or in a list context of an external application.
    /// The set can contain groups of instances consisting of one or more external item instances matched towards a single galteNix item
    /// </summary>
    /// <typeparam name="TExternalInstance">Implementation type of the instance in the external item context ie. an DTO implementing IExternalItem</typeparam>
    public interface IMatchedGroupOfInstances<TExternalInstance, TDbItem> : IMatchedGroupOfInstancesCounts
        where TExternalInstance : class, IReadOnlyExternalItem where TDbItem : IArticleOccurrence
    {
        /// <summary>
        /// Each group holds external instances matched against the single GaltenixItem.
        /// </summary>
        IList<IGroupOfInstances<TExternalInstance, TDbItem>> GroupsOfExternalItems { get; }

        /// <summary>
        /// Contains a single instance of TDbItem
        /// </summary>
        TDbItem GaltenixItem { get; }

        /// <summary>
        /// the number of instances in the galteNix instance minus the number of instances in the GroupsOfExternalItems instances
        /// </summary>
        int InstancesSurplus { get; }

        /// <summary>
        /// the number of instances in the GroupsOfExternalItems instances minus the number of instances in the galteNix instance
        /// </summary>
        int InstancesShortage { get; }

        /// <summary>
        /// The sequence of all linked instances related to this item
        /// </summary>
        IEnumerable<TExternalInstance> LinkedInstances { get; }
        /// <summary>
        /// Turns the match into a link entry for the match result.
        /// </summary>
        LinkedItemBase<TExternalInstance, TDbItem> ToLinkedItem();
        IMatchedGroupOfInstances<TExternalInstance, TDbItem> SplitBySingleInstance();
    }

    public interface IMatchedGroupOfInstancesCounts
    {
        IArticleOccurrence GaltenixItem { get; }
        /// <summary>
        /// Non-generic view that exposes only one number per group.
        /// </summary>
        IEnumerable<int> GroupsOfExternalItems { get; }
        bool IsAmbiguous { get; }
    }
}
