/*
 * Builds the warning text for instances that were skipped because several galteNix occurrences
 * matched them. All of its wording comes from the IResultContainerTotal passed in. The number of
 * failed instances picks singular or plural, and the failed articles and rooms become sorted,
 * quoted label lists. ShortDescription puts these into two Spans for display, and
 * DetailedDescriptionText passes the model's full note through unchanged.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Documents;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    /// <summary>
    /// Note for instances that were skipped because several galteNix occurrences could match them.
    /// The wording follows how many instances, types and rooms failed.
    /// </summary>
    public class AmbiguityExceptionNote : ExceptionNote
    {
        /// <summary>
        /// Read on every property access, so the text reflects the model's current contents.
        /// </summary>
        private readonly IResultContainerTotal dataModel;

        public AmbiguityExceptionNote(IResultContainerTotal dataModel)
        {
            this.dataModel = dataModel;
        }

        /// <summary>
        /// Delegates to the model, so the note has exceptions only when the result container
        /// reports them.
        /// </summary>
        public override bool HasExceptions
        {
            get { return dataModel.ContainsExceptions; }
        }

        public override System.Collections.Generic.IEnumerable<Inline> ShortDescription
        {
            // As an iterator, each enumeration builds fresh Spans and images. It yields the
            // problem line, a LineBreak and then the hint line.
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
                // With two failed instances of one type "Door" and HideRoomInfo set, the sentence
                // ends with "instances of the type "Door".".
                inlinesFirstLine.Inlines.Add($"The opertaion has not been executed on the instance{(IsInstanceReferencePlural ? "s" : string.Empty)}{ArticleReference}{RoomReference}.");
                inlinesFirstLine.Inlines.Add(" ");
                inlinesFirstLine.Inlines.Add("There are ");
                inlinesFirstLine.Inlines.Add(new Underline(new Run("multiple occurrences in galteNix")));
                inlinesFirstLine.Inlines.Add($" that the instance{(IsInstanceReferencePlural ? "s" : string.Empty)} can be linked to.");
                yield return inlinesFirstLine;
                yield return new LineBreak();

                var inlinesSecondLine = new Span { FontSize = 12 };
                inlinesSecondLine.Inlines.Add(new InlineUIContainer(new System.Windows.Controls.Image
                {
                    Source = ToImageSource(SystemIcons.Question),
                    Width = 12,
                    Height =  12,
                    Stretch = System.Windows.Media.Stretch.Uniform
                }));
                inlinesSecondLine.Inlines.Add(" Hint: Enabling the flag \"Match instances automatically when syncing data\" in the \"Options\" dialog would allow to resolve this issue automatically ");
                inlinesSecondLine.Inlines.Add(" ");
                inlinesSecondLine.Inlines.Add($"(NB! The instance{(IsInstanceReferencePlural ? "s" : string.Empty)} would then be linked ");
                inlinesSecondLine.Inlines.Add(new Underline(new Run("randomly")));
                inlinesSecondLine.Inlines.Add(" to the occurrences in galteNix).");
                yield return inlinesSecondLine;
            }
        }

        public bool IsInstanceReferencePlural
        {
            // Any count other than one counts as plural, including zero.
            get { return dataModel.FailedExternalInstances.Count() != 1; }
        }

        public string ArticleReference
        {
            get
            {
                // Labels are sorted, quoted and joined with ", ", so articles labelled B and A
                // give " of the types "A", "B"". The Any check keeps Aggregate from running on an
                // empty sequence, where it would throw.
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
                // Left out both when HideRoomInfo is set and when no rooms failed.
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
                // Passed through unchanged for the expandable details area.
                return dataModel.CompleteNote;
            }
        }
    }
}
