using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Galtenix.View.LogDialog
{
    /// <summary>
    /// Log record panel (WPF): the short diff on top, then the full diff and the old and new
    /// values, each the View of the row view model bound from LogDialogViewModel.
    /// </summary>
    public class LogDialogView : UserControl
    {
        public LogDialogView()
        {
            var panel = new StackPanel();
            foreach (var row in new[] { "QuickDiff", "FullDiff", "OldValue", "NewValue" })
            {
                var content = new ContentControl();
                content.SetBinding(ContentProperty, new Binding(row + ".View"));
                panel.Children.Add(content);
            }
            SetBinding(IsEnabledProperty, new Binding("IsEnabled"));
            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }
    }
}
