/*
 * Holds the result of matching model instances to galteNix article occurrences at three levels:
 * per article, per room and over all rooms. MatchedRoomsCache subclasses produce a
 * MatchedRoomContent for each linked room. Per-article results are carried in
 * MatchedInstancesByArticleContainer and copied into a MatchedInstancesInRoomContainer together
 * with the linked room. MatchedInstancesContainer collects the rooms and derives the preview
 * totals on each read. The constructors and the unmatched-list setters copy incoming sequences
 * with ToList, so a lazy query passed in is evaluated once and later changes to the caller's
 * collection are not seen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Model instances whose article (type) matched no galteNix article, with those model articles.
    /// </summary>
    public class InstancesGroupedByArticle<TExternalInstance, TExternalArticle> : IEnumerable<TExternalInstance>
    {
        /// <summary>
        /// Filled once by the constructor; nothing in this class adds or removes items afterwards.
        /// </summary>
        private readonly IList<TExternalInstance> instances;

        /// <summary>
        /// Both sequences are enumerated here, so a deferred query runs at construction and not on
        /// each later enumeration.
        /// </summary>
        public InstancesGroupedByArticle(IEnumerable<TExternalArticle> articlesInModel, IEnumerable<TExternalInstance> instances)
        {
            ArticlesInModel = articlesInModel.ToList();
            this.instances = instances.ToList();
        }

        public IEnumerable<TExternalArticle> ArticlesInModel { get; private set; }

        /// <summary>
        /// Enumerates the copied list, so every enumeration yields the same instances in the order
        /// they were passed.
        /// </summary>
        public IEnumerator<TExternalInstance> GetEnumerator()
        {
            return instances.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator delegates to the generic one, so both kinds of enumeration
        /// agree.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Occurrences of one galteNix article that matched no article in the model.
    /// </summary>
    public class OccurrencesGroupedByArticle : IEnumerable<IArticleOccurrence>
    {
        private readonly IList<IArticleOccurrence> occurrences;

        public OccurrencesGroupedByArticle(Article articleInGaltenix, IEnumerable<IArticleOccurrence> occurrences)
        {
            ArticleInGaltenix = articleInGaltenix;
            // Copied like the instances above, so the group's contents are fixed at construction.
            this.occurrences = occurrences.ToList();
        }

        public Article ArticleInGaltenix { get; private set; }

        public IEnumerator<IArticleOccurrence> GetEnumerator()
        {
            return occurrences.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The match result of one room, per article: matched articles with their matched instance
    /// groups, and instances/occurrences whose article has no counterpart.
    /// </summary>
    public class MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle>
        where TExternalInstance : class, IReadOnlyExternalItem
        where TExternalArticle : class, IReadOnlyExternalItem
    {
        /// <summary>
        /// Null means the list was never set or was set to null; the property getters turn that
        /// into an empty sequence.
        /// </summary>
        private IEnumerable<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>> instancesOfUnmatchedArticles;
        private IEnumerable<OccurrencesGroupedByArticle> occurrencesOfUnmatchedArticles;

        public MatchedInstancesByArticleContainer(IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> matchedArticlesContent)
        {
            MatchedArticlesContent = matchedArticlesContent.ToList();
        }

        public IEnumerable<MatchedArticleInstancesContainer<TExternalInstance, TExternalArticle>> MatchedArticlesContent { get; private set; }

        public IEnumerable<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>> InstancesOfUnmatchedArticles
        {
            // Callers can sum or enumerate this without a null check, even when no unmatched
            // articles were assigned.
            get { return instancesOfUnmatchedArticles ?? Enumerable.Empty<InstancesGroupedByArticle<TExternalInstance, TExternalArticle>>(); }
            // The null-conditional keeps null as null, and the getter reports it as empty; any
            // other value is copied into a new list.
            set { instancesOfUnmatchedArticles = value?.ToList(); }
        }

        public IEnumerable<OccurrencesGroupedByArticle> OccurrencesOfUnmatchedArticles
        {
            get { return occurrencesOfUnmatchedArticles ?? Enumerable.Empty<OccurrencesGroupedByArticle>(); }
            set { occurrencesOfUnmatchedArticles = value?.ToList(); }
        }
    }

    /// <summary>
    /// The match result of one linked room (galteNix room and model room).
    /// </summary>
    public class MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom> : MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle>
        where TExternalInstance : class, IReadOnlyExternalItem
        where TExternalArticle : class, IReadOnlyExternalItem
        where TExternalRoom : class, IReadOnlyExternalItem
    {
        /// <summary>
        /// The base constructor copies the matched content again, and the two setters copy the
        /// unmatched lists. The new container has its own lists but shares the group and occurrence
        /// objects with matchedByArticle.
        /// </summary>
        public MatchedInstancesInRoomContainer(LinkedItemBase<TExternalRoom, AbstractRoom> linkedRoom, MatchedInstancesByArticleContainer<TExternalInstance, TExternalArticle> matchedByArticle)
            : base(matchedByArticle.MatchedArticlesContent)
        {
            LinkedRoom = linkedRoom;
            InstancesOfUnmatchedArticles = matchedByArticle.InstancesOfUnmatchedArticles;
            OccurrencesOfUnmatchedArticles = matchedByArticle.OccurrencesOfUnmatchedArticles;
        }

        public LinkedItemBase<TExternalRoom, AbstractRoom> LinkedRoom { get; private set; }

        /// <summary>
        /// Read through LinkedRoom on every access, so it follows whatever GaltenixItem the link
        /// currently holds.
        /// </summary>
        public AbstractRoom RoomInGaltenix { get { return LinkedRoom.GaltenixItem; } }

        public TExternalRoom RoomInModel { get { return LinkedRoom.ExternalElement; } }
    }

    /// <summary>
    /// The match result over all rooms, with the totals the sync preview shows.
    /// </summary>
    public class MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> : IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
        where TExternalInstance : class, IReadOnlyExternalItem
        where TExternalArticle : class, IReadOnlyExternalItem
        where TExternalRoom : class, IReadOnlyExternalItem
    {
        public MatchedInstancesContainer(IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> matchedRooms)
        {
            // Copied so that enumeration and the totals below always walk the same set of rooms.
            MatchedRooms = matchedRooms.ToList();
        }

        public IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> MatchedRooms { get; private set; }

        public IEnumerator<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>> GetEnumerator()
        {
            return MatchedRooms.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Matched instance groups of all matched articles in all rooms.</summary>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> MatchedGroupsOfInstances
        {
            // Flattened lazily, first by room and then by matched article; nothing is cached, so
            // each read reflects the current contents of the groups.
            get { return MatchedRooms.SelectMany(room => room.MatchedArticlesContent).SelectMany(article => article.MatchedGroupsOfInstances); }
        }

        /// <summary>Matched instances not (yet) linked to their occurrence.</summary>
        public IEnumerable<TExternalInstance> NotLinkedInstances
        {
            // Only the matched groups are walked; instances in UnmatchedInstances or in
            // InstancesOfUnmatchedArticles never appear here.
            get { return MatchedGroupsOfInstances.SelectMany(match => match.GroupsOfExternalItems).SelectMany(group => group.NotLinkedInstances); }
        }

        /// <summary>Instances with no occurrence: unmatched ones of matched articles and all of unmatched articles.</summary>
        public int UnmatchedInstancesCount
        {
            get
            {
                // Per room, the unmatched instances of each matched article are added to every
                // instance in groups of unmatched articles. For example, two matched articles with
                // 1 and 2 unmatched instances, plus one unmatched-article group of 3 instances,
                // give 6 for that room, and the rooms are summed.
                return MatchedRooms.Sum(room =>
                    room.MatchedArticlesContent.Sum(article => article.UnmatchedInstances.Count())
                    + room.InstancesOfUnmatchedArticles.Sum(group => group.Count()));
            }
        }

        /// <summary>Instances beyond the quantity of their matched occurrence.</summary>
        public int ExcessiveInstancesCount
        {
            // Adds InstancesSurplus across every matched group in all rooms; surpluses of 2 and 0
            // give 2.
            get { return MatchedGroupsOfInstances.Sum(match => match.InstancesSurplus); }
        }

        /// <summary>Occurrences with no instance: unmatched ones of matched articles and all of unmatched articles.</summary>
        public IEnumerable<IArticleOccurrence> NotMatchedOccurrences
        {
            get
            {
                // Within each room, the unmatched occurrences of matched articles come first,
                // followed by the occurrences of unmatched articles; rooms keep their stored
                // order.
                return MatchedRooms.SelectMany(room =>
                    room.MatchedArticlesContent.SelectMany(article => article.UnmatchedOccurrences)
                        .Concat(room.OccurrencesOfUnmatchedArticles.SelectMany(group => group)));
            }
        }
    }

    /// <summary>A linked room with the model instances and galteNix occurrences in it.</summary>
    public class MatchedRoomContent<TExternalInstance, TExternalRoom>
        where TExternalInstance : class, IReadOnlyExternalItem
        where TExternalRoom : class, IReadOnlyExternalItem
    {
        /// <summary>
        /// Plain settable properties with no copying, so this holds whatever sequence LoadContent
        /// assigns, lazy or not.
        /// </summary>
        public LinkedItemBase<TExternalRoom, AbstractRoom> LinkedRoom { get; set; }

        public IEnumerable<TExternalInstance> InstancesInRoom { get; set; }

        public IEnumerable<IArticleOccurrence> OccurrencesInRoom { get; set; }
    }

    /// <summary>
    /// Rooms of the model and of galteNix, matched by the room configuration; LoadContent (per
    /// application) links them and reads what is in each room.
    /// </summary>
    public abstract class MatchedRoomsCache<TExternalInstance, TExternalRoom>
        where TExternalInstance : class, IReadOnlyExternalItem
        where TExternalRoom : class, IReadOnlyExternalItem
    {
        /// <summary>
        /// The room sequences are copied into lists; the configuration is stored as the same object
        /// that was passed in.
        /// </summary>
        protected MatchedRoomsCache(IEnumerable<TExternalRoom> roomsInModel, IEnumerable<Room> roomsInDb, AttributeConfiguration roomMatchConfig)
        {
            RoomsInModel = roomsInModel.ToList();
            RoomsInDatabase = roomsInDb.ToList();
            RoomsMatchingConfig = roomMatchConfig;
        }

        public IEnumerable<TExternalRoom> RoomsInModel { get; private set; }

        public IEnumerable<Room> RoomsInDatabase { get; private set; }

        public AttributeConfiguration RoomsMatchingConfig { get; private set; }

        /// <summary>
        /// The only abstract member. Each application implements it using the stored rooms and
        /// RoomsMatchingConfig, with instancesConfig and the two providers passed by the caller.
        /// </summary>
        public abstract IEnumerable<MatchedRoomContent<TExternalInstance, TExternalRoom>> LoadContent(AttributeConfiguration instancesConfig,
            OccurrencesInRoomProvider occurrencesInRoomProvider, IDependentModelItemsProvider<TExternalInstance, TExternalRoom> instancesInRoomProvider);
    }
}
