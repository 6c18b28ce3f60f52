/*
 * Collects sync results for one article type: its attribute configuration, the database article,
 * the matching model items and a list of per-occurrence ResultContainers. All mutable state lives
 * in a nested holder shared by an instance and every view made with WithFilter, so results added
 * through any view appear in all of them. Views differ only in which statuses their filter counts
 * as partially synced. The public constructor's filter counts everything except Completed. Header
 * and CompleteNote build the text report from the filtered results, and CompleteNote is empty when
 * no result passes the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model {
    public class ResultContainerArticleContent {
        /// <summary>
        /// Mutable state shared between filtered views of the same article result.
        /// </summary>
        protected class ResultContainerArticleContentHolder {
            private IList<IReadOnlyExternalItem> articlesInModel;

            public ResultContainerArticleContentHolder(AttributeConfiguration articleConfig) {
                ArticleConfig = articleConfig;
                SyncedItems = new List<ResultContainer>();
            }

            public AttributeConfiguration ArticleConfig { get; private set; }

            public Article ArticleInDb { get; set; }

            public IEnumerable<IReadOnlyExternalItem> ArticlesInModel {
                get => articlesInModel ?? (articlesInModel = new List<IReadOnlyExternalItem>());
                // Null becomes an empty list, a list is kept as given, and other sequences are
                // copied.
                set => articlesInModel = value == null ? new List<IReadOnlyExternalItem>() : value as IList<IReadOnlyExternalItem> ?? value.ToList();
            }

            public IList<ResultContainer> SyncedItems { get; private set; }
        }

        protected const byte IndentLevel = 1;
        protected const byte NotesIndentSize = 2;

        private readonly ResultContainerArticleContentHolder stateHolder;
        private readonly Predicate<ResultCaregory> filter;

        public ResultContainerArticleContent(AttributeConfiguration articleConfig) {
            this.stateHolder = new ResultContainerArticleContentHolder(articleConfig);
            this.filter = t => t != ResultCaregory.Completed;
        }

        /// <summary>
        /// Shares the given holder rather than copying it; WithFilter uses this constructor to make
        /// views.
        /// </summary>
        protected ResultContainerArticleContent(ResultContainerArticleContentHolder stateHolder, Predicate<ResultCaregory> filter) {
            this.stateHolder = stateHolder;
            this.filter = filter;
        }

        public Article ArticleInDb { get => this.stateHolder.ArticleInDb; set => this.stateHolder.ArticleInDb = value; }

        public IEnumerable<IReadOnlyExternalItem> ArticlesInModel { get => this.stateHolder.ArticlesInModel; set => this.stateHolder.ArticlesInModel = value; }

        public string Header {
            get {
                // Planned quantities come from every synced item, not only the filtered ones.
                var quantities = this.SyncedItems.Select(res => res.PlannedQuantity).ToList();

                // Distinct model labels are sorted, quoted and joined with ", ", then followed by
                // the key attribute's label and its value from the first model item. The Any guard
                // keeps the seedless Aggregate off an empty sequence.
                var articlesInModelNotes = this.ArticlesInModel.Any()
                    ? $"{(from name in this.ArticlesInModel.Select(t => t.Label).Distinct() select name).OrderBy(name => name).Select(n => "\"" + n + "\"").Aggregate((accumulator, iterator) => accumulator + ", " + iterator)} ({this.stateHolder.ArticleConfig.ExternalAttributeKeyDefinition.Label} = \"{this.ArticlesInModel.First().GetElementValue(this.stateHolder.ArticleConfig.ExternalAttributeKeyDefinition)}\")"
                    : "\"Unknown\"";

                var articleInDbNote = this.ArticleInDb != null
                    ? $"\"{this.ArticleInDb.Number}\""
                    : "\"Unknown\"";

                // Example: filtered results holding 3 model items, with planned quantities 2, 2
                // and 1 over all results, give "  3 instances (5 planned: 2(x2) + 1(x1)) of type
                // ...". The breakdown lists quantities in descending order and appears only if
                // some quantity is above zero. "instance" stays singular for counts of 0 or 1, and
                // "types" is used when there is more than one distinct label.
                return $"{new string(' ', IndentLevel * NotesIndentSize)}{this.SyncedPartiallyExternalItemsCount} " +
                       $"instance{(this.SyncedPartiallyExternalItemsCount > 1 ? "s" : string.Empty)} " +
                       $"({quantities.Sum()} planned{(quantities.Any(x => x > 0) ? ": " + (from q in quantities group q by q into g orderby g.Key descending select $"{g.Key}(x{g.Count()})").Aggregate((core, next) => core + " + " + next) : string.Empty)}) " +
                       $"of type{(this.ArticlesInModel.Distinct(a => a.Label).Count() > 1 ? "s" : string.Empty)} {articlesInModelNotes} <-> Item {articleInDbNote}:";
            }
        }

        public string CompleteNote {
            get {
                var exceptionNote = new StringBuilder(string.Empty);

                if (this.SyncedPartially.Any()) {
                    exceptionNote.AppendLine(this.Header);

                    // Each note is rendered at step 2, level 2; identical notes collapse into one
                    // and the rest are separated by a blank line. The enclosing Any check keeps
                    // the seedless Aggregate off empty input.
                    exceptionNote.AppendLine((from c in this.SyncedPartially select c.GetExceptionNote(2, 2)).Distinct().Aggregate((s, next) => s + "\n\n" + next));
                }

                return exceptionNote.ToString();
            }
        }

        public IEnumerable<ResultContainer> SyncedItems => this.stateHolder.SyncedItems;

        /// <summary>
        /// Lazy, so it reflects results added after the view was created.
        /// </summary>
        public IEnumerable<ResultContainer> SyncedPartially => this.stateHolder.SyncedItems.Where(c => this.filter(c.Status));

        /// <summary>
        /// Counts model items across the filtered results only.
        /// </summary>
        public int SyncedPartiallyExternalItemsCount => this.SyncedPartially.Sum(res => res.ModelItems.Count());

        public void AddSingleItemResult(ResultContainer syncedItemResult) {
            this.stateHolder.SyncedItems.Add(syncedItemResult);
        }

        public override string ToString() => this.CompleteNote;

        /// <summary>
        /// Makes a new view over the same holder; nothing is copied.
        /// </summary>
        public ResultContainerArticleContent WithFilter(Predicate<ResultCaregory> newFilter) => new ResultContainerArticleContent(this.stateHolder, newFilter);
    }
}
