/*
 * Builds the warning text for instances that were only partly synced because they hold different
 * values mapped to the same galteNix parameter. The counts of failed instances, articles and rooms
 * in the IResultContainerTotal pick singular or plural, and their labels become sorted, quoted
 * lists. ShortDescription yields a problem line, a LineBreak and a fixed hint line.
 * DetailedDescriptionText returns the model's full note.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Documents;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    /// <summary>
    /// Note for instances that were only partly synced because they hold different values mapped to
    /// the same galteNix parameter.
    /// </summary>
    public class DiscrepantValuesExceptionNote : ExceptionNote
    {
        private readonly IResultContainerTotal dataModel;

        public DiscrepantValuesExceptionNote(IResultContainerTotal dataModel)
        {
            this.dataModel = dataModel;
        }

        public override bool HasExceptions
        {
            // True only when the model reports exceptions.
            get { return dataModel.ContainsExceptions; }
        }

        public override System.Collections.Generic.IEnumerable<Inline> ShortDescription
        {
            // Recomputed on each enumeration, since the iterator creates new Spans every time.
            get
            {
                var inlinesFirstLine = new Span { FontSize = 12 };
                inlinesFirstLine.Inlines.Add(new InlineUIContainer(new System.Windows.Controls.Image
                {
                    Source = ToImageSource(SystemIcons.Warning),
                    Width = 16,
                    Height = 16,
                    Stretch = System.Windows.Media.Stretch.Uniform
                }));
                inlinesFirstLine.Inlines.Add(" ");
                inlinesFirstLine.Inlines.Add($"The operation has not been executed completely on the instance{(IsInstanceReferencePlural ? "s" : string.Empty)}{ArticleReference}{RoomReference}.");
                inlinesFirstLine.Inlines.Add(" ");
                // Noun and verb agree: one instance gives "The instance contains", and any other
                // count gives "The instances contain".
                inlinesFirstLine.Inlines.Add($"The instance{(IsInstanceReferencePlural ? "s" : string.Empty)} contain{(IsInstanceReferencePlural ? string.Empty : "s")} ");
                inlinesFirstLine.Inlines.Add(new Underline(new Run { Text= "different values configured to be written to the same parameter" }));
                inlinesFirstLine.Inlines.Add(" in galteNix.");
                yield return inlinesFirstLine;
                yield return new LineBreak();

                var inlinesSecondLine = new Span { FontSize = 12 };
                inlinesSecondLine.Inlines.Add(new InlineUIContainer(new System.Windows.Controls.Image
                {
                    Source = ToImageSource(SystemIcons.Question),
                    Width = 12,
                    Height = 12,
                    Stretch = System.Windows.Media.Stretch.Uniform
                }));
                // Unlike the first line, the hint has no wording that depends on counts.
                inlinesSecondLine.Inlines.Add(" Hint: Enabling the flag \"Split occurrences in galteNix if needed when syncing data\" in the \"Options\" dialog would allow to resolve this issue automatically (NB! The corresponding record(s) in galteNix would then be split during the next sync).");
                yield return inlinesSecondLine;
            }
        }

        public bool IsInstanceReferencePlural
        {
            // Zero failed instances also reads as plural.
            get { return dataModel.FailedExternalInstances.Count() != 1; }
        }

        public string ArticleReference
        {
            get
            {
                // The Any check guards Aggregate, which throws on an empty sequence. Labels "Wall"
                // and "Beam" become " of the types "Beam", "Wall"".
                return !dataModel.FailedExternalArticles.Any()
                    ? string.Empty
                    : $" of the type{(IsArticleReferencePlural ? "s" : string.Empty)} {dataModel.FailedExternalArticles.Select(a => a.Label).OrderBy(label => label).Select(label => "\"" + label + "\"").Aggregate((s, next) => s + ", " + next)}";
            }
        }

        public bool IsArticleReferencePlural
        {
            get { return dataModel.FailedExternalArticles.Count() != 1; }
        }

        public string RoomReference
        {
            get
            {
                // Empty when HideRoomInfo is set or no rooms failed. A single room "R1" gives " in
                // the room "R1"".
                return HideRoomInfo || !dataModel.FailedExternalRooms.Any()
                    ? string.Empty
                    : $" in the room{(IsRoomReferencePlural ? "s" : string.Empty)} {dataModel.FailedExternalRooms.Select(r => r.Label).OrderBy(label => label).Select(label => "\"" + label + "\"").Aggregate((s, next) => s + ", " + next)}";
            }
        }

        public bool IsRoomReferencePlural
        {
            get { return dataModel.FailedExternalRooms.Count() != 1; }
        }

        public override string DetailedDescriptionText
        {
            get
            {
                return dataModel.CompleteNote;
            }
        }
    }
}
