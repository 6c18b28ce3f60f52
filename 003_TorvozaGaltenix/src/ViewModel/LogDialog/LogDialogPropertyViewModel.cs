/*
 * Pairs a label and a value with a new LogDialogPropertyRow whose DataContext is this object, so
 * the row can bind to both read-only properties.
 */
using Torvoza.Galtenix.View.LogDialog;
using System.Windows.Controls;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public class LogDialogPropertyViewModel : ILogRow
    {
        public LogDialogPropertyViewModel(string label, string value)
        {
            View = new LogDialogPropertyRow();

            Label = label;
            Value = value;

            View.DataContext = this;
        }

        public UserControl View { get; private set; }
        public string Label { get; private set; }
        public string Value { get; private set; }
    }
}
