/*
 * Turns the diff between an old string and a new string into formatted WPF text runs and hands
 * them to a LogDialogDiffRow, which it creates and binds to itself. The virtual GetDiffs supplies
 * the diff pieces, and each piece is mapped to a Run styled by its operation.
 */
using Torvoza.Galtenix.View.LogDialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public partial class LogDialogDiffViewModel : ILogRow
    {
        private const int TOO_SHORT_THRESHOLD = 5;

        private readonly string oldValue;
        private readonly string newValue;
        private readonly LogDialogDiffRow view;

        /// <summary>
        /// Holds factories rather than shared Run objects, because a WPF inline can belong to only
        /// one parent, so every piece needs its own Run. Deletions are red with a red
        /// strikethrough, insertions sit on light green and equal text is plain.
        /// </summary>
        private readonly IDictionary<Operation, Func<Run>> transformationMap = new Dictionary<Operation, Func<Run>>
        {
            { Operation.DELETE, () => new Run()
            {
                Foreground = new SolidColorBrush(Colors.Red),
                TextDecorations = new TextDecorationCollection()
                {
                    new TextDecoration()
                    {
                        Location = TextDecorationLocation.Strikethrough,
                        Pen = new System.Windows.Media.Pen(new SolidColorBrush(Colors.Red), 1)
                    }
                }
            } },
            { Operation.EQUAL, () => new Run() { } },
            { Operation.INSERT, () => new Run()
            {
                Background = new SolidColorBrush(Colors.LightGreen)
            } },
        };

        public LogDialogDiffViewModel(string oldValue, string newValue)
        {
            this.view = new LogDialogDiffRow();
            this.oldValue = oldValue;
            this.newValue = newValue;

            this.view.SetRuns(this.Runs);
            this.view.DataContext = this;
        }

        public UserControl View => this.view;

        private IEnumerable<Run> Runs => this.GetDiffs().Select(this.ToRun);

        private Run ToRun(Diff diff)
        {
            // An operation missing from the map would throw KeyNotFoundException.
            var run = this.transformationMap[diff.operation].Invoke();
            run.Text = diff.text;
            return run;
        }
    }
}
