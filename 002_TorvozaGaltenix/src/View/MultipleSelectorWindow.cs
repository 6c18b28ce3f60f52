using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Dialog with a check box per item of the view model's Items (Selected, Label) and the view
    /// model's commands: select all, deselect all, restore defaults, save as default, OK (CloseCommand)
    /// and Cancel (CancelCommand).
    /// </summary>
    public class MultipleSelectorWindow : Window
    {
        public MultipleSelectorWindow()
        {
            SetBinding(TitleProperty, new Binding("WindowTitle"));
            Width = 360;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var items = new ItemsControl();
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(ToggleButtonIsChecked(), new Binding("Selected") { Mode = BindingMode.TwoWay });
            check.SetBinding(ContentControl.ContentProperty, new Binding("Label"));
            check.SetValue(MarginProperty, new Thickness(2));
            items.ItemTemplate = new DataTemplate { VisualTree = check };

            var buttons = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(CommandButton("Select all", "SelectAllCommand"));
            buttons.Children.Add(CommandButton("Deselect all", "DeSelectAllCommand"));
            buttons.Children.Add(CommandButton("Restore defaults", "RestoreDefaultsCommand"));
            buttons.Children.Add(CommandButton("Save as default", "SaveAsDefaultCommand"));
            Button ok = CommandButton("OK", "CloseCommand");
            ok.IsDefault = true;
            buttons.Children.Add(ok);
            buttons.Children.Add(CommandButton("Cancel", "CancelCommand"));

            var panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new ScrollViewer { Content = items, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;
        }

        private static DependencyProperty ToggleButtonIsChecked()
        {
            return System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;
        }

        private static Button CommandButton(string text, string commandPath)
        {
            var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4, 0, 0, 4) };
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return button;
        }
    }
}
