/*
 * Builds a preview of what occurrence synchronization would change, without changing anything.
 * GeneralSyncInstancesPreview collects one SingleArticleMatchPreview per added article match. Each
 * of those wraps one SingleMatchPreview per matched group and adds its own rules for occurrences
 * and instances that matched nothing. Every figure is recomputed on each property access by
 * summing or flattening the parts below it, so parts added later are reflected. The
 * SyncOccurrencesModes flags pick the side: UpdateQuantityGaltenix yields occurrence creations,
 * deletions and quantity updates in the database, and UpdateQuantityModel yields instance
 * additions and deletions in the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using Classes = Torvoza.Galtenix.Classes;

    public class GeneralSyncInstancesPreview : ISyncInstancesPreview
    {
        /// <summary>
        /// Flags handed unchanged to every article preview that Add creates.
        /// </summary>
        private readonly SyncOccurrencesModes syncOptions;
        private readonly IList<SingleArticleMatchPreview> previewParts;

        public GeneralSyncInstancesPreview(SyncOccurrencesModes syncOptions)
        {
            this.syncOptions = syncOptions;
            previewParts = new List<SingleArticleMatchPreview>();
        }

        /// <summary>
        /// Each entry is one occurrence to create and holds its quantity, so Count() gives the
        /// number of occurrences, not the total quantity.
        /// </summary>
        public IEnumerable<int> ToBeCreatedOccurrences
        {
            get
            {
                return previewParts.SelectMany(preview => preview.ToBeCreatedOccurrences);
            }
        }

        public IEnumerable<int> ToBeDeletedOccurrences
        {
            get
            {
                return previewParts.SelectMany(preview => preview.ToBeDeletedOccurrences);
            }
        }

        public int ToBeCreatedInstancesCount
        {
            get
            {
                return previewParts.Sum(preview => preview.ToBeCreatedInstancesCount);
            }
        }

        public int ToBeDeletedInstancesCount
        {
            get
            {
                return previewParts.Sum(preview => preview.ToBeDeletedInstancesCount);
            }
        }

        public IEnumerable<QuantityChange> ToBeUpdatedOccurrences
        {
            get
            {
                return previewParts.SelectMany(preview => preview.ToBeUpdatedOccurrences);
            }
        }

        /// <summary>
        /// True when any part reports any creation, deletion or quantity update on either side;
        /// each property re-enumerates all parts, so this walks them several times.
        /// </summary>
        public bool IsChangeExpected
        {
            get
            {
                return ToBeCreatedOccurrences.Any()
                    || ToBeDeletedOccurrences.Any()
                    || ToBeUpdatedOccurrences.Any()
                    || ToBeCreatedInstancesCount > 0
                    || ToBeDeletedInstancesCount > 0;
            }
        }

        /// <summary>
        /// Each match is wrapped with the syncOptions given to the constructor; nothing filters
        /// duplicates, so adding the same match twice counts its changes twice.
        /// </summary>
        public void Add(IMatchedAggregatedOccurrenceCounts singleRowMatch)
        {
            previewParts.Add(new SingleArticleMatchPreview(singleRowMatch, syncOptions));
        }

        /// <summary>
        /// Returns up to two sentences separated by a blank line, or an empty string when no part
        /// reports a change.
        /// </summary>
        public override string ToString()
        {
            var output = new StringBuilder();
            var occurreNotes = GetOccurrenceNotes()
                .ToList();
            if(occurreNotes.Any())
            {
                // Notes are joined as a list: the notes create 2, delete 1 and update quantity in
                // 3 become "create 2, delete 1 and update quantity in 3". The plural s depends on
                // the total number of affected occurrences, so "create 1" alone keeps the
                // singular.
                output.AppendFormat("This will {0} occurrence{1} in galteNix."
                        , occurreNotes.Count > 1
                            ? occurreNotes.Take(occurreNotes.Count - 1).Aggregate((first, next) => first + ", " + next) + " and " + occurreNotes.Last()
                            : occurreNotes.First()
                        , ToBeCreatedOccurrences.Count()
                            + ToBeDeletedOccurrences.Count()
                            + ToBeUpdatedOccurrences.Count() > 1 ? "s" : string.Empty);
            }

            var instancesNotes = GetInstanceNotes()
                .ToList();
            if(instancesNotes.Any())
            {
                // The blank line and the word also appear only when the occurrence sentence was
                // written, e.g. "This will also add 2 instances in the model."
                if(occurreNotes.Any())
                    output.Append("\n\n");
                output.AppendFormat("This will{2} {0} instance{1} in the model."
                        , instancesNotes.Count > 1 ? instancesNotes.Take(instancesNotes.Count - 1).Aggregate((first, next) => first + ", " + next) + " and " + instancesNotes.Last() : instancesNotes.First()
                        , (ToBeCreatedInstancesCount + ToBeDeletedInstancesCount) > 1 ? "s" : string.Empty
                        , occurreNotes.Any() ? " also" : string.Empty
                       );
            }
            return output.ToString();
        }

        /// <summary>
        /// Each note pairs an action with the number of occurrences it affects; the order create,
        /// delete, update fixes the order in the sentence.
        /// </summary>
        private IEnumerable<string> GetOccurrenceNotes()
        {
            if(ToBeCreatedOccurrences.Any())
                yield return "create " + ToBeCreatedOccurrences.Count();
            if(ToBeDeletedOccurrences.Any())
                yield return "delete " + ToBeDeletedOccurrences.Count();
            if(ToBeUpdatedOccurrences.Any())
                yield return "update quantity in " + ToBeUpdatedOccurrences.Count();
        }

        /// <summary>
        /// Instance notes carry instance counts, not numbers of entries.
        /// </summary>
        private IEnumerable<string> GetInstanceNotes()
        {
            if(ToBeCreatedInstancesCount > 0)
                yield return "add " + ToBeCreatedInstancesCount;
            if(ToBeDeletedInstancesCount > 0)
                yield return "delete " + ToBeDeletedInstancesCount;
        }
    }

    /// <summary>
    /// Preview for one article: adds the changes implied by unmatched occurrences and unmatched
    /// model instances to the previews of its matched groups.
    /// </summary>
    public class SingleArticleMatchPreview : ISyncInstancesPreview
    {
        private readonly IList<SingleMatchPreview> previewParts;

        private readonly IList<Classes.Item.IArticleOccurrence> unmatchedOccurrences;
        private readonly int unmatchedInstancesCount;

        private readonly SyncOccurrencesModes syncOptions;

        public SingleArticleMatchPreview(IMatchedAggregatedOccurrenceCounts origin, SyncOccurrencesModes syncOptions)
        {
            // Groups are wrapped once here, unmatched occurrences are copied to a list, and
            // unmatched instances are kept only as a count.
            previewParts = origin.MatchedGroupsOfInstances.Select(match => new SingleMatchPreview(match, syncOptions)).ToList();

            unmatchedOccurrences = origin.UnmatchedOccurrences.ToList();
            unmatchedInstancesCount = origin.UnmatchedInstances;

            this.syncOptions = syncOptions;
        }

        public IEnumerable<int> ToBeCreatedOccurrences
        {
            get
            {
                return previewParts.SelectMany(singlePreview => singlePreview.ToBeCreatedOccurrences);
            }
        }

        public IEnumerable<int> ToBeDeletedOccurrences
        {
            get
            {
                // With UpdateQuantityGaltenix every editable unmatched occurrence is deleted and
                // reported by its gross quantity; non-editable ones stay.
                return previewParts.SelectMany(singlePreview => singlePreview.ToBeDeletedOccurrences)
                    .Concat(syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix)
                        ? unmatchedOccurrences
                            .Where(unmatchedOccurrence => unmatchedOccurrence.IsEditable)
                            .Select(unmatchedOccurrence => unmatchedOccurrence.GrossQuantity)
                        : Enumerable.Empty<int>()
                    );
            }
        }

        public int ToBeCreatedInstancesCount
        {
            get
            {
                // Unmatched occurrences become new model instances only when UpdateQuantityModel
                // is set and UpdateQuantityGaltenix is not; with both set they are deleted from
                // the database instead. Example: model only, unmatched gross quantities 2 and 3
                // add 5 instances.
                return previewParts.Sum(singlePreview => singlePreview.ToBeCreatedInstancesCount)
                        + (syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix)
                            || !syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel)
                            ? 0
                            : unmatchedOccurrences.Sum(unmatchedOccurrence => unmatchedOccurrence.GrossQuantity)
                        );
            }
        }

        public int ToBeDeletedInstancesCount
        {
            get
            {
                // With UpdateQuantityModel every unmatched model instance is counted for deletion,
                // whether or not UpdateQuantityGaltenix is set.
                return previewParts.Sum(singlePreview => singlePreview.ToBeDeletedInstancesCount) +
                    (syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel)
                        ? unmatchedInstancesCount
                        : 0);
            }
        }

        public IEnumerable<QuantityChange> ToBeUpdatedOccurrences
        {
            get
            {
                return previewParts.SelectMany(preview => preview.ToBeUpdatedOccurrences);
            }
        }
    }

    /// <summary>
    /// Preview for one matched group: a database occurrence (GaltenixItem, possibly null) paired
    /// with groups of model instances, each group given by its instance count.
    /// </summary>
    public class SingleMatchPreview : ISyncInstancesPreview
    {
        private readonly Addins.Classes.IMatchedGroupOfInstancesCounts origin;
        private readonly SyncOccurrencesModes syncOptions;
        public SingleMatchPreview(Addins.Classes.IMatchedGroupOfInstancesCounts origin, SyncOccurrencesModes syncOptions)
        {
            this.origin = origin;
            this.syncOptions = syncOptions;
        }

        public IEnumerable<int> ToBeCreatedOccurrences
        {
            get
            {
                // A group without a database occurrence yields one new occurrence per instance
                // group, each with that group's count: groups [2, 1] create two occurrences with
                // quantities 2 and 1.
                return !syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix) || origin.GaltenixItem != null
                    ? Enumerable.Empty<int>()
                    : origin.GroupsOfExternalItems;
            }
        }

        public IEnumerable<int> ToBeDeletedOccurrences
        {
            get
            {
                // Deletion applies only to an editable database occurrence whose group has no
                // model instances, and reports that occurrence's gross quantity.
                return !syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix) || origin.GaltenixItem == null || !origin.GaltenixItem.IsEditable
                        || origin.GroupsOfExternalItems.Any()
                    ? Enumerable.Empty<int>()
                    : new int[] { origin.GaltenixItem.GrossQuantity };
            }
        }

        public int ToBeCreatedInstancesCount
        {
            get
            {
                // Missing instances are added only when a database occurrence and at least one
                // instance group exist: gross 5 with groups [2, 1] adds 2, and a model surplus
                // clamps to 0.
                return !syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel) || origin.GaltenixItem == null || !origin.GroupsOfExternalItems.Any()
                    ? 0
                    : Math.Max(0, origin.GaltenixItem.GrossQuantity - origin.GroupsOfExternalItems.Sum());
            }
        }

        public int ToBeDeletedInstancesCount
        {
            get
            {
                // Surplus instances are deleted: groups [2, 2] against gross 3 delete 1, and with
                // no database occurrence all 4 are deleted.
                return !syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityModel)
                    ? 0
                    : Math.Max(0, origin.GroupsOfExternalItems.Sum() - (origin.GaltenixItem != null ? origin.GaltenixItem.GrossQuantity : 0));
            }
        }

        public IEnumerable<QuantityChange> ToBeUpdatedOccurrences
        {
            get
            {
                // Reports the database quantity moving to the model total when an occurrence
                // exists and the two differ, e.g. From 5 To 3 for groups [2, 1].
                return !syncOptions.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix) || origin.GaltenixItem == null || origin.GaltenixItem.GrossQuantity == origin.GroupsOfExternalItems.Sum()
                    ? Enumerable.Empty<QuantityChange>()
                    : new QuantityChange[] { new QuantityChange { From = origin.GaltenixItem.GrossQuantity, To = origin.GroupsOfExternalItems.Sum() } };
            }
        }
    }

    /// <summary>
    /// One quantity update: the database gross quantity before (From) and the model instance total
    /// after (To).
    /// </summary>
    public class QuantityChange
    {
        public int From { get; set; }
        public int To { get; set; }
    }

    public class CompositeItem
    {
        public int Quantity { get; set; }
        public IList<int> Parts { get; set; }
    }
}
