/*
 * Builds list views of level rows in code: a button bar over a GridView list whose rows come from
 * the data context's LevelItemVMs. The columns are not fixed. _BuildColumns makes them from the
 * data context's ColumnDefinitions whenever the data context changes, or when the bound view model
 * raises PropertyChanged for ColumnDefinitions. Each column writes the width the user gives it
 * back into its definition. The two subclasses append their own controls to the protected button
 * bar after the base constructor has filled it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Torvoza.Wpf.Controls;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// WPF view of a main area view model (RoomLevelAreaViewModel, ZoneTypeDetailViewModel — its
    /// DataContext): a button bar (refresh: BuildLevelItemVMsCommand, save: SaveCommand while
    /// IsNotReadOnly) over the rows LevelItemVMs, one column per included definition of
    /// ColumnDefinitions (bound by its path, in CurrentPosition order); a row's IsSelected follows
    /// the list's selection. The columns are made again when the view model reports
    /// ColumnDefinitions changed (IFC columns shown or hidden).
    /// </summary>
    public class LevelItemAreaControl : UserControl
    {
        protected StackPanel oButtonBar;
        protected ListView oListView;
        /// <summary>
        /// The view model whose PropertyChanged this control listens to. It is kept so the handler
        /// can be removed when the data context changes.
        /// </summary>
        protected INotifyPropertyChanged oBoundViewModel;

        public LevelItemAreaControl()
        {
            oButtonBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(4) };
            var oRefresh = new Button { Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_REFRESH"), Margin = new Thickness(0, 0, 4, 0), Padding = new Thickness(6, 1, 6, 1) };
            oRefresh.SetBinding(Button.CommandProperty, new Binding("BuildLevelItemVMsCommand"));
            var oSave = new Button { Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), Margin = new Thickness(0, 0, 4, 0), Padding = new Thickness(6, 1, 6, 1) };
            oSave.SetBinding(Button.CommandProperty, new Binding("SaveCommand"));
            // Save is enabled only while the view model's IsNotReadOnly is true.
            oSave.SetBinding(UIElement.IsEnabledProperty, new Binding("IsNotReadOnly"));
            oButtonBar.Children.Add(oRefresh);
            oButtonBar.Children.Add(oSave);

            // Extended selection lets several rows be selected with Ctrl and Shift. The GridView
            // starts without columns.
            oListView = new ListView { View = new GridView(), SelectionMode = SelectionMode.Extended };
            oListView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("LevelItemVMs"));
            var oRowStyle = new Style(typeof(ListViewItem));
            // Each row's IsSelected is bound both ways. Selecting rows in the list sets the row
            // view models' IsSelected, and setting it in a view model selects its row. FontWeight
            // also comes from the row view model.
            oRowStyle.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            oRowStyle.Setters.Add(new Setter(Control.FontWeightProperty, new Binding("FontWeight")));
            oListView.ItemContainerStyle = oRowStyle;

            var oPanel = new DockPanel();
            DockPanel.SetDock(oButtonBar, Dock.Top);
            oPanel.Children.Add(oButtonBar);
            // The list is added last so it fills the space left under the button bar.
            oPanel.Children.Add(oListView);
            Content = oPanel;

            // Every new data context rewires the listener and rebuilds the columns. A data context
            // that is not INotifyPropertyChanged still gets columns, just without change
            // notifications.
            DataContextChanged += (s, e) => _BindViewModel(e.NewValue as INotifyPropertyChanged);
        }

        protected virtual void _BindViewModel(INotifyPropertyChanged oViewModel)
        {
            // Unsubscribing first means a previous view model can no longer rebuild this control's
            // columns.
            if (oBoundViewModel != null)
                oBoundViewModel.PropertyChanged -= _ViewModelPropertyChanged;
            oBoundViewModel = oViewModel;
            if (oBoundViewModel != null)
                oBoundViewModel.PropertyChanged += _ViewModelPropertyChanged;
            // Runs even when the new view model is null, which leaves the grid with no columns.
            _BuildColumns();
        }

        protected virtual void _ViewModelPropertyChanged(object oSender, PropertyChangedEventArgs e)
        {
            // Only these two property names matter. A LevelItemVMs change refreshes the list's
            // items.
            if (e.PropertyName == "ColumnDefinitions")
                _BuildColumns();
            else if (e.PropertyName == "LevelItemVMs")
                oListView.Items.Refresh();
        }

        protected virtual void _BuildColumns()
        {
            var oGrid = (GridView)oListView.View;
            oGrid.Columns.Clear();
            // ColumnDefinitions is read by reflection, so any data context type with such a
            // property works. If it is missing, null or of another type, the grid stays empty
            // after the Clear above.
            var oDefinitions = DataContext == null ? null : DataContext.GetType().GetProperty("ColumnDefinitions")?.GetValue(DataContext) as GridListViewColumnDefinitionCollection;
            if (oDefinitions == null)
                return;
            var aSorted = new System.Collections.Generic.List<GridListColumnDefinition>(oDefinitions);
            // Columns follow CurrentPosition, not their order in the collection, so positions 2,
            // 0, 1 appear as 0, 1, 2. List.Sort is not stable, so equal positions have no fixed
            // order.
            aSorted.Sort((a, b) => a.CurrentPosition.CompareTo(b.CurrentPosition));
            foreach (GridListColumnDefinition oDefinition in aSorted)
            {
                // Definitions switched off in the column editor get no column.
                if (!oDefinition.IsIncluded)
                    continue;
                var oColumn = new GridViewColumn
                {
                    Header = new TextBlock { Text = oDefinition.Label, ToolTip = oDefinition.HelpText },
                    DisplayMemberBinding = new Binding(oDefinition.BindingPath),
                    Width = oDefinition.CurrentWidth > 0 ? oDefinition.CurrentWidth : oDefinition.DefaultWidth
                };
                // A stored width above 0 wins over the default, so CurrentWidth 0 with
                // DefaultWidth 80 gives 80. GridViewColumn implements INotifyPropertyChanged
                // explicitly, hence the cast. The handler copies the rendered width back, cut to
                // an int, so 120.7 is stored as 120.
                GridListColumnDefinition oDef = oDefinition;
                ((INotifyPropertyChanged)oColumn).PropertyChanged += (s, e) =>
                {
                    // A width the user drags is kept in the definition, which the window's saver stores.
                    if (e.PropertyName == "ActualWidth" || e.PropertyName == "Width")
                        oDef.CurrentWidth = (int)oColumn.ActualWidth;
                };
                oGrid.Columns.Add(oColumn);
            }
        }
    }

    /// <summary>The room level area page (RoomLevelAreaWindow): the level rows with their areas.</summary>
    public class RoomLevelAreaControl : LevelItemAreaControl
    {
        /// <summary>
        /// The base constructor has already put Refresh and Save in the button bar, so these
        /// controls follow them.
        /// </summary>
        public RoomLevelAreaControl()
        {
            // The function structure depth that is shown, and whether the project row is listed.
            var oDepth = new ComboBox { MinWidth = 140, Margin = new Thickness(8, 0, 4, 0) };
            oDepth.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("FunctionStructureNames"));
            // Both bindings are two-way, so picking a depth or ticking the box writes straight
            // back to the view model.
            oDepth.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedFunctionStructureName") { Mode = BindingMode.TwoWay });
            var oTopItem = new CheckBox { Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"), VerticalAlignment = VerticalAlignment.Center };
            oTopItem.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("ShowRoomLevelTopItem") { Mode = BindingMode.TwoWay });
            oButtonBar.Children.Add(oDepth);
            oButtonBar.Children.Add(oTopItem);
        }
    }

    /// <summary>The zone type page (ZoneTypeDetailWindow): the zone type row and its zones.</summary>
    public class ZoneTypeDetailControl : LevelItemAreaControl
    {
        public ZoneTypeDetailControl()
        {
            var oEdit = new Button { Content = Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP"), Padding = new Thickness(6, 1, 6, 1) };
            oEdit.SetBinding(Button.CommandProperty, new Binding("EditRfpElementsCommand"));
            // Visibility comes from the view model, which can hide the button entirely. The bound
            // value must be a Visibility.
            oEdit.SetBinding(UIElement.VisibilityProperty, new Binding("EditButtonVisibility"));
            oButtonBar.Children.Add(oEdit);
        }
    }
}
