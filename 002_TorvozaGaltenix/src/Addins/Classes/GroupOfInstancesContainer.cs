/*
 * Groups external instances that are equal on a chosen set of attributes and tracks which of them
 * are explicitly linked to internal items. ExtractGroups builds the top-level groups, and each
 * group receives only the explicit links whose keys fall inside it. A group can then be narrowed:
 * TakeOutInstances moves instances into a child group held in subGroups, AllInstances still
 * reports them, and Reset moves them back, so the split can be undone. The linkedExplicitly
 * dictionary is shared, not copied, with subgroups, single-instance splits and clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using System.Collections;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class GroupOfInstancesContainer<TExternalInstance, TDbItem> : IGroupOfInstances<TExternalInstance, TDbItem>
        where TExternalInstance : IExternalItem
    {
        private readonly IList<GroupOfInstancesContainer<TExternalInstance, TDbItem>> subGroups;
        private readonly IDictionary<TExternalInstance, TDbItem> linkedExplicitly; 

        public GroupOfInstancesContainer(IEnumerable<TExternalInstance> groupOfInstances,
            IDictionary<TExternalInstance, TDbItem> linkedExplicitly = null)
        {
            this.Instances = new List<TExternalInstance>(groupOfInstances);
            this.subGroups = new List<GroupOfInstancesContainer<TExternalInstance, TDbItem>>();
            // Without a supplied dictionary, every instance counts as not linked.
            this.linkedExplicitly = linkedExplicitly ?? new Dictionary<TExternalInstance, TDbItem>();
        }

        /// <summary>
        /// Extracts the groups.
        /// </summary>
        /// <remarks>The resulting groups have to contain at least one item in it.</remarks>
        /// <param name="externalItems">The items to group by.</param>
        /// <param name="attributeCells">The attribute cells to group by.</param>
        public static IEnumerable<GroupOfInstancesContainer<TExternalInstance, TDbItem>> ExtractGroups(
            IEnumerable<TExternalInstance> externalItems,
            IEnumerable<IExternalAttributeDefinition> attributeCells,
            IDictionary<TExternalInstance, TDbItem> linkedExplicitly,
            IItemWrapperFactory<TExternalInstance> wrapperFactory = null, bool takeLabelIntoAccount = false)
        {
            // The attribute sequence is materialized once, so the comparer does not enumerate it
            // again for each comparison.
            var attributesToGroupBy = attributeCells as IList<IExternalAttributeDefinition> ??
                                      attributeCells.ToList();

            if (wrapperFactory == null)
            {
                // Without a factory, items are compared directly. Each group keeps only the links
                // whose key it contains; for example, a group holding A and B, with a link only
                // for C, gets an empty dictionary.
                return externalItems.GroupBy(i => i, new ExternalItemEqualityComparer<TExternalInstance>(attributesToGroupBy, takeLabelIntoAccount)).Select(g =>
                    new GroupOfInstancesContainer<TExternalInstance, TDbItem>(g,
                        linkedExplicitly.Where(link => g.Contains(link.Key)).ToDictionary(link => link.Key, link => link.Value)));
            }

            // With a factory, each item is wrapped first, grouping compares the wrappers, and
            // Content unwraps them again; link keys are matched against Content with Equals
            // because the group holds wrappers.
            return externalItems
                .Select(item => wrapperFactory.WrapItem(item, attributesToGroupBy))
                .GroupBy(i => i, new ExternalItemEqualityComparer<IItemWrapper<TExternalInstance>>(attributesToGroupBy, takeLabelIntoAccount))
                .Select(g => new GroupOfInstancesContainer<TExternalInstance, TDbItem>(g.Select(cache => cache.Content),
                    linkedExplicitly.Where(link => g.Any(cache => cache.Content.Equals(link.Key))).ToDictionary(
                        link => link.Key,
                        link => link.Value)));
        }

        protected IList<TExternalInstance> Instances
        {
            get; private set;
        }

        public IEnumerable<TExternalInstance> AllInstances
        {
            // Union removes duplicates, so an instance present both here and in a subgroup is
            // reported once.
            get { return this.Instances.Union(this.subGroups.SelectMany(subGroup => subGroup.AllInstances)); }
        }

        /// <summary>
        /// Gets the quantity of items in the current group that are not linked explicitly.
        /// </summary>
        public int QuantityNotLinked
        {
            get
            {
                return this.Instances.Count(instance => !this.linkedExplicitly.ContainsKey(instance));
            }
        }

        public string Label
        {
            get
            {
                // Returns the first non-null label among the instances, or "(None)" when every
                // label is null or the group is empty.
                return 
                    this.Instances.Select(instance => instance.Label).IgnoreNulls().FirstOrDefault() 
                    ?? "(None)";
            }
        }

        public IEnumerable<TExternalInstance> NotLinkedInstances
        {
            get { return this.Instances.Where(instance => !this.linkedExplicitly.ContainsKey(instance)); }
        }

        public IGroupOfInstances<TExternalInstance, TDbItem> TakeOutInstances(IEnumerable<TExternalInstance> instancesToTakeOut)
        {
            // Only instances actually in this group are moved, and any others in the argument are
            // ignored. Example: with A, B and C here and an argument of B and D, the subgroup gets
            // B, this group keeps A and C, and AllInstances still yields all three.
            var intersect = this.Instances.Intersect(instancesToTakeOut).ToList();
            intersect.All(this.Instances.Remove);
            // The subgroup shares this group's link dictionary, so its unlinked counts use the
            // same links.
            var newSubGroup = new GroupOfInstancesContainer<TExternalInstance, TDbItem>(intersect,
                this.linkedExplicitly);
            this.subGroups.Add(newSubGroup);
            return newSubGroup;
        }

        public IEnumerable<TExternalInstance> GetLinkedTo(TDbItem itemInGaltenix)
        {
            return this.linkedExplicitly != null
                ? this.linkedExplicitly.Where(link => link.Value.Equals(itemInGaltenix)).Select(link => link.Key)
                : new List<TExternalInstance>();
        }

        public IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> SplitBySingleInstance()
        {
            // Each single-instance group shares the link dictionary but is not recorded in
            // subGroups, so this group keeps all its instances and Reset ignores these groups.
            return
                this.Instances.Select(
                    instance =>
                        new GroupOfInstancesContainer<TExternalInstance, TDbItem>(new[] { instance }, this.linkedExplicitly));
        }

        public void AddInstance(TExternalInstance newInstance)
        {
            this.Instances.Add(newInstance);
        }

        public void Reset()
        {
            // Walks the subgroups from the end so that RemoveAt does not shift entries not yet
            // visited. Each subgroup is reset first so that instances in nested subgroups are
            // gathered too, and its instances are then merged back through AddRangeUnique.
            for (var i = this.subGroups.Count - 1; i >= 0; i--)
            {
                this.subGroups[i].Reset();
                this.Instances.AddRangeUnique(this.subGroups[i].Instances);
                this.subGroups.RemoveAt(i);
            }
        }

        public IGroupOfInstances<TExternalInstance, TDbItem> Clone()
        {
            // The clone gets a new copy of the instance list through the constructor, but no
            // subgroups, and it shares the link dictionary.
            return new GroupOfInstancesContainer<TExternalInstance, TDbItem>(this.Instances, this.linkedExplicitly);
        }

        #region Methods and properties for Editor support
        public bool IsKeyParamDefined
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsEditable
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public List<IExternalAttributeDefinition> ReadOnlyAttributes
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool SetElementValue(Object value, IExternalAttributeDefinition toDefinition, bool skipMissingParam=true, bool skipReadOnlyParam=true)
        {
            throw new NotImplementedException();
        }

        public bool CommitChanges(bool skipMissingAttributes= true, bool skipReadOnlyAttributes = true)
        {
            throw new NotImplementedException();
        }
        #endregion

        /// <summary>
        /// Enumeration covers only this group's own instances, not those moved into subgroups;
        /// AllInstances covers both.
        /// </summary>
        public IEnumerator<TExternalInstance> GetEnumerator()
        {
            return Instances.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Instances.GetEnumerator();
        }


        public int Quantity
        {
            get { return this.Instances.Count; }
        }
    }
}
