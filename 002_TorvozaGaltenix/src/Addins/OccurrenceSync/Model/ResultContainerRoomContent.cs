/*
 * Collects the article-level results for one room: the room's configuration, its database record,
 * its model item and a list of ResultContainerArticleContent. As with article content, state sits
 * in a holder shared by the views WithFilter makes. The room's filter is pushed onto each nested
 * article result whenever they are enumerated, so counts and notes at room level use the room's
 * filter, not the filter each nested result was built with. CompleteNote writes the header and
 * then every non-blank nested note, but only when some filtered result exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model {
    public class ResultContainerRoomContent {
        /// <summary>
        /// Mutable state shared between filtered views of the same room.
        /// </summary>
        protected class ResultContainerRoomContentHolder {
            public ResultContainerRoomContentHolder(AttributeConfiguration roomConfig) {
                RoomConfig = roomConfig;
                NestedArticleResults = new List<ResultContainerArticleContent>();
            }

            public AttributeConfiguration RoomConfig { get; private set; }

            public SpatialDbItem RoomInDb { get; set; }

            public IReadOnlyExternalItem RoomInModel { get; set; }

            public IList<ResultContainerArticleContent> NestedArticleResults { get; private set; }
        }

        private readonly ResultContainerRoomContentHolder stateHolder;
        private readonly Predicate<ResultCaregory> filter;

        public ResultContainerRoomContent(AttributeConfiguration roomConfig) {
            this.stateHolder = new ResultContainerRoomContentHolder(roomConfig);
            this.filter = t => t != ResultCaregory.Completed;
        }

        protected ResultContainerRoomContent(ResultContainerRoomContentHolder stateHodler, Predicate<ResultCaregory> filter) {
            this.stateHolder = stateHodler;
            this.filter = filter;
        }

        public SpatialDbItem RoomInDb { get => this.stateHolder.RoomInDb; set => this.stateHolder.RoomInDb = value; }

        public IReadOnlyExternalItem RoomInModel { get => this.stateHolder.RoomInModel; set => this.stateHolder.RoomInModel = value; }

        public string Header {
            get {
                // The room is described by its model label plus the key attribute's label and
                // value; it shows "Unknown" when no model room is set.
                var roomName = this.RoomInModel != null
                    ? $"\"{this.RoomInModel.Label}\" ({this.stateHolder.RoomConfig.ExternalAttributeKeyDefinition.Label} = \"{this.RoomInModel.GetElementValue(this.stateHolder.RoomConfig.ExternalAttributeKeyDefinition)}\")"
                    : "\"Unknown\"";

                var roomNumber = this.RoomInDb != null
                    ? $"\"{this.RoomInDb.Number}\""
                    : "\"Unknown\"";

                // Example: a count of 1 gives "1 instance", while 0 or 2 give "0 instances" or "2
                // instances".
                return $"{this.SyncedPartiallyExternalItemsCount} " +
                       $"instance{(this.SyncedPartiallyExternalItemsCount != 1 ? "s" : string.Empty)} " +
                       $"in Room {roomName} <-> Room {roomNumber}:";
            }
        }

        public string CompleteNote {
            get {
                var mainNote = new StringBuilder();

                // Stays empty when no nested result passes this room's filter.
                if (this.ContainsExceptions)
                {
                    mainNote.AppendLine(this.Header);

                    foreach (var nestedResult in this.NestedArticleResults) {
                        // Skips article types whose filtered note is blank, which happens when
                        // none of their results pass the filter.
                        if (!string.IsNullOrWhiteSpace(nestedResult.CompleteNote)) {
                            mainNote.AppendLine(nestedResult.CompleteNote);
                        }
                    }
                }

                return mainNote.ToString();
            }
        }

        /// <summary>
        /// Each nested result is re-wrapped with this room's filter on every enumeration; because
        /// views share holders, later additions still appear.
        /// </summary>
        public IEnumerable<ResultContainerArticleContent> NestedArticleResults => this.stateHolder.NestedArticleResults.Select(a => a.WithFilter(this.filter));

        public IEnumerable<ResultContainer> SyncedPartially => from nested in this.NestedArticleResults from result in nested.SyncedPartially select result;

        public bool ContainsExceptions => this.SyncedPartially.Any();

        /// <summary>
        /// For each article type with at least one filtered result, yields all of that type's model
        /// items, not only those in failing results.
        /// </summary>
        public IEnumerable<IReadOnlyExternalItem> FailedExternalArticles => from nested in this.NestedArticleResults where nested.SyncedPartially.Any() from failed in nested.ArticlesInModel select failed;

        public int SyncedPartiallyExternalItemsCount => this.NestedArticleResults.Sum(ch => ch.SyncedPartiallyExternalItemsCount);

        public void Add(ResultContainerArticleContent nestedResult) {
            this.stateHolder.NestedArticleResults.Add(nestedResult);
        }

        public ResultContainerRoomContent WithFilter(Predicate<ResultCaregory> newFilter) => new ResultContainerRoomContent(this.stateHolder, newFilter);
    }
}
