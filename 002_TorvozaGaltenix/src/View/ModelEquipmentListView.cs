using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Torvoza.Wpf.Controls;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The model equipment list of the add-ins (ArchiCAD and Revit): one row per item of the view
    /// model's Equipment, the included columns of its Columns (a column with a MethodName shows
    /// that method of the ObjectPath object called with the BindingPath), and the view model's
    /// refresh, update-all and close commands.
    /// </summary>
    public class ModelEquipmentListView : Window
    {
        private readonly ListView list = new ListView();

        public ModelEquipmentListView()
        {
            Title = "Model equipment";
            Width = 1000;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Equipment"));
            DataContextChanged += (sender, e) => BuildColumns();

            var buttons = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(CommandButton("Refresh", "RefreshCommand"));
            buttons.Children.Add(CommandButton("Update all", "UpdateAllGaltenixCommand"));
            buttons.Children.Add(CommandButton("Close", "CloseCommand"));

            var progress = new TextBlock { Margin = new Thickness(0, 4, 0, 0) };
            progress.SetBinding(TextBlock.TextProperty, new Binding("ProgressText"));

            var panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel.SetDock(progress, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(progress);
            panel.Children.Add(list);
            Content = panel;
        }

        private void BuildColumns()
        {
            var view = new GridView();
            var columnsProperty = DataContext == null ? null : DataContext.GetType().GetProperty("Columns");
            var columns = columnsProperty == null ? null : columnsProperty.GetValue(DataContext, null) as GridListViewColumnDefinitionCollection;
            if (columns != null)
            {
                foreach (GridListColumnDefinition column in columns.Where(c => c.IsIncluded).OrderBy(c => c.CurrentPosition))
                {
                    Binding binding = column.MethodName == null
                        ? new Binding(column.BindingPath)
                        : new Binding(column.ObjectPath ?? string.Empty) { Converter = new MethodCallConverter(column.MethodName), ConverterParameter = column.BindingPath };
                    view.Columns.Add(new GridViewColumn { Header = column.Label, DisplayMemberBinding = binding, Width = column.CurrentWidth > 0 ? column.CurrentWidth : column.DefaultWidth });
                }
            }
            list.View = view;
        }

        private static Button CommandButton(string text, string commandPath)
        {
            var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4, 0, 0, 4) };
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return button;
        }

        /// <summary>Calls the named one-argument method of the bound object with the converter parameter.</summary>
        private class MethodCallConverter : IValueConverter
        {
            private readonly string methodName;

            public MethodCallConverter(string methodName)
            {
                this.methodName = methodName;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var method = value == null ? null : value.GetType().GetMethod(methodName, new[] { typeof(string) });
                return method == null ? null : method.Invoke(value, new[] { parameter });
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
