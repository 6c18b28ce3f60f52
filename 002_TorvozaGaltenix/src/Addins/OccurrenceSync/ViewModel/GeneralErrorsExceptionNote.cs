/*
 * Builds the error text for instances on which the operation failed outright. The counts and
 * labels of failed instances, articles and rooms in the IResultContainerTotal choose singular or
 * plural and form sorted, quoted lists. ShortDescription yields a single Span with no hint line,
 * and DetailedDescriptionText returns the model's full note.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Documents;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    public class GeneralErrorsExceptionNote : ExceptionNote
    {
        private readonly IResultContainerTotal dataModel;

        public GeneralErrorsExceptionNote(IResultContainerTotal dataModel)
        {
            this.dataModel = dataModel;
        }

        public override bool HasExceptions
        {
            get { return dataModel.ContainsExceptions; }
        }

        public override System.Collections.Generic.IEnumerable<Inline> ShortDescription
        {
            // Yields one Span only: the error icon followed by the sentence, with "has failed"
            // underlined.
            get
            {
                var inlines = new Span { FontSize = 12 };
                inlines.Inlines.Add(new InlineUIContainer(new System.Windows.Controls.Image
                {
                    Source = ToImageSource(SystemIcons.Error),
                    Width = 16,
                    Height = 16,
                    Stretch = System.Windows.Media.Stretch.Uniform
                }));
                inlines.Inlines.Add(" ");
                inlines.Inlines.Add("The operation ");
                inlines.Inlines.Add(new Underline(new Run("has failed")));
                // One failed instance of types "A" and "B", with no failed rooms, reads " on the
                // instance of the types "A", "B".".
                inlines.Inlines.Add($" on the instance{(IsInstanceReferencePlural ? "s" : string.Empty)}{ArticleReference}{RoomReference}.");
                yield return inlines;
            }
        }

        public bool IsInstanceReferencePlural
        {
            // Zero also reads as plural and gives "instances".
            get { return dataModel.FailedExternalInstances.Count() != 1; }
        }

        public string ArticleReference
        {
            get
            {
                // Aggregate would throw on an empty sequence, and the Any check prevents that.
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
                // HideRoomInfo drops the room list even when rooms failed.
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
            get { return dataModel.CompleteNote; }
        }
    }
}
