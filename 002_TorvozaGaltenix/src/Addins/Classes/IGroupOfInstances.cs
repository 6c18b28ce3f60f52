using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// A group instance of items in a populated 3D-model or room (list) containing a set of equal group instances (instances in galteNix terms) together with the instance definition and other item info
    /// </summary>
    /// <typeparam name="TExternalInstance">Implementation type of the instance in the external application ie. an DTO implementing IExternalItem</typeparam>
    public interface IGroupOfInstances<TExternalInstance, in TDbItem> : IEnumerable<TExternalInstance> where TExternalInstance : IReadOnlyExternalItem
    {
        /// <summary>
        /// Common label of the instances in the group
        /// </summary>
        string Label { get; }

        /// <summary>
        /// Number of instances in the group
        /// </summary>
        int Quantity { get; }

        /// <summary>
        /// List of the instances that have not yet been linked to galteNix items. Setting this property causes a ReportInstances() event to be fired.
        /// </summary>
        IEnumerable<TExternalInstance> NotLinkedInstances { get; }
        /// <summary>
        /// Removes instances from the group, and returns a new group containing the removed instances.
        /// </summary>
        /// <param name="matchedInstances">The instances to be taken out</param>
        /// <returns></returns>
        IGroupOfInstances<TExternalInstance, TDbItem> TakeOutInstances(IEnumerable<TExternalInstance> matchedInstances);
        /// <summary>
        /// Returns a copy of the matched instances group
        /// </summary>
        /// <returns></returns>
        IGroupOfInstances<TExternalInstance, TDbItem> Clone();

        /// <summary>
        /// Gets the instances that are linked to the given galteNix item
        /// </summary>
        /// <param name="itemInGaltenix">galteNix item to get linked instances for</param>
        /// <returns></returns>
        IEnumerable<TExternalInstance> GetLinkedTo(TDbItem itemInGaltenix);

        /// <summary>
        /// An IEnumerble of MatchInstancesContainer of instances consisting of a single instances of the this matched instances result
        /// </summary>
        /// <returns></returns>
        IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> SplitBySingleInstance();
        /// <summary>
        /// Adds a single instance to the matched instances group (in order to make sure the quantity increases correctly. 
        ///
        /// </summary>
        void AddInstance(TExternalInstance newInstance);

        /// <summary>
        /// Resets the Group of instances to its orginal state by undoing all modifications to the group.
        /// </summary>
        void Reset();
    }
}
