/*
 * Holds the rows read from a SettingsTable as row view models and raises events when the user
 * wants to edit or delete the selection or picks a row. When the table has a position column, a
 * position view model gets callbacks for the rows and the selection plus the column index, and its
 * reordered list replaces Rows. Reload reads all rows anew, and Refresh pushes change notices to
 * each row, the row list and the position view model. NormalizeRow keeps a new row's position
 * above all existing ones.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torvoza.MVVM;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsTableViewModel : ViewModelBase<SettingsTableView>
    {
        private readonly SettingsTable mapping;
        private SettingsRowViewModel selection;
        private string helpText;
        public event Action Edit;
        public event Action Delete;

        public event Action<SettingsRow> SelectionChanged;
 
        public SettingsTableViewModel(SettingsTable mapping, string helpText = null)
            : base(SettingsTableView.FromMapping(mapping))
        {
            View.DoubleClick += View_DoubleClick;
            View.Delete += View_Delete;
            this.mapping = mapping;
            

            HelpText = helpText ?? string.Empty;

            if (mapping.Columns.Any(x => x.IsA<PositionSettingsColumn>()))
            {
                var positionIdx = mapping.Columns.ToList().IndexOf(
                    mapping.Columns.First(x => x.IsA<PositionSettingsColumn>()));
                
                // Rows and Selection are passed as lambdas, so the position model sees the current
                // values even after Rows is replaced.
                Position = new SettingsTablePositionViewModel(new SettingsTablePositionView(), () => Rows, () => Selection, positionIdx);

                Position.ListChanged += list =>
                                            {
                                                // A reordered list replaces the collection rather
                                                // than being applied in place, so Refresh must
                                                // notify bindings.
                                                Rows = new ObservableCollection<SettingsRowViewModel>(list);
                                                Refresh();
                                            };
            }

            // Rows is null until Reload fills it here.
            Reload();
        }

        public SettingsTablePositionViewModel Position { get; private set; }

        public string HelpText
        {
            get { return helpText; }
            set
            {
                helpText = value;
                Notify(() => HelpText);
            }
        }

        public System.Windows.Visibility HelpTextVisibility
        {
            get
            {
                return string.IsNullOrWhiteSpace(HelpText) ? 
                    System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        public SettingsRowViewModel Selection
        {
            get { return selection; }
            set
            {
                selection = value;
                // SelectionChanged is raised only for a non-null selection and without a null
                // check, so a handler must be attached first.
                if (value != null)
                {
                    SelectionChanged(selection.Row);
                }

                if (Position != null)
                {
                    Position.Refresh();
                }
            }
        }

        public ObservableCollection<SettingsRowViewModel> Rows { get; private set; }

        public bool IsDirty
        {
            // Any row that is not Default makes the table dirty, including rows only marked
            // Deleted.
            get { return Rows.Any(x => x.Row.State != SettingsRowState.Default); }
        }

        public SettingsRow NormalizeRow(SettingsRow newRow)
        {
            // Max throws on an empty sequence, so with no rows the new row is returned unchanged.
            if (!Rows.Any()) return newRow;

            foreach (var column in mapping.Columns)
            {
                if (column.IsA<PositionSettingsColumn>())
                {
                    var colIndex = mapping.Columns.ToList().IndexOf(column);

                    // Positions are parsed with Convert.ToInt32; with positions 1, 2 and 5, max is
                    // 5, and a new row at 0 is moved to 6, while one at 7 keeps 7.
                    var max = Rows.Select(x => x.Row).Select(x => x.Values.ElementAt(colIndex))
                        .Select(x => Convert.ToInt32(x)).Max();

                    if (Convert.ToInt32(newRow.Values.ElementAt(colIndex)) <= max)
                    {
                        var newVals = newRow.Values.ToList();
                        newVals[colIndex] = (max + 1).ToString();
                        newRow.Edit(newVals);
                        // The row is marked New after the edit, so the page's save uses the insert
                        // persister for it.
                        newRow.MarkAsNew();
                    }
                }
            }

            return newRow;
        }

        public void Reload()
        {
            Rows = new ObservableCollection<SettingsRowViewModel>(
                mapping.Read().Select(x => new SettingsRowViewModel(x)));

            Refresh();
        }

        public void Refresh()
        {
            foreach (var row in Rows)
            {
                row.Refresh();
            }

            Notify(() => Rows);

            if (Position != null)
            {
                Position.Refresh();
            }
        }

        public void Add(SettingsRow row)
        {
            Rows.Add(new SettingsRowViewModel(row));
            Notify(() => Rows);
        }

        public void Remove(SettingsRow row)
        {
            // Rows are matched by reference, and unlike Add no Rows notice is raised; the page's
            // delete calls Refresh afterwards.
            Rows.RemoveAll(x => x.Row == row);
        }

        private void View_DoubleClick()
        {
            // Edit and Delete are raised only when a row is selected.
            if (Selection != null)
            {
                Edit();
            }
        }

        private void View_Delete()
        {
            if (Selection != null)
            {
                Delete();
            }
        }
    }
}
