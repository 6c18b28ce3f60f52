/*
 * Holds the currently shown log record and offers it to its LogDialogView as diff and value rows.
 * Every row property builds a new view model, and with it a new control, on each read, and returns
 * null while no record is set.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.View.LogDialog;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public class LogDialogViewModel : ViewModelBase
    {
        private LogRecordNew model;

        public LogDialogViewModel(LogDialogView view)
        {
            View = view;
            View.DataContext = this;
        }

        public bool IsEnabled => model != null;

        public LogDialogView View { get; private set; }
        
        public LogDialogContextDiffViewModel QuickDiff => model == null ? null : new LogDialogContextDiffViewModel(model.OldValue, model.NewValue);
        public LogDialogDiffViewModel FullDiff => model == null ? null : new LogDialogDiffViewModel(model.OldValue, model.NewValue);

        public LogDialogPropertyViewModel OldValue => model == null ? null : new LogDialogPropertyViewModel("", model.OldValue);
        public LogDialogPropertyViewModel NewValue => model == null ? null : new LogDialogPropertyViewModel("", model.NewValue);

        /// <summary>
        /// Notifying each property makes bindings read it again, which builds fresh rows for the
        /// new record, and passing null turns IsEnabled false.
        /// </summary>
        public void SetLogRecord(LogRecordNew model)
        {
            this.model = model;

            Notify(() => QuickDiff);
            Notify(() => FullDiff);
            Notify(() => OldValue);
            Notify(() => NewValue);

            Notify(() => IsEnabled);
        }
    }
}
