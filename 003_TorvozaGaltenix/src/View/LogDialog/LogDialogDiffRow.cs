using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Torvoza.Galtenix.View.LogDialog
{
    /// <summary>
    /// One diff shown as a wrapped text of coloured runs.
    /// </summary>
    public class LogDialogDiffRow : UserControl
    {
        private readonly TextBlock text = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public LogDialogDiffRow()
        {
            Content = text;
        }

        /// <summary>
        /// Replaces the shown runs.
        /// </summary>
        public void SetRuns(IEnumerable<Run> runs)
        {
            text.Inlines.Clear();
            text.Inlines.AddRange(runs);
        }
    }
}
