/*
 * Results of syncing one planned occurrence against model items. The abstract base holds the
 * linked occurrence, the matched model items and the planned quantity. Each subclass sets a status
 * and renders an indented text note. The discrepant-values result reports DiscrepantValues only
 * when at least one discrepancy exists and Completed otherwise, while general-error and
 * ambiguous-match results have fixed statuses. Notes are indented by indentLevel * indentStep
 * spaces, before the first line and after each newline.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model {
    public abstract class ResultContainer {
        private IList<IReadOnlyExternalItem> modelItems;
        
        public abstract ResultCaregory Status { get; }

        public abstract string GetExceptionNote(byte indentStep, byte indentLevel);

        public IArticleOccurrence GaltenixItem { get; set; }

        public IEnumerable<IReadOnlyExternalItem> ModelItems {
            // Creates an empty list on first read, so the getter never returns null.
            get => modelItems ?? (modelItems = new List<IReadOnlyExternalItem>());
            // A list is stored as given, any other sequence is copied, and null becomes an empty
            // list.
            set => modelItems = value as IList<IReadOnlyExternalItem> ?? value?.ToList() ?? new List<IReadOnlyExternalItem>();
        }

        /// <summary>
        /// Zero when no occurrence is linked.
        /// </summary>
        public int PlannedQuantity => GaltenixItem?.GrossQuantity ?? 0;
    }


    public class DiscrepantValuesResultContainer : ResultContainer {
        private readonly IList<DiscrepantValuesResult> discrepantAttributes;

        public DiscrepantValuesResultContainer(IEnumerable<DiscrepantValuesResult> discrepantAttributes) {
            // Materialized once, so Status and GetExceptionNote read the same items.
            this.discrepantAttributes = (discrepantAttributes as IList<DiscrepantValuesResult> ??
                                         discrepantAttributes.ToList());
        }

        public override ResultCaregory Status => discrepantAttributes.Any() ? ResultCaregory.DiscrepantValues : ResultCaregory.Completed;

        public override string GetExceptionNote(byte indentStep, byte indentLevel) {
            if (!discrepantAttributes.Any())
                return string.Empty;

            // Attributes are deduplicated by StringId, so an attribute reported by several results
            // appears once in the note.
            var note = new DiscrepantValuesNote(discrepantAttributes.Select(r => r.ExternalConfigurationAttribute).Distinct(a => a.StringId), ModelItems);

            // AsString receives the level first and then the step, the reverse of this method's
            // parameter order.
            return note.AsString(indentLevel, indentStep);
        }
    }

    public class GeneralErrorResultContainer : ResultContainer {
        private readonly string errorDescription;

        public GeneralErrorResultContainer(string errorDescription) {
            this.errorDescription = errorDescription;
        }

        public override ResultCaregory Status => ResultCaregory.GeneralError;

        public override string GetExceptionNote(byte indentStep, byte indentLevel)
            => new string(' ', indentLevel * indentStep) + errorDescription.Replace("\n", "\n" + new string(' ', indentLevel * indentStep));
    }

    public class AmbiguousMatchResultContainer : ResultContainer {
        public override ResultCaregory Status => ResultCaregory.AmbiguousMatch;

        public override string GetExceptionNote(byte indentStep, byte indentLevel)
            => new string(' ', indentLevel * indentStep) + "It is not clear what objects match the planned occurrence(s). Please link objects of that type to the occurrence(s) manually.".Replace("\n", "\n" + new string(' ', indentLevel * indentStep));
    }
}
