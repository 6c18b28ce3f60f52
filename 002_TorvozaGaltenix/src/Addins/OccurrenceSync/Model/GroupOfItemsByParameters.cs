/*
 * Sorts external items into groups whose members are equal under a comparer built from a list of
 * attribute definitions, and optionally their label too. Each group reports its item count, a
 * label and attribute values taken from its first item. When a wrapper factory is given,
 * ExtractGroups wraps each item, groups the wrappers, then unwraps each wrapper's Content, so
 * every group still holds the original items. The returned groups come from a lazy LINQ query, so
 * grouping runs only when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model {
    public class GroupOfItemsByParameters<TExternalInstance> : IGroupOfInstancesByParameters where TExternalInstance : IReadOnlyExternalItem {
        private readonly IList<TExternalInstance> instances;

        public GroupOfItemsByParameters(IEnumerable<TExternalInstance> instancesInGroup) {
            // The items are copied into a private list, so later changes to the source sequence do
            // not change Quantity or First.
            instances = new List<TExternalInstance>(instancesInGroup);
        }

        /// <summary>
        /// Falls back to "(None)" when the label query yields nothing.
        /// </summary>
        public string Label => (from instance in instances select instance.Label).IgnoreNulls().FirstOrDefault() ?? "(None)";

        public int Quantity => instances.Count;


        public static IEnumerable<GroupOfItemsByParameters<TExternalInstance>> ExtractGroups(IEnumerable<TExternalInstance> externalItems, IEnumerable<IExternalAttributeDefinition> attributeCells, IItemWrapperFactory<TExternalInstance> wrapperFactory = null, bool takeLabelIntoAccount = false) {
            // The definitions are materialized once, so the comparer and the wrapper factory share
            // one fixed list and never enumerate a lazy sequence again.
            var attributesToGroupBy = attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();

            if (wrapperFactory == null) {
                return externalItems
                   .GroupBy(i => i, new ExternalItemEqualityComparer<TExternalInstance>(attributesToGroupBy, takeLabelIntoAccount))
                   .Select(g => new GroupOfItemsByParameters<TExternalInstance>(g));
            }

            return externalItems
               .Select(item => wrapperFactory.WrapItem(item, attributesToGroupBy))
               .GroupBy(i => i, new ExternalItemEqualityComparer<IItemWrapper<TExternalInstance>>(attributesToGroupBy, takeLabelIntoAccount))
               .Select(g => new GroupOfItemsByParameters<TExternalInstance>(g.Select(cache => cache.Content)));
        }

        public object GetElementValue(IExternalAttributeDefinition fromDefinition) {
            // Reads the value from the first item only; groups from ExtractGroups are never empty
            // because GroupBy yields no empty groups.
            return instances.First().GetElementValue(fromDefinition);
        }
    }
}
