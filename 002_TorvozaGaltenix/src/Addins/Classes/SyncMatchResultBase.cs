/*
 * Collects the outcome of matching database items with external items: the linked pairs, plus one
 * list for each kind of leftover, such as items found on one side only, items with duplicate keys,
 * and items with an empty or missing key parameter. The constructor creates every list empty and
 * the setters are private, so the lists are filled in place and never replaced. Aggregate
 * properties build new lists on each read, and the duplicate lists back IDuplicateItemsContainer
 * for WriteKeyData's uniqueness checks.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class SyncMatchResultBase<TExternalElement, TDbItem> : IDuplicateItemsContainer
        where TExternalElement : class, IExternalItem
        where TDbItem : Torvoza.Galtenix.Classes.Item.IDbItem
    {
        public SyncMatchResultBase()
        {
            Linked = new List<LinkedItemBase<TExternalElement, TDbItem>>();
            OnlyGaltenix = new List<TDbItem>();
            DuplicateGaltenix = new List<TDbItem>();
            OnlyExternalApplication = new List<TExternalElement>();
            DuplicateExternalApplication = new List<TExternalElement>();
            EmptyKeyParameterItemsGaltenix = new List<TDbItem>();
            EmptyKeyParameterItemsExternalApplication = new List<TExternalElement>();
            MissingKeyParameterItemsExternalApplication = new List<TExternalElement>();
        }

        public List<LinkedItemBase<TExternalElement, TDbItem>> Linked { get; private set; }
        /// <summary>
        /// A one-to-many link counts each of its external elements, and a one-to-one link counts as
        /// 1; for example, a link to three elements plus one one-to-one link gives 4.
        /// </summary>
        public int LinkedCount => Linked.Sum(o => o.ExternalElements != null ? o.ExternalElements.Count : 1);

        public List<TDbItem> OnlyGaltenix { get; private set; }
        public List<TDbItem> DuplicateGaltenix { get; private set; }
        public List<TDbItem> EmptyKeyParameterItemsGaltenix { get; private set; }

        public List<TExternalElement> OnlyExternalApplication { get; private set; }
        public List<TExternalElement> DuplicateExternalApplication { get; private set; }
        public List<TExternalElement> EmptyKeyParameterItemsExternalApplication { get; private set; }
        public List<TExternalElement> MissingKeyParameterItemsExternalApplication { get; private set; }

        /// <summary>
        /// Builds a new list on each read, so adding to it does not change the underlying lists;
        /// MissingKeyParameterItemsExternalApplication is not included.
        /// </summary>
        public List<TExternalElement> AllOnlyExternalApplication
        {
            get
            {
                List<TExternalElement> results = new List<TExternalElement>();
                results.AddRange(OnlyExternalApplication);
                results.AddRange(DuplicateExternalApplication);
                results.AddRange(EmptyKeyParameterItemsExternalApplication);
                return results;
            }
        }
        /// <summary>
        /// Builds a new list on each read, combining only-database, duplicate and empty-key items,
        /// so changing it leaves the underlying lists unchanged.
        /// </summary>
        public List<TDbItem> AllOnlyGaltenix
        {
            get
            {
                List<TDbItem> results = new List<TDbItem>();
                results.AddRange(OnlyGaltenix);
                results.AddRange(DuplicateGaltenix);
                results.AddRange(EmptyKeyParameterItemsGaltenix);
                return results;
            }
        }

        /// <summary>
        /// Unlike AllOnlyGaltenix, this leaves out items whose key is empty.
        /// </summary>
        public List<TDbItem> UnmatchedGaltenix
        {
            get
            {
                List<TDbItem> results = new List<TDbItem>();
                results.AddRange(OnlyGaltenix);
                results.AddRange(DuplicateGaltenix);
                return results;
            }
        }

        /// <summary>
        /// TDbItem already implements IDbItem, so OfType only drops null entries.
        /// </summary>
        public IEnumerable<Torvoza.Galtenix.Classes.Item.IDbItem> DuplicateGaltenixItems
        {
            get
            {
                return DuplicateGaltenix.OfType<Torvoza.Galtenix.Classes.Item.IDbItem>();
            }
        }

        /// <summary>
        /// Returns the live list, so later additions show up through this sequence.
        /// </summary>
        public IEnumerable<IExternalItem> DuplicateExternalApplicationItems
        {
            get
            {
                return DuplicateExternalApplication;
            }
        }

    }
}
