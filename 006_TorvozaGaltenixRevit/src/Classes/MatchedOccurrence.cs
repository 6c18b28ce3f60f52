/*
 * Pairs one room article occurrence from the database with the Revit instances counted against it,
 * kept in two lists: linked and matched. It totals both lists and compares the total with the
 * occurrence's gross quantity. AdjustDbQuantity writes that total back and saves when the two
 * differ.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedOccurrence
    {
        /// <summary>
        /// Both lists are created on first read through their properties, so callers never see null
        /// even if a setter assigned null earlier.
        /// </summary>
        private IList<RevitExternalInstanceWrapper> linkedInstances;
        private IList<RevitExternalInstanceWrapper> matchedInstances;

        public MatchedOccurrence(RoomArticleOccurrence dbItem, Article dbArticle)
        {
            DbItem = dbItem;
            DbArticle = dbArticle;
        }

        public Article DbArticle { get; private set; }

        public RoomArticleOccurrence DbItem { get; private set; }

        public ExternalItemWrapper ExternalArticle { get; set; }

        public IList<RevitExternalInstanceWrapper> LinkedInstances
        {
            get { return this.linkedInstances ?? (this.linkedInstances = new List<RevitExternalInstanceWrapper>()); }
            set { this.linkedInstances = value; }
        }

        public IList<RevitExternalInstanceWrapper> MatchedInstances
        {
            get { return this.matchedInstances ?? (this.matchedInstances = new List<RevitExternalInstanceWrapper>()); }
            set { this.matchedInstances = value; }
        }

        public IEnumerable<RevitExternalInstanceWrapper> AllInstances
        {
            // Linked instances come first, then matched ones.
            get { return this.LinkedInstances.Concat(this.MatchedInstances); }
        }

        public int LinkedInstancesCount
        {
            get { return LinkedInstances.Count; }
        }

        public int MatchedInstancesCount
        {
            get { return MatchedInstances.Count; }
        }

        public int TotalInstancesCount
        {
            get { return this.LinkedInstancesCount + this.MatchedInstancesCount; }
        }

        public int DbQuantityMargin
        {
            // Positive when the database expects more than exists, negative when the model has
            // more. Example: GrossQuantity 5 with 3 linked and 1 matched gives 1.
            get { return DbItem.GrossQuantity - TotalInstancesCount; }
        }

        /// <summary>
        /// With a margin of 1 in that example, GrossQuantity becomes 4 and the result of Save is
        /// returned. A zero margin skips saving and reports true.
        /// </summary>
        public bool AdjustDbQuantity()
        {
            if (DbQuantityMargin != 0)
            {
                DbItem.GrossQuantity = TotalInstancesCount;
                return DbItem.Save();
            }

            return true;
        }
    }
}
