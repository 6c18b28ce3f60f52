using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Internal usage only
    /// Presents many external items (the GroupsOfExternalItems) linked to one Galtenix occurrence (GaltenixItem).
    /// </summary>
    /// <typeparam name="TExternalInstance">The typed of the external item.</typeparam>
    /// <typeparam name="TDbItem">The Galtenix occurrence type.</typeparam>
    public class MatchedGroupOfInstances<TExternalInstance, TDbItem> : IMatchedGroupOfInstances<TExternalInstance, TDbItem>, IMatchedGroupOfInstancesCounts
        where TExternalInstance : class, IReadOnlyExternalItem
        where TDbItem : Torvoza.Galtenix.Classes.Item.IArticleOccurrence
    {
        private readonly IList<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances = null;
        private readonly TDbItem galtenixItem;

        /// <summary>
        /// The constructor of the class.
        /// </summary>
        /// <param name="groupsOfInstances">The groups of inter-linked external items.</param>
        /// <param name="withAmbiguity">External items are linked in a way that is not really what was expected (number of items in each group don't match to the Galtenix occurrence quantity).</param>
        public MatchedGroupOfInstances(IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances, Boolean withAmbiguity = false)
        {
            // A List argument is kept by reference, so later changes to it show in this object;
            // any other sequence is copied once here. A null argument throws.
            this.groupsOfInstances = groupsOfInstances as List<IGroupOfInstances<TExternalInstance, TDbItem>> ?? groupsOfInstances.ToList();
            this.IsAmbiguous = withAmbiguity;
        }

        /// <summary>
        /// The constructor of the class.
        /// </summary>
        /// <param name="occurrence">The Galtenix occurrence.</param>
        /// <param name="groupsOfInstances">The groups of inter-linked external items.</param>
        /// <param name="withAmbiguity">External items are linked in a way that is not really what was expected (number of items in each group don't match to the Galtenix occurrence quantity).</param>
        public MatchedGroupOfInstances(TDbItem occurrence, IEnumerable<IGroupOfInstances<TExternalInstance, TDbItem>> groupsOfInstances, Boolean withAmbiguity = false)
            : this(groupsOfInstances, withAmbiguity)
        {
            // Set after the chained constructor runs. The other constructor leaves this at
            // default, which the quantity members then count as zero.
            this.galtenixItem = occurrence;
        }

        /// <summary>
        /// The Galtenix occurrence.
        /// </summary>
        public TDbItem GaltenixItem
        {
            get { return this.galtenixItem; }
        }

        /// <summary>
        /// The groups of inter-linked external items.
        /// </summary>
        public IList<IGroupOfInstances<TExternalInstance, TDbItem>> GroupsOfExternalItems
        {
            get { return this.groupsOfInstances; }
        }

        /// <summary>
        /// The property is set to "true" when external items are linked in a way that is not really what was expected
        /// (number of items in each group don't match to the Galtenix occurrence quantity)
        /// </summary>
        public Boolean IsAmbiguous { get; private set; }

        /// <summary>
        /// This is the number of external items missing to reach the Galtenix occurrence quantity.
        /// </summary>
        public Int32 InstancesShortage
        {
            get
            {
                // Can be negative; it is always the exact negation of InstancesSurplus. Example:
                // GrossQuantity 5 and groups of 2 and 1 give 2.
                return (this.galtenixItem?.GrossQuantity ?? 0) - this.groupsOfInstances.Sum(g => g.Quantity);
            }
        }

        /// <summary>
        /// This is the number of external items exceeding the Galtenix occurrence quantity.
        /// </summary>
        public Int32 InstancesSurplus
        {
            get
            {
                // With no occurrence the surplus is the whole found quantity. Example: no
                // occurrence and groups of 2 and 3 give 5.
                return this.groupsOfInstances.Sum(g => g.Quantity) - (this.galtenixItem?.GrossQuantity ?? 0);
            }
        }

        /// <summary>
        /// The filtered list of external items that are inter-linked (in some kind of way) with the Galtenix occurrence ("GaltenixItem"), which are "declared" to be linked to each other.
        /// (take their "link(s)" value).
        /// </summary>
        public IEnumerable<TExternalInstance> LinkedInstances
        {
            get
            {
                // Without an occurrence there is nothing to be linked to, so this returns an empty
                // sequence instead of calling GetLinkedTo with a null.
                if (this.galtenixItem == null)
                    return Enumerable.Empty<TExternalInstance>();

                return this.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances.GetLinkedTo(this.galtenixItem));
            }
        }

        /// <summary>
        /// Explicit implementation so callers of the non-generic counts interface can read the
        /// occurrence without knowing the type parameters.
        /// </summary>
        Torvoza.Galtenix.Classes.Item.IArticleOccurrence IMatchedGroupOfInstancesCounts.GaltenixItem
        {
            get { return this.galtenixItem; }
        }

        IEnumerable<Int32> IMatchedGroupOfInstancesCounts.GroupsOfExternalItems
        {
            // Only the per-group quantities are exposed through this interface, in the same order
            // as the groups.
            get { return this.groupsOfInstances.Select(group => group.Quantity); }
        }

        /// <summary>
        /// Convert to external instance (instance list) <--> galtenix instance ("one to many" relationship). 
        /// </summary>
        /// <returns>Returns the set of grouped external instances.</returns>
        public LinkedItemBase<TExternalInstance, TDbItem> ToLinkedItem()
        {
            return new LinkedItemBase<TExternalInstance, TDbItem>()
            {
                State = LinkedItemStates.MatchedOneToMany,
                GaltenixItem = this.galtenixItem,
                ExternalElements = this.GroupsOfExternalItems.SelectMany(group => group).ToList()
            };
        }

        /// <summary>
        /// Convert to instance list <-> instance list
        /// </summary>
        public IMatchedGroupOfInstances<TExternalInstance, TDbItem> SplitBySingleInstance()
        {
            // The new object is never marked ambiguous, whatever this one is.
            return new MatchedGroupOfInstances<TExternalInstance, TDbItem>(
               this.galtenixItem,
               this.groupsOfInstances.SelectMany(groupOfInstances => groupOfInstances.SplitBySingleInstance()),
               false
            );
        }

        /// <summary>
        /// [DebugOnly] Returns a description of the grouped instances.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Int32 remainingQuantity = this.galtenixItem?.GrossQuantity ?? 0;
            // Empty groups are dropped here, so the Aggregate below never runs on an empty group,
            // which would throw.
            var instances = this.groupsOfInstances
                .Where(g => g.Any())
                .OrderBy(g => g.Quantity)
                .ToList();
            // Walks from the largest group down, handing out the remaining occurrence quantity to
            // the biggest groups first.
            for (Int32 index = instances.Count - 1; index >= 0; index--)
            {
                IGroupOfInstances<TExternalInstance, TDbItem> groupOfURenoms = instances[index];
                // Example: remaining 3 and a group of 5 gives "3(+2)". The shortage "(-n)" form is
                // written only on the last, smallest group, when quantity is still left after it.
                String Qte = groupOfURenoms.Quantity > remainingQuantity
                    ? String.Format("{0}(+{1})", remainingQuantity, groupOfURenoms.Quantity - remainingQuantity)
                    : (index == 0 && remainingQuantity > groupOfURenoms.Quantity
                        ? String.Format("{0}(-{1})", groupOfURenoms.Quantity, remainingQuantity - groupOfURenoms.Quantity)
                        : String.Format("{0}", groupOfURenoms.Quantity));
                sb.Append(groupOfURenoms.Select(item => item.Label).Aggregate((x, y) => x + y) + "-"
                    + ((galtenixItem != null && remainingQuantity > 0) ? String.Format("{0}x{1}", galtenixItem, Qte) : String.Format("(Nx{0})", groupOfURenoms.Quantity))
                );
                if (index != 0) sb.Append(' ');
                // Clamped at zero so that a group larger than the remainder does not make it
                // negative.
                remainingQuantity = remainingQuantity > groupOfURenoms.Quantity ? remainingQuantity - groupOfURenoms.Quantity : 0;
            }
            return sb.ToString();
        }
    }
}
