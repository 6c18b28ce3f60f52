using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Results of synchronization are created per external instance -> per internal Article -> per internal RoomArticle.
    /// This class accumulates the results and allows viewing them through the different prisms:
    /// 1) per external instance;
    /// 2) per internal Article;
    /// 3) per internal RoomArticle;
    /// 4) per internal Room.
    /// </summary>
    public class ResultContainerTotal : IResultContainerTotal
    {
        /// <summary>
        /// Starts with no nested room results, so every aggregate below is empty, zero or false
        /// until rooms are added to NestedRoomResults.
        /// </summary>
        public ResultContainerTotal() : this(Enumerable.Empty<ResultContainerRoomContent>()) { }

        private ResultContainerTotal(IEnumerable<ResultContainerRoomContent> nestedResults)
        {
            // Copies the sequence into a new list, so a filtered container built by WithFilter is
            // materialized once and later edits to it do not reach the source.
            NestedRoomResults = new List<ResultContainerRoomContent>(nestedResults);
        }

        public IEnumerable<IReadOnlyExternalItem> FailedExternalInstances
        {
            get
            {
                // An external instance counts as failed when it belongs to any partially synced
                // occurrence of any article in any room.
                return NestedRoomResults.SelectMany(r => r.NestedArticleResults.SelectMany(a => a.SyncedPartially.SelectMany(o => o.ModelItems)));
            }
        }

        public IEnumerable<IReadOnlyExternalItem> FailedExternalArticles
        {
            get
            {
                // The same article can fail in several rooms; duplicates are removed by Label, so
                // two different articles sharing a label show up only once.
                return NestedRoomResults.SelectMany(nested => nested.FailedExternalArticles)
                    .Distinct(a => a.Label);
            }
        }

        public IEnumerable<IReadOnlyExternalItem> FailedExternalRooms
        {
            get
            {
                // A room is reported as failed only when its own SyncedPartially list is not
                // empty.
                return NestedRoomResults.Where(nested => nested.SyncedPartially.Any())
                    .Select(nested => nested.RoomInModel);
            }
        }

        /// <summary>
        /// Returns the notes of all nested room results, one per line.
        /// </summary>
        public virtual string CompleteNote
        {
            get
            {
                var noteBuilder = new StringBuilder(string.Empty);
                // AppendLine adds a line break after every room note, including empty ones, so the
                // text ends with a newline whenever there is at least one room.
                foreach (var roomResult in NestedRoomResults)
                {
                    noteBuilder.AppendLine(roomResult.CompleteNote);
                }
                return noteBuilder.ToString();
            }
        }

        public bool ContainsExceptions
        {
            get { return NestedRoomResults.Any(nested => nested.ContainsExceptions); }
        }

        public IList<ResultContainerRoomContent> NestedRoomResults { get; private set; }

        public int SyncedPartiallyExternalItemsCount
        {
            get
            {
                return NestedRoomResults.Sum(ch => ch.SyncedPartiallyExternalItemsCount);
            }
        }

        /// <summary>
        /// Builds a new container rather than changing this one; each room result applies the
        /// predicate itself.
        /// </summary>
        public ResultContainerTotal WithFilter(System.Predicate<ResultCaregory> newFilter)
        {
            return 
                new ResultContainerTotal(NestedRoomResults.Select(r => r.WithFilter(newFilter)));
        }
    }
}
