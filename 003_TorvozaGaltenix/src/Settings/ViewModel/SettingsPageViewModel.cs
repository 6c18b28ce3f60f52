/*
 * Drives a settings page made of a table of rows loaded from a SettingsTable, add/edit/delete
 * controls, and save, undo and close actions from the view. Edits stay in memory as row states
 * (New, Edited, Deleted, Default) and are written only on save, where each row goes to the
 * persister chosen by its state inside one transaction. For every multi-select column the
 * persisters are wrapped with many-to-many persisters for that column. The fluent methods return
 * the same instance, so a page can be configured in one chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OctagaViewerInterface;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Torvoza.Galtenix.Settings.View;
using Torvoza.Galtenix.Settings.View.EditWidgets;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsPageViewModel : ViewModelBase<SettingsPageView>, IDetail
    {
        private readonly SettingsTable mapping;
        /// <summary>
        /// Maps each row state to the persister used for it on save; filled and wrapped in the
        /// constructor.
        /// </summary>
        private IDictionary<SettingsRowState, IPersister> persisters = new Dictionary<SettingsRowState, IPersister>();

        private SettingsRow selection;

        public SettingsPageViewModel(SettingsPageView view, SettingsTable mapping, IPersister insertPersister = null,
            IPersister updatePersister = null, IPersister deletePersister = null)
            : base(view)
        {
            Controls = new SettingsControlViewModel(new SettingsControlView());

            this.persisters[SettingsRowState.Default] = new NoopPersister();
            // A persister passed by the caller replaces the default one built from the mapping.
            this.persisters[SettingsRowState.Edited] = updatePersister ??
                                                       new DefaultUpdatePersister(mapping);
            this.persisters[SettingsRowState.Deleted] = deletePersister ??
                                                        new DefaultDeletePersister(mapping);
            this.persisters[SettingsRowState.New] = insertPersister ??
                                                    new DefaultInsertPersister(mapping);

            Controls.Add += Controls_Add;
            Controls.Edit += Controls_Edit;
            Controls.Delete += Controls_Delete;

            // By default every row may be deleted and no message is given.
            BeforeDelete = row => new Tuple<bool, string>(true, String.Empty);
            AfterSave = () => { };

            // After a save, the table is read again so the rows show stored data and their states
            // start over.
            View.Save += () =>
                             {
                                 SaveChanges();
                                 Table.Reload();
                             };
            View.Close += () => Close();
            View.Undo += View_Undo;

            Table = new SettingsTableViewModel(mapping);
            Table.Edit += Controls_Edit;
            Table.Delete += Controls_Delete;
            Table.SelectionChanged += Table_SelectionChanged;

            this.mapping = mapping;

            // First throws if there is no key column; the key column is passed to each
            // many-to-many persister.
            var projectIdColumn = this.mapping.Columns.First(x => x.IsA<KeySettingsColumn>());

            foreach (var column in this.mapping.Columns.Where(x => x.IsA<MultiSelectSettingsColumn>()))
            {
                // For delete, the link persister is listed before the existing one; for insert and
                // update it is listed after. With multi-select columns A and B, delete becomes
                // Composite(B-links, Composite(A-links, previous)).
                persisters[SettingsRowState.Deleted] = new CompositePersister(
                    new ManyToManyDeletePersister(this.mapping, projectIdColumn, column),
                    persisters[SettingsRowState.Deleted]);

                persisters[SettingsRowState.New] = new CompositePersister(
                    persisters[SettingsRowState.New],
                    new ManyToManyInsertPersister(this.mapping, projectIdColumn, column));

                persisters[SettingsRowState.Edited] = new CompositePersister(
                    persisters[SettingsRowState.Edited],
                    new ManyToManyUpdatePersister(this.mapping, projectIdColumn, column));
            }
        }

        /// <summary>
        /// Returns whether the row may be deleted, plus the message to show when it may not.
        /// </summary>
        public Func<SettingsRow, Tuple<bool, string>> BeforeDelete { get; private set; }

        public Action AfterSave { get; set; }

        public SettingsControlViewModel Controls { get; private set; }

        public SettingsTableViewModel Table { get; private set; }

        public bool IsDirty
        {
            get { return Table.IsDirty; }
        }

        public event Action Close;

        /// <summary>
        /// Setting the selection also turns the controls' selection-dependent state on or off.
        /// </summary>
        private SettingsRow Selection
        {
            get { return selection; }
            set
            {
                selection = value;
                Controls.HasSelection = value != null;
            }
        }

        public SettingsPageViewModel OnDelete(Func<SettingsRow, Tuple<bool, string>> predicate)
        {
            BeforeDelete = predicate;
            return this;
        }

        public void SaveChanges()
        {
            // All rows are persisted in one transaction, so a failure part way can be rolled back
            // as a whole.
            mapping.Connection.BeginTransaction();

            var success = true;

            foreach (var row in Table.Rows.Select(x => x.Row))
            {
                try
                {
                    // A false result or an exception stops the loop at the first failing row;
                    // later rows are not tried.
                    if (!persisters[row.State].Persist(row))
                    {
                        success = false;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Error(ex.Message);
                    success = false;
                    break;
                }
            }

            if (success)
            {
                // With a position column, positions are normalised after persisting, still inside
                // the transaction, and its result decides commit or rollback.
                if (mapping.Columns.Any(x => x.IsA<PositionSettingsColumn>()))
                {
                    var projectIdCol =
                        mapping.Columns.FirstOrDefault(
                            x => x.ColumnName == "project_id");

                    if (projectIdCol != null)
                    {
                        // The project id is that column's default value; single quotes are doubled
                        // for the SQL filter, so a'b becomes 'a''b', and null becomes an empty
                        // string.
                        var projectId = ((SettingsColumnDecorator)projectIdCol).As<DefaultValueSettingsColumn>().DefaultValue;

                        success = new PositionNormalizer(mapping, "project_id = '" + (projectId ?? string.Empty).Replace("'", "''") + "'").Normalize();
                    }
                    else
                    {
                        success = new PositionNormalizer(mapping, null).Normalize();
                    }
                }

            }

            if (mapping.Connection != null)
            {
                // Commit only when every row and the normalisation succeeded; otherwise everything
                // in the transaction is rolled back.
                if (success)
                {
                    mapping.Connection.Commit();
                }
                else
                {
                    mapping.Connection.Rollback();
                }
            }

            // AfterSave runs whether the save succeeded or not.
            AfterSave();
        }

        public SettingsPageViewModel OnSave(Action action)
        {
            AfterSave = action;
            return this;
        }

        public SettingsPageViewModel CanDeleteIf(Func<bool> canDeleteFunc)
        {
            // canDeleteFunc is evaluated once, when the page is configured; Hidden keeps the
            // button's layout space, unlike Collapsed in NoAdd.
            Controls.DeleteVisibility = canDeleteFunc() ? Visibility.Visible : Visibility.Hidden;
            return this;
        }

        public SettingsPageViewModel NoAdd()
        {
            Controls.AddVisibility = Visibility.Collapsed;
            return this;
        }

        public SettingsPageViewModel HelpText(string helpTextKey)
        {
            Table.HelpText = Language.Language.GetLang(helpTextKey);
            return this;
        }

        private void Controls_Edit()
        {
            var vm = new SettingsEditViewModel(new SettingsEditView(), mapping.Columns, Selection);
            // Committed dialog values are written into the selected row in memory; nothing is
            // stored until save.
            vm.Commit += x => Selection.Edit(x.ToList());

            WpfUtil.ShowDialog((System.Windows.Window)vm.View, vm, true);

            Table.View.ResetFocus();

            Notify(() => IsDirty);

            Table.Refresh();
        }

        private void Controls_Add()
        {
            // A new row is seeded in column order with each DefaultValue column's default and an
            // empty string for every other column.
            var row = new SettingsRow(mapping.Columns.Select(
                x => x.IsA<DefaultValueSettingsColumn>() ? ((SettingsColumnDecorator)x).As<DefaultValueSettingsColumn>().DefaultValue : string.Empty),
                SettingsRowState.New);

            // NormalizeRow moves a clashing position past the current highest one.
            row = Table.NormalizeRow(row);

            var vm = new SettingsEditViewModel(new SettingsEditView(), mapping.Columns, row);

            // The row joins the table only if the dialog commits; cancelling discards it.
            vm.Commit += x =>
                             {
                                 row.Edit(x.ToList());
                                 Table.Add(row);
                                 Notify(() => IsDirty);
                             };
            vm.ShowDialog();
        }

        private void Controls_Delete()
        {
            var foo = BeforeDelete(Selection);

            // A vetoed delete shows its message and returns before the confirmation prompt.
            if (!foo.Item1)
            {
                Error(foo.Item2);
                return;
            }

            if (AskForBool(Language.Language.GetLang("LANG_CONFIRM_DELETE_RECORD")))
            {
                // A New row was never stored, so it is simply removed; a stored row is only marked
                // Deleted and is handled by the delete persister on save.
                if (selection.State == SettingsRowState.New)
                {
                    Table.Remove(Selection);
                    Selection = null;
                }
                else
                {
                    Selection.MarkAsDeleted();
                }
            }

            Notify(() => IsDirty);

            Table.Refresh();
        }

        private void Table_SelectionChanged(SettingsRow obj)
        {
            Selection = obj;
        }

        private void View_Undo()
        {
            if (AskForBool(Language.Language.GetLang("LANG_CONFIRM_UNDO")))
            {
                // Undo drops every unsaved change by reading the table again from its source.
                Table.Reload();
                Notify(() => Table);
                Notify(() => IsDirty);
            }
        }
    }
}
