using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Sync manager for instances in a model (family instances, objects) against the article
    /// occurrences of a room. The add-ins supply the application name, the key reading and the
    /// wrapper factory used to compare instances.
    /// </summary>
    /// <typeparam name="TOccurrence">The galteNix occurrence type.</typeparam>
    /// <typeparam name="TExternalInstance">The instance type of the external application.</typeparam>
    public abstract class InstanceSyncManager<TOccurrence, TExternalInstance> : SyncManagerBase<TExternalInstance, TOccurrence>
        where TOccurrence : class, IArticleOccurrence
        where TExternalInstance : class, IExternalItem
    {
        protected InstanceSyncManager(AttributeConfiguration config)
            : base(config)
        {
        }

        /// <summary>
        /// Wraps instances for grouping; null compares the instances themselves.
        /// </summary>
        public abstract IItemWrapperFactory<TExternalInstance> InstanceWrapperFactory { get; }

        /// <summary>
        /// Matches the instances with the occurrences. An instance whose key value is the key of
        /// one occurrence is linked to it. The instances are grouped by the values of the
        /// configured (non-key) attributes. Instances not linked are proposed to the occurrence
        /// when there is only one, or only one without linked instances; such a match is ambiguous
        /// when linked and proposed instances together differ from the occurrence's quantity.
        /// Otherwise they come back in unmatchedInstances; occurrences with neither linked nor
        /// proposed instances come back in unmatchedOccurrences.
        /// </summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, TOccurrence>> MatchGroupOfOccurrences(
            IEnumerable<TExternalInstance> instances, IEnumerable<TOccurrence> occurrences,
            out IEnumerable<TExternalInstance> unmatchedInstances, out IEnumerable<TOccurrence> unmatchedOccurrences)
        {
            var instanceList = instances.ToList();
            var occurrenceList = occurrences.ToList();
            var keyDefinition = this.Configuration.KeyAttributeDefinition;

            // Keys held by several occurrences link nothing.
            var occurrenceByKey = occurrenceList
                .Select(occurrence => new { occurrence, key = occurrence.GetAttribute(keyDefinition.GaltenixAttributeDefinition).StrValue })
                .Where(entry => !string.IsNullOrEmpty(entry.key))
                .GroupBy(entry => entry.key)
                .Where(group => group.Count() == 1)
                .ToDictionary(group => group.Key, group => group.First().occurrence);
            var links = new Dictionary<TExternalInstance, TOccurrence>();
            foreach (var instance in instanceList)
            {
                string key = this.GetElementKeyValueAsString(instance, keyDefinition.ExternalAttributeDefinition);
                TOccurrence occurrence;
                if (!string.IsNullOrEmpty(key) && occurrenceByKey.TryGetValue(key, out occurrence))
                    links[instance] = occurrence;
            }

            var groupAttributes = this.Configuration.Elements
                .Where(element => element.Direction != AttributeConfigurationElementDirection.Key)
                .Select(element => element.ExternalAttributeDefinition)
                .Where(definition => definition != null)
                .ToList();
            var groups = GroupOfInstancesContainer<TExternalInstance, TOccurrence>
                .ExtractGroups(instanceList, groupAttributes, links, this.InstanceWrapperFactory).ToList();

            // The linked instances of each occurrence, taken out of their groups.
            var groupsByOccurrence = new Dictionary<TOccurrence, List<IGroupOfInstances<TExternalInstance, TOccurrence>>>();
            foreach (var occurrence in occurrenceList.Where(links.ContainsValue))
            {
                groupsByOccurrence[occurrence] = groups
                    .Where(group => group.GetLinkedTo(occurrence).Any())
                    .Select(group => group.TakeOutInstances(group.GetLinkedTo(occurrence).ToList()))
                    .ToList();
            }

            var notLinked = groups.Where(group => group.Quantity > 0).ToList();
            var withoutLinks = occurrenceList.Where(occurrence => !groupsByOccurrence.ContainsKey(occurrence)).ToList();
            TOccurrence target = occurrenceList.Count == 1 ? occurrenceList[0] : withoutLinks.Count == 1 ? withoutLinks[0] : null;
            var ambiguous = new HashSet<TOccurrence>();
            if (target != null && notLinked.Any())
            {
                List<IGroupOfInstances<TExternalInstance, TOccurrence>> targetGroups;
                if (!groupsByOccurrence.TryGetValue(target, out targetGroups))
                    groupsByOccurrence[target] = targetGroups = new List<IGroupOfInstances<TExternalInstance, TOccurrence>>();
                // Copies without the link map, so the links of the instances taken out above are
                // not reported a second time through these groups.
                targetGroups.AddRange(notLinked.Select(group => new GroupOfInstancesContainer<TExternalInstance, TOccurrence>(group)));
                if (targetGroups.Sum(group => group.Quantity) != target.GrossQuantity)
                    ambiguous.Add(target);
                notLinked.Clear();
            }

            unmatchedInstances = notLinked.SelectMany(group => group).ToList();
            unmatchedOccurrences = occurrenceList.Where(occurrence => !groupsByOccurrence.ContainsKey(occurrence)).ToList();
            return occurrenceList.Where(groupsByOccurrence.ContainsKey)
                .Select(occurrence => (IMatchedGroupOfInstances<TExternalInstance, TOccurrence>)new MatchedGroupOfInstances<TExternalInstance, TOccurrence>(
                    occurrence, groupsByOccurrence[occurrence], ambiguous.Contains(occurrence)))
                .ToList();
        }
    }
}
