/*
 * Imports each system that the user marked as included and that has a classification, inside one
 * transaction on the project's raw connection. Each system runs its own Import with a shared
 * logger, and then each is marked with the outcome. If any error was logged, everything is rolled
 * back and the warning text is shown. Only a clean run commits, shows a summary of imported and
 * updated counts, closes the import window and clears the IFC cache.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Tida.IfcImport.ViewModel;
using Torvoza.Edm.IfcClasses;
using Npgsql;
using System;
using Action = System.Action;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;

namespace Torvoza.Galtenix.Tida.IfcImport.Command
{
    class ImportSystemsCommand : ICommand
    {
        private IEnumerable<SystemViewModel> systems;
        private Project project;
        private TidaImportViewModel importVM;
        public ImportSystemsCommand(TidaImportViewModel importVM, IEnumerable<SystemViewModel> systems, Project project)
        {
            this.importVM = importVM;
            this.systems = systems;
            this.project = project;
        }
        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// CanExecute always returns true, so nothing needs this event, and its accessors keep no
        /// handlers.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public void Execute(object parameter)
        {
            TdbManager tdb = (TdbManager)project.TdbManager;
            TidaImportLogger logger = this.Logger = new TidaImportLogger();

           var npgSqlTransaction = project.RawConnection.BeginTransaction();

           try
            {
                // A failed Import does not stop the loop; it is logged as an error, so the
                // remaining systems still run, but the whole batch is later rolled back.
                foreach (SystemViewModel sysVM in this.systems.Where(s => s.IsIncluded && s.Classification != null))
                {
                    if (!sysVM.Import(logger))
                        logger.LogErr(string.Format(Language.Language.GetLang("LANG_IMPORT_OF_SYSTEM_FAILED"), sysVM.Name));
                }
            }
            catch (Exception e)
            {
                npgSqlTransaction.Rollback();
                var exeptionWrapper = new ApplicationException("Fatal error importing from IFC to TIDA", e);

                // The wrapped exception is posted to the current thread's dispatcher, so it
                // surfaces there after Execute has returned rather than inside the command call.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { throw exeptionWrapper; }));
                return;
            }

           // Success means the logger counted zero errors; warnings alone still allow a commit.
           bool imported = logger.NoErrors == 0;

            // Set import status
            foreach (SystemViewModel sysVM in this.systems.Where(s => s.IsIncluded && s.Classification != null))
                sysVM.SetImportStatus(imported);

            if (!imported)
            {
                npgSqlTransaction.Rollback();
                MessageBox.Show(logger.GetWarningMessage(Language.Language.GetLang("LANG_IMPORT_FAILED")));
                return;
            }

            npgSqlTransaction.Commit();

            string summary = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_SYSTEM_IMPORT_SUMMARY"), logger.NoSystemsImported, logger.NoComponentsImported, logger.NoComponentsUpdated);
            if (logger.NoWarnings > 0)
                MessageBox.Show(logger.GetWarningMessage("{0}\n\n".FormatWith(summary)));
            else
                MessageBox.Show(summary);

            importVM.CloseWindow();
            ((TdbManager)project.TdbManager).ClearIfcCache();
        }
        private TidaImportLogger Logger { get; set; }

        #endregion

    }
}
