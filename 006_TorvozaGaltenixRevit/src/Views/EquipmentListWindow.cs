using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The equipment list of one room (over RoomEquipmentListViewModel): a row per item with its
    /// planned and modelled counts, the selected row's context menu, refresh, synchronize, update
    /// galteNix and close. Built in code: its markup is missing from the repository.
    /// </summary>
    public class EquipmentListWindow : Window
    {
        public EquipmentListWindow()
        {
            Title = "Room equipment";
            Width = 900;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var view = new GridView();
            foreach (var column in new[] { new[] { "Item", "GaltenixArticleLable" }, new[] { "Name", "GaltenixArticleName" }, new[] { "Status", "GaltenixStatusLable" },
                new[] { "Planned", "GrossCount" }, new[] { "Modelled", "ModelCountTotal" }, new[] { "Difference", "DiffGrossModeledCount" }, new[] { "Comments", "GaltenixOccurrencesComments" } })
                view.Columns.Add(new GridViewColumn { Header = column[0], DisplayMemberBinding = new Binding(column[1]) });
            var list = new ListView { View = view };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Equipment"));
            var menu = new ContextMenu();
            menu.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("PlacementTarget.SelectedItem.ContextMenuItems") { RelativeSource = RelativeSource.Self });
            list.ContextMenu = menu;

            var progress = new TextBlock { Margin = new Thickness(0, 4, 0, 0) };
            progress.SetBinding(TextBlock.TextProperty, new Binding("ProgressText"));
            var buttons = new WrapPanel { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(CommandButton("Refresh", "RefreshCommand"));
            buttons.Children.Add(CommandButton("Synchronize", "SyncAllDataCommand"));
            buttons.Children.Add(CommandButton("Update galteNix", "UpdateAllGaltenixCommand"));
            buttons.Children.Add(CommandButton("Close", "CloseCommand"));

            var panel = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel.SetDock(progress, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(progress);
            panel.Children.Add(list);
            Content = panel;
        }

        private static Button CommandButton(string text, string commandPath)
        {
            var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4, 0, 0, 4) };
            button.SetBinding(ButtonBase.CommandProperty, new Binding(commandPath));
            return button;
        }
    }
}
