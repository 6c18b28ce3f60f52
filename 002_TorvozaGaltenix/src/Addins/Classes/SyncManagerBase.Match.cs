/*
 * Sorts items and model elements into the lists of the result by the key attribute of the
 * configuration. Both sides are first grouped by key string. Each item key is then decided against
 * the elements that share it, and finally the element keys that no item holds are sorted out.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract partial class SyncManagerBase<TExternalElement, TDbItem>
    {
        /// <summary>
        /// Matches galteNix items and model elements on the key attribute of the configuration.
        /// Items with an empty key, and keys held by several galteNix items, are not matched. Several
        /// model elements with one key are linked to the one galteNix item when one-to-many links
        /// are allowed, otherwise they are duplicates. A model element without the key parameter
        /// is reported as missing it.
        /// </summary>
        public SyncMatchResultBase<TExternalElement, TDbItem> SyncMatch(IEnumerable<TDbItem> dbItems, IEnumerable<TExternalElement> externalElements, bool isOneToManyAllowed)
        {
            var result = new SyncMatchResultBase<TExternalElement, TDbItem>();
            var keyDefinition = this.Configuration.KeyAttributeDefinition;

            // Keys use the dictionary's default string comparer, which is ordinal and
            // case-sensitive, so "A1" and "a1" do not match.
            var galtenixByKey = new Dictionary<string, List<TDbItem>>();
            foreach (TDbItem item in dbItems)
            {
                // Null and empty keys both go to the empty-key list and are never matched.
                string key = item.GetAttribute(keyDefinition.GaltenixAttributeDefinition).StrValue;
                if (string.IsNullOrEmpty(key))
                {
                    result.EmptyKeyParameterItemsGaltenix.Add(item);
                    continue;
                }
                List<TDbItem> items;
                if (!galtenixByKey.TryGetValue(key, out items))
                {
                    galtenixByKey.Add(key, items = new List<TDbItem>());
                }
                items.Add(item);
            }

            var externalByKey = new Dictionary<string, List<TExternalElement>>();
            foreach (TExternalElement element in externalElements)
            {
                string key = this.GetElementKeyValueAsString(element, keyDefinition.ExternalAttributeDefinition);
                // Null means the element lacks the key parameter, while empty means it has the
                // parameter with no value; each goes to its own list.
                if (key == null)
                {
                    result.MissingKeyParameterItemsExternalApplication.Add(element);
                    continue;
                }
                if (key.Length == 0)
                {
                    result.EmptyKeyParameterItemsExternalApplication.Add(element);
                    continue;
                }
                List<TExternalElement> elements;
                if (!externalByKey.TryGetValue(key, out elements))
                {
                    externalByKey.Add(key, elements = new List<TExternalElement>());
                }
                elements.Add(element);
            }

            foreach (var galtenix in galtenixByKey)
            {
                List<TExternalElement> elements;
                externalByKey.TryGetValue(galtenix.Key, out elements);
                // A key held by two items is ambiguous: both items become duplicates and any
                // elements with that key become model-only. Two items and one element with key
                // "K7" give two duplicates and one model-only element.
                if (galtenix.Value.Count > 1)
                {
                    result.DuplicateGaltenix.AddRange(galtenix.Value);
                    if (elements != null)
                    {
                        result.OnlyExternalApplication.AddRange(elements);
                    }
                }
                else if (elements == null)
                {
                    result.OnlyGaltenix.Add(galtenix.Value[0]);
                }
                else if (elements.Count == 1)
                {
                    // One item and one element: a plain link.
                    result.Linked.Add(new LinkedItemBase<TExternalElement, TDbItem> { GaltenixItem = galtenix.Value[0], ExternalElement = elements[0], State = LinkedItemStates.Linked });
                }
                else if (isOneToManyAllowed)
                {
                    // The first element is kept as ExternalElement and the whole list as
                    // ExternalElements.
                    result.Linked.Add(new LinkedItemBase<TExternalElement, TDbItem> { GaltenixItem = galtenix.Value[0], ExternalElement = elements[0], ExternalElements = elements, State = LinkedItemStates.LinkedOneToMany });
                }
                else
                {
                    // Without one-to-many links, three elements on one key are all duplicates and
                    // the item counts as existing only on the item side.
                    result.DuplicateExternalApplication.AddRange(elements);
                    result.OnlyGaltenix.Add(galtenix.Value[0]);
                }
            }

            // For element keys that no item holds, several elements on one key are duplicates
            // unless one-to-many is allowed, in which case they are all model-only.
            foreach (var external in externalByKey.Where(pair => !galtenixByKey.ContainsKey(pair.Key)))
            {
                if (external.Value.Count > 1 && !isOneToManyAllowed)
                {
                    result.DuplicateExternalApplication.AddRange(external.Value);
                }
                else
                {
                    result.OnlyExternalApplication.AddRange(external.Value);
                }
            }

            return result;
        }
    }
}
