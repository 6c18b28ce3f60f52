/*
 * Builds a shortened version of the base diff for a quick preview. Every DELETE and INSERT diff is
 * kept whole. Other diffs survive only as context beside a change, trimmed to MaxPreviewLength
 * characters with an ellipsis on the cut side. Unchanged text with no change on either side is
 * dropped. An empty result becomes one localized "no difference" note in parentheses.
 */
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public class LogDialogContextDiffViewModel : LogDialogDiffViewModel
    {
        private const int MaxPreviewLength = 20;
        private const string Ellipse = "...";

        public LogDialogContextDiffViewModel(string oldValue, string newValue) : base(oldValue, newValue)
        {
        }

        protected override IEnumerable<Diff> GetDiffs()
        {
            var diffs = base.GetDiffs();
            var list = new List<Diff>();
            for (var i = 0; i < diffs.Count(); i++)
            {
                // unchanged is true for DELETE and INSERT diffs, which are the ones kept in full.
                Func<Diff, bool> unchanged = x => x.operation == Operation.DELETE || x.operation == Operation.INSERT;

                var centerDiff = diffs.ElementAt(i);
                // Positions before the first diff and after the last diff count as empty EQUAL
                // diffs, so they never count as a change.
                var prevDiff = i - 1 >= 0 ? diffs.ElementAt(i - 1) : new Diff(Operation.EQUAL, string.Empty);
                var nextDiff = i + 1 < diffs.Count() ? diffs.ElementAt(i + 1) : new Diff(Operation.EQUAL, string.Empty);

                if (unchanged(centerDiff))
                {
                    list.Add(centerDiff);
                }
                else if (unchanged(prevDiff) && unchanged(nextDiff))
                {
                    // Text between two changes keeps 20 characters from each end, with a newline
                    // between them, while text of 20 characters or fewer stays whole.
                    if (centerDiff.text.Length > MaxPreviewLength)
                    {
                        list.Add(new Diff(Operation.EQUAL, this.EllipsizeEnd(centerDiff.text)));
                        list.Add(new Diff(Operation.EQUAL, "\n"));
                        list.Add(new Diff(Operation.EQUAL, this.EllipsizeBeginning(centerDiff.text)));
                    }
                    else
                    {
                        list.Add(centerDiff);
                    }
                }
                else if (unchanged(prevDiff))
                {
                    list.Add(new Diff(Operation.EQUAL, this.EllipsizeEnd(centerDiff.text)));
                }
                else if (unchanged(nextDiff))
                {
                    // Context before a change keeps its end: the 30-character "The quick brown fox
                    // jumps over" followed by a DELETE becomes "...brown fox jumps over".
                    list.Add(new Diff(Operation.EQUAL, this.EllipsizeBeginning(centerDiff.text)));
                }
            }

            if (!list.Any())
            {
                list.Add(new Diff(Operation.EQUAL, "(" + Language.Language.GetLang("LANG_NO_DIFF") + ")"));
            }

            return list;
        }

        private string EllipsizeBeginning(string text)
        {
            if (text.Length < MaxPreviewLength)
            {
                return text;
            }
            else
            {
                return Ellipse + text.Substring(text.Length - MaxPreviewLength, MaxPreviewLength);
            }
        }

        private string EllipsizeEnd(string text)
        {
            if (text.Length < MaxPreviewLength)
            {
                return text;
            }
            else
            {
                return text.Substring(0, MaxPreviewLength) + Ellipse;
            }
        }
    }
}
