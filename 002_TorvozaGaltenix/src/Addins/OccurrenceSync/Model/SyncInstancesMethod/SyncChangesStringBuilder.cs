/*
 * Turns the counters of an ISyncChanges into readable English summaries. Message joins the notes
 * of every general note part whose condition holds, separating them with a semicolon and a blank
 * line, and caches the text. Two of those general parts in turn join the matching instance or
 * occurrence parts with commas. GeneralNote builds a separate one-sentence summary against an
 * instance total supplied by the caller. Each NotePart pairs a predicate over the builder with a
 * text function, and reads the counters through the builder's changes field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class SyncChangesStringBuilder
    {
        /// <summary>
        /// The builder only reads this object; the note lambdas reach it as self.changes.
        /// </summary>
        private readonly ISyncChanges changes;

        public SyncChangesStringBuilder(ISyncChanges changes)
        {
            this.changes = changes;
        }

        private string message;        

		public string Message
		{
			get
			{
				// A non-empty cached text is reused, so counter changes made after the first read
				// of Message do not show up in it.
				if (string.IsNullOrEmpty(message))
				{
					// The Any check comes first because Aggregate without a seed throws on an
					// empty sequence. Example: one created instance and two deleted occurrences
					// match the second and third parts, giving "1 instance has been placed in the
					// model;\n\n2 occurrences have been deleted" before ConcatWith(".") is
					// applied.
					message = !generalNoteParts.Any(part => part.Condition(this))
						          ? "Nothing has been changed."
						          : generalNoteParts.Where(part => part.Condition(this))
						                            .Select(part => part.Note(this))
						                            .Aggregate((start, next) => start + ";\n\n" + next)
						                            .ConcatWith(".");
				}
				return message;
			}
		}

        /// <summary>
        /// instacesCount is the total number of external instances considered, used as the "of N"
        /// part. For example, "3 of 5 instances have been synchronized with 4 Item occurrences
        /// planned in galteNix."
        /// </summary>
        public string GeneralNote(int instacesCount)
        {
            // Collects the optional detail clauses (original, created and deleted occurrences)
            // that follow the colon in the final sentence.
            var detail = new System.Text.StringBuilder();
            // prefix becomes ", " once a clause has been written, so later clauses are
            // comma-separated. The deleted clause is written last, so it leaves prefix unchanged.
            var prefix = " ";
            if (changes.ExistingOccurrencesCount > 0)
            {
                // Example: Existing=4, ToBeSplitOriginal=1, SplitInto=3 gives "4 have been planned
                // originally (1 has been split into 3)". The split remark appears only when both
                // split counts are above zero.
                detail.AppendFormat("{0} {1} planned originally{2}",
                                    changes.ExistingOccurrencesCount,
                                    changes.ExistingOccurrencesCount == 1 ? "has been" : "have been",
                                    changes.ToBeSplitOriginalCount > 0 && changes.SplitIntoCount > 0
                                        ? string.Format(" ({0} {1} split into {2})",
                                                        changes.ToBeSplitOriginalCount,
                                                        changes.ToBeSplitOriginalCount == 1 ? "has been" : "have been",
                                                        changes.SplitIntoCount)
                                        : string.Empty);
                prefix = ", ";
            }
            if (changes.CreatedOccurrencesCount > 0)
            {
                detail.Append(prefix).AppendFormat("{0} {1} created",
                                                   changes.CreatedOccurrencesCount,
                                                   changes.CreatedOccurrencesCount == 1 ? "has been" : "have been");
                prefix = ", ";
            }
            if (changes.DeletedOccurrencesCount > 0)
            {
                detail.Append(prefix).AppendFormat("{0} {1} deleted",
                                                   changes.DeletedOccurrencesCount,
                                                   changes.DeletedOccurrencesCount == 1 ? "has been" : "have been");
                
            }

            // QuantityChanged=1 gives " Planned quantity has been changed in 1 occurrence."; a
            // count of 0 gives an empty string.
            var quantitiesNote = changes.QuantityChangedCount > 0 ? string.Format(" Planned quantity has been changed in {0} occurrence{1}.", changes.QuantityChangedCount, changes.QuantityChangedCount != 1 ? "s" : string.Empty) : string.Empty;

            // Because && binds tighter than ||, the detail is attached when synced occurrences are
            // nonzero and differ from existing ones, or when anything was deleted or split.
            // Example: Synced=3 of 5, SyncedOccurrences=2, Existing=3, DeletedOccurrences=1 gives
            // "3 of 5 instances have been synchronized with 2 Item occurrences planned in
            // galteNix: 3 have been planned originally, 1 has been deleted." The "has been" form
            // is chosen only for an exact count of 1.
            var retValue = string.Format("{0} of {1} instance{2} {3} synchronized with {4} Item occurrence{5} planned in galteNix{6}.{7}", 
                changes.SyncedInstancesCount, instacesCount, instacesCount != 1 ? "s" : string.Empty, changes.SyncedInstancesCount == 1 ? "has been" : "have been",
                changes.SyncedOccurrencesCount, changes.SyncedOccurrencesCount != 1 ? "s" : string.Empty,
                changes.SyncedOccurrencesCount != changes.ExistingOccurrencesCount && changes.SyncedOccurrencesCount > 0 
                    || changes.DeletedInstancesCount > 0 || changes.DeletedOccurrencesCount > 0 || changes.ToBeSplitOriginalCount > 0 ? 
                    string.Format(": {0}", detail.ToString())  : string.Empty,
                quantitiesNote);
            return retValue;

        }

        /// <summary>
        /// Each condition requires a count above zero before its note is built. Plural forms test
        /// &gt; 1, so Created=2 reads "2 instances have been placed in the model" and 1 reads "1
        /// instance has been placed in the model".
        /// </summary>
        private readonly IEnumerable<NotePart> instanceNoteParts = new[]
        {
            new NotePart
            {
                Condition = self => self.changes.CreatedInstancesCount > 0,
                Note = 
                    self => string.Format("{0} instance{1} {2} placed in the model", 
                            self.changes.CreatedInstancesCount,
                            self.changes.CreatedInstancesCount > 1 ? "s" : string.Empty,
                            self.changes.CreatedInstancesCount > 1 ? "have been" : "has been")
            },
            new NotePart 
            {
                Condition = self => self.changes.DeletedInstancesCount > 0,
                Note =
                    self => string.Format("{0} instance{1} {2} deleted from the model", 
                            self.changes.DeletedInstancesCount,
                            self.changes.DeletedInstancesCount > 1 ? "s" : string.Empty,
                            self.changes.DeletedInstancesCount > 1 ? "have been" : "has been")
            }
        };

        /// <summary>
        /// Matching parts are joined with ", " in this order: created, deleted, split, quantity.
        /// The split part needs both split counts above zero, so ToBeSplitOriginal=1 and
        /// SplitInto=3 read "1 occurrence has been split into 3".
        /// </summary>
        private readonly IEnumerable<NotePart> occurrenceNoteParts = new[]
        {
            new NotePart
            {
                Condition = self => self.changes.CreatedOccurrencesCount > 0,
                Note = 
                    self => string.Format("{0} occurrence{1} {2} created", 
                            self.changes.CreatedOccurrencesCount,
                            self.changes.CreatedOccurrencesCount > 1 ? "s" : string.Empty,
                            self.changes.CreatedOccurrencesCount > 1 ? "have been" : "has been")
            },
            new NotePart 
            {
                Condition = self => self.changes.DeletedOccurrencesCount > 0,
                Note =
                    self => string.Format("{0} occurrence{1} {2} deleted", 
                            self.changes.DeletedOccurrencesCount,
                            self.changes.DeletedOccurrencesCount > 1 ? "s" : string.Empty,
                            self.changes.DeletedOccurrencesCount > 1 ? "have been" : "has been")
            },
            new NotePart 
            {
                Condition = self => self.changes.SplitIntoCount > 0 && self.changes.ToBeSplitOriginalCount > 0,
                Note =
                    self => string.Format("{0} occurrence{1} {2} split into {3}",
                                          self.changes.ToBeSplitOriginalCount,
                                          self.changes.ToBeSplitOriginalCount > 1 ? "s" : string.Empty,
                                          self.changes.ToBeSplitOriginalCount > 1 ? "have been" : "has been",
                                          self.changes.SplitIntoCount)
            },
            new NotePart 
            {
                Condition = self => self.changes.QuantityChangedCount > 0,
                Note =
                    self => string.Format("planned quantity has been changed in {0} occurrence{1}", 
                            self.changes.QuantityChangedCount,
                            self.changes.QuantityChangedCount > 1 ? "s" : string.Empty)
            }
        };

        /// <summary>
        /// Message lists matching parts in this order: plain synchronization, instance changes,
        /// occurrence changes, then links. The link part needs both link counts above zero.
        /// </summary>
        private readonly IList<NotePart> generalNoteParts = new[]
        {
            new NotePart
            {
                // Creations, deletions and quantity changes block the plain synchronization note,
                // but splits and links do not, so it can appear next to the split and link notes.
                // Example: Synced=2 and SyncedOccurrences=5 give "2 instances have been
                // synchronized with 5 occurrences".
                Condition = 
                    self => self.changes.SyncedInstancesCount > 0
							&& self.changes.CreatedInstancesCount == 0
							&& self.changes.CreatedOccurrencesCount == 0
							&& self.changes.DeletedInstancesCount == 0
							&& self.changes.DeletedOccurrencesCount == 0
                            && self.changes.QuantityChangedCount == 0,
                Note =
                    self => string.Format("{0} instance{1} {2} synchronized with {3} occurrences", 
                            self.changes.SyncedInstancesCount, self.changes.SyncedInstancesCount != 1 ? "s" : string.Empty,
                            self.changes.SyncedInstancesCount != 1 ? "have been" : "has been",
                            self.changes.SyncedOccurrencesCount)
            },
            new NotePart 
            {
                Condition = self => self.instanceNoteParts.Any(part => part.Condition(self)),
                Note =
                    self => self.instanceNoteParts
                            .Where(part => part.Condition(self))
                            .Select(part => part.Note(self))
                            .Aggregate((start, next) => start + ", " + next)
            },
            new NotePart 
            {
                Condition = self => self.occurrenceNoteParts.Any(part => part.Condition(self)),
                Note =
                    self => self.occurrenceNoteParts
                            .Where(part => part.Condition(self))
                            .Select(part => part.Note(self))
                            .Aggregate((start, next) => start + ", " + next)
            },
            new NotePart 
            {
                Condition = self => self.changes.LinkedInstancesCount > 0 && self.changes.LinkedOccurrencesCount > 0,
                Note =
                    self => string.Format("{0} instance{1} {2} linked to {3} occurrence{4}",
                                          self.changes.LinkedInstancesCount,
                                          self.changes.LinkedInstancesCount > 1 ? "s" : string.Empty,
                                          self.changes.LinkedInstancesCount > 1 ? "have been" : "has been",
                                          self.changes.LinkedOccurrencesCount,
                                          self.changes.LinkedOccurrencesCount > 1 ? "s" : string.Empty)
            }
        };

        /// <summary>
        /// Condition and Note take the builder itself as a parameter, because field initializers
        /// cannot reference this. Passing the builder is what lets the part lists reach the changes
        /// field and the other part lists. In every use here, Note is called only after its
        /// Condition holds.
        /// </summary>
        private class NotePart
        {
            public Predicate<SyncChangesStringBuilder> Condition { get; set; }
            
            public Func<SyncChangesStringBuilder, string> Note { get; set; }
        }
    }
}
