/*
 * Builds a table view for a settings mapping and relays user actions to listeners. FromMapping
 * adds one grid column per non-hidden mapping column via GetColumnFor, which binds each cell to
 * the row's value at that column's position in the mapping. Double-click and Return raise
 * DoubleClick, Delete raises Delete, and ResetFocus returns keyboard focus to the selected row.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows;

using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.MVVM;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Settings.View
{
    public partial class SettingsTableView : UserControl, IView
    {
        #region Events

        public event Action DoubleClick;
        public event Action Delete;

        #endregion

        public SettingsTableView()
        {
            InitializeComponent();
        }

        public static SettingsTableView FromMapping(SettingsTable mapping)
        {
            var view = new SettingsTableView();

            // i counts every mapping column, hidden ones too, and is passed as the binding index
            // so cells stay aligned with row values; with a hidden second column, the third column
            // still binds to index 2.
            for (int i = 0; i < mapping.Columns.Count(); i++)
            {
                if (!mapping.Columns.ElementAt(i).IsA<HiddenSettingsColumn>())
                {
                    view.tableGrid.Columns.Add(view.GetColumnFor(mapping.Columns.ElementAt(i), i));
                }
            }

            return view;
        }

        public GridViewColumn GetColumnFor(ISettingsColumn column, int index)
        {
            var gridView = new GridViewColumn();
            const string space = "  ";
            // NaN width lets the column size itself to its content.
            gridView.Width = double.NaN;
            var headerElement = new TextBlock();
            headerElement.Text = space + Torvoza.Galtenix.Language.Language.GetLang(column.ColumnLabel) + space;

            if (!string.IsNullOrWhiteSpace(column.HelpText))
            {
                headerElement.ToolTip = Torvoza.Galtenix.Language.Language.GetLang(column.HelpText);
            }

            gridView.Header = headerElement;

            var cellTemplate = new DataTemplate();
            FrameworkElementFactory contentView;

            // Boolean columns get a disabled checkbox bound to ValuesToBool[index]; any other type
            // gets a text block bound to Values[index], such as Values[3] for index 3.
            if (column.DataType != System.Data.DbType.Boolean)
            {
                contentView = new FrameworkElementFactory(typeof(TextBlock));
                contentView.SetBinding(TextBlock.TextProperty, new Binding("Values[" + index + "]"));
            }
            else
            {
                contentView = new FrameworkElementFactory(typeof(CheckBox));
                contentView.SetBinding(CheckBox.IsCheckedProperty, new Binding("ValuesToBool[" + index + "]"));
                contentView.SetValue(IsEnabledProperty, false);
            }

            cellTemplate.VisualTree = contentView;
            gridView.CellTemplate = cellTemplate;

            return gridView;
        }

        public void ResetFocus()
        {
            try {
                // Any exception from finding or focusing the selected row's container is
                // swallowed, leaving focus as it was.
                Keyboard.Focus((ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(listView.SelectedIndex));
            }
            catch {
                // no items
            }
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoubleClick();
        }

        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoubleClick();
            }
            if (e.Key == Key.Delete)
            {
                Delete();
            }
        }
    }
}
