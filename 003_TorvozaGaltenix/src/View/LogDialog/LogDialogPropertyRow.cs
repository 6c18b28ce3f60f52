using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Galtenix.View.LogDialog
{
    /// <summary>
    /// One labelled value (Label, Value of the bound view model).
    /// </summary>
    public class LogDialogPropertyRow : UserControl
    {
        public LogDialogPropertyRow()
        {
            var panel = new DockPanel();
            var label = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(0, 0, 5, 0) };
            label.SetBinding(TextBlock.TextProperty, new Binding("Label"));
            DockPanel.SetDock(label, Dock.Left);
            var value = new TextBlock { TextWrapping = TextWrapping.Wrap };
            value.SetBinding(TextBlock.TextProperty, new Binding("Value"));
            panel.Children.Add(label);
            panel.Children.Add(value);
            Content = panel;
        }
    }
}
