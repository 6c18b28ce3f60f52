/*
 * Builds, entirely in code, a list of check boxes over the data context's Columns, one per column
 * showing its Label with HelpText as tool tip, with a Reset button bound to ResetCommand under the
 * list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Wpf.Controls
{
    /// <summary>
    /// WPF view of GridListViewColumnEditorViewModel (its DataContext): the columns as a list of
    /// check boxes (label, help text as tool tip) and a Reset button.
    /// </summary>
    public class GridListViewColumnEditorControl : UserControl
    {
        public GridListViewColumnEditorControl()
        {
            // The item template is built with FrameworkElementFactory, so each row gets its own
            // check box whose bindings resolve against that row's column object.
            var oCheckBox = new FrameworkElementFactory(typeof(CheckBox));
            oCheckBox.SetBinding(ContentControl.ContentProperty, new Binding("Label"));
            oCheckBox.SetBinding(FrameworkElement.ToolTipProperty, new Binding("HelpText"));
            // Two-way, so ticking a box writes IsIncluded back to the column.
            oCheckBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("IsIncluded") { Mode = BindingMode.TwoWay });
            var oList = new ListBox { ItemTemplate = new DataTemplate { VisualTree = oCheckBox } };
            oList.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Columns"));
            var oReset = new Button { Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_RESET"), HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 4, 0, 0) };
            oReset.SetBinding(Button.CommandProperty, new Binding("ResetCommand"));
            var oPanel = new DockPanel { Margin = new Thickness(4) };
            DockPanel.SetDock(oReset, Dock.Bottom);
            // Reset is added and docked before the list because the DockPanel's last child fills
            // the remaining space.
            oPanel.Children.Add(oReset);
            oPanel.Children.Add(oList);
            Content = oPanel;
        }
    }
}
