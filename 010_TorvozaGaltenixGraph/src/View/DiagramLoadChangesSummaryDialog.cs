using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Galtenix.Graph.View
{
    /// <summary>
    /// Lists the changes made to a diagram while it loaded (rooms, functions and requirements
    /// that no longer exist and were taken out), with a close button. The DataContext is a
    /// DiagramLoadChangesSummaryViewModel (set by the dialog service).
    /// </summary>
    public class DiagramLoadChangesSummaryDialog : Window
    {
        public DiagramLoadChangesSummaryDialog()
        {
            Width = 520;
            Height = 320;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            DockPanel panel = new DockPanel { Margin = new Thickness(8) };

            Button close = new Button { Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_CLOSE"), MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0), IsCancel = true };
            close.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
            DockPanel.SetDock(close, Dock.Bottom);
            panel.Children.Add(close);

            ListBox changes = new ListBox();
            changes.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DiagramChanges"));
            panel.Children.Add(changes);

            Content = panel;
        }
    }
}
