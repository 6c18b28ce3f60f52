/*
 * Holds the result of matching database occurrences against model instances for one article: the
 * groups that matched, plus the instances and occurrences that matched nothing.
 * MatchedAggregatedOccurrence keeps the full objects and also exposes them through
 * IMatchedAggregatedOccurrenceCounts, which reduces unmatched instances to a count; the preview
 * classes read that counts view. MatchedArticleInstancesContainer adds a validated link between a
 * database article and its model articles. SimpleMatchedAggregatedOccurrence holds only counts
 * data that the caller sets directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Classes = Torvoza.Galtenix.Classes;

    public class MatchedAggregatedOccurrence<TExternalInstance>: IMatchedAggregatedOccurrence<TExternalInstance>, IMatchedAggregatedOccurrenceCounts
        where TExternalInstance:class, IReadOnlyExternalItem
    {
        /// <summary>
        /// Never null: the constructor substitutes an empty list.
        /// </summary>
        private readonly IList<IMatchedGroupOfInstances<TExternalInstance, Classes.Item.IArticleOccurrence>> matchedGroupsOfInstances;
        private IList<TExternalInstance> unmatchedInstances;
        private IList<Classes.Item.IArticleOccurrence> unmatchedOccurrences;

        /// <summary>
        /// A passed IList is kept as the same instance, so later edits the caller makes to it
        /// remain visible; other sequences are copied once with ToList.
        /// </summary>
        public MatchedAggregatedOccurrence(IEnumerable<IMatchedGroupOfInstances<TExternalInstance, Classes.Item.IArticleOccurrence>> matchedGroupsOfInstances = null)
        {
            //we use list here, because during the actual synchronization (adding/removing/updating) we will likely need the indexer
            this.matchedGroupsOfInstances = matchedGroupsOfInstances != null ? matchedGroupsOfInstances as IList<IMatchedGroupOfInstances<TExternalInstance, Classes.Item.IArticleOccurrence>> ?? matchedGroupsOfInstances.ToList() : new List<IMatchedGroupOfInstances<TExternalInstance, Classes.Item.IArticleOccurrence>>();
        }

        public virtual IEnumerable<IMatchedGroupOfInstances<TExternalInstance, Classes.Item.IArticleOccurrence>> MatchedGroupsOfInstances
        {
            get
            {
                return matchedGroupsOfInstances;
            }
        }

        public IEnumerable<TExternalInstance> MatchedInstances
        {
            get
            {
                // Flattens twice: each matched group holds several groups of instances, and each
                // of those is itself a sequence of instances.
                return MatchedGroupsOfInstances
                    .SelectMany(matchedOccurrence => matchedOccurrence.GroupsOfExternalItems.SelectMany(groupOfInstances => groupOfInstances));
            }
        }

        public IEnumerable<Classes.Item.IArticleOccurrence> UnmatchedOccurrences
        {
            get
            {
                // Creates an empty list on first read, so the getter never returns null even if
                // the setter was never called.
                return unmatchedOccurrences ?? (unmatchedOccurrences = new List<Classes.Item.IArticleOccurrence>());
            }
            set
            {
                // A list is stored as given and anything else is copied; a null value makes ToList
                // throw ArgumentNullException.
                unmatchedOccurrences = value as IList<Classes.Item.IArticleOccurrence> ?? value.ToList();
            }
        }

        public IEnumerable<TExternalInstance> UnmatchedInstances
        {
            get
            {
                return unmatchedInstances ?? (unmatchedInstances = new List<TExternalInstance>());
            }
            set
            {
                unmatchedInstances = value as IList<TExternalInstance> ?? value.ToList();
            }
        }

        /// <summary>
        /// Explicit members serve the counts view; this one relies on IEnumerable covariance, since
        /// each matched group is also an IMatchedGroupOfInstancesCounts.
        /// </summary>
        IEnumerable<IMatchedGroupOfInstancesCounts> IMatchedAggregatedOccurrenceCounts.MatchedGroupsOfInstances
        {
            get
            {
                return MatchedGroupsOfInstances;
            }
        }

        IEnumerable<Classes.Item.IArticleOccurrence> IMatchedAggregatedOccurrenceCounts.UnmatchedOccurrences
        {
            get
            {
                return UnmatchedOccurrences;
            }
        }

        int IMatchedAggregatedOccurrenceCounts.UnmatchedInstances
        {
            get
            {
                // The counts view keeps only the number of unmatched instances, which
                // SingleArticleMatchPreview counts for deletion.
                return UnmatchedInstances.Count();
            }
        }
    }

    public class MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>: MatchedAggregatedOccurrence<TExternalInstance>
        where TExternalInstance:class, IReadOnlyExternalItem
        where TExternalArticle:class, IReadOnlyExternalItem
    {
        readonly LinkedItemBase<TExternalArticle, Classes.Item.Article> matchedArticle;

        /// <summary>
        /// Chains to the validating constructor first, then copies the unmatched sets from match
        /// through the setters, which keep list instances as given.
        /// </summary>
        public MatchedArticleInstancesContainer(LinkedItemBase<TExternalArticle, Classes.Item.Article> matchedArticle, IMatchedAggregatedOccurrence<TExternalInstance> match)
            :this(matchedArticle, match.MatchedGroupsOfInstances)
        {
            UnmatchedInstances = match.UnmatchedInstances;
            UnmatchedOccurrences = match.UnmatchedOccurrences;
        }

        public MatchedArticleInstancesContainer(LinkedItemBase<TExternalArticle, Classes.Item.Article> matchedArticle, IEnumerable<IMatchedGroupOfInstances<TExternalInstance, Classes.Item.IArticleOccurrence>> matchedGroupsOfInstances)
            :base(matchedGroupsOfInstances)
        {
            if (matchedArticle == null)
            {
                throw new ArgumentNullException("matchedArticle");
            }
            // At least one model-side reference is required; ArticlesInModel relies on this.
            if (matchedArticle.ExternalElement == null && matchedArticle.ExternalElements == null)
            {
                throw new ArgumentException("Matched article does not contain a reference to articles stored in model.", "matchedArticle");
            }
            if (matchedArticle.GaltenixItem == null)
            {
                throw new ArgumentException("Matched article does not contain a reference to an article stored in the database.", "matchedArticle");
            }

            this.matchedArticle = matchedArticle;
        }

        public LinkedItemBase<TExternalArticle, Classes.Item.Article> MatchedArticle
        {
            get
            {
                return this.matchedArticle;
            }
        }
        public Classes.Item.Article ArticleInGaltenix
        {
            get
            {
                return this.matchedArticle.GaltenixItem;
            }
        }

        public IEnumerable<TExternalArticle> ArticlesInModel
        {
            get
            {
                // Prefers the list; otherwise it wraps the single element, which the constructor
                // guarantees is non-null in that case.
                return this.matchedArticle.ExternalElements ?? new[] { this.matchedArticle.ExternalElement };
            }
        }
    }

    /// <summary>
    /// Counts-only holder: unlike MatchedAggregatedOccurrence, its setters always copy and turn
    /// null into an empty list, and UnmatchedInstances is a plain number the caller sets.
    /// </summary>
    public class SimpleMatchedAggregatedOccurrence: IMatchedAggregatedOccurrenceCounts
    {
        private IList<IMatchedGroupOfInstancesCounts> matchedGroupsOfInstances;
        private IList<Classes.Item.IArticleOccurrence> unmatchedOccurrences;

        public IEnumerable<IMatchedGroupOfInstancesCounts> MatchedGroupsOfInstances
        {
            get
            {
                return matchedGroupsOfInstances ?? (matchedGroupsOfInstances = new List<IMatchedGroupOfInstancesCounts>());
            }
            set
            {
                matchedGroupsOfInstances = value != null ? value.ToList() : new List<IMatchedGroupOfInstancesCounts>();
            }
        }

        public IEnumerable<Classes.Item.IArticleOccurrence> UnmatchedOccurrences
        {
            get
            {
                return unmatchedOccurrences ?? (unmatchedOccurrences = new List<Classes.Item.IArticleOccurrence>());
            }
            set
            {
                unmatchedOccurrences = value != null ? value.ToList() : new List<Classes.Item.IArticleOccurrence>();
            }
        }

        public int UnmatchedInstances
        {
            get;
            set;
        }
    }
}
