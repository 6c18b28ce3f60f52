/*
 * Shows a modal summary of a synchronization run: the change description and only those result
 * notes that carry exceptions. Both static Show overloads build the view model, block on
 * ShowDialog and then return the model. The overload that takes a description string uses a
 * private subclass that replaces the text from the changes object.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Torvoza.Galtenix.Addins.OccurrenceSync.View;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    public class SyncResultViewModel : ViewModelBase<SyncResultWindow>
    {
        private readonly ISyncChangesTemp changes;
        private readonly IList<ExceptionNote> resultNotes;
                
        public SyncResultViewModel(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes) : base(new SyncResultWindow())
        {
            this.changes = changes;
            // A sequence that is already a list is kept by reference. Any other sequence is
            // enumerated once into a list, so a lazy query is not re-run. A null sequence throws
            // here.
            this.resultNotes = resultNotes as IList<ExceptionNote> ?? resultNotes.ToList();
        }

        /// <summary>
        /// The filter is applied again on every enumeration. Only notes whose HasExceptions is true
        /// are shown.
        /// </summary>
        public IEnumerable<ExceptionNote> ExceptionNotes => resultNotes.Where(note => note.HasExceptions);
        public string Summary => "Operation results";
        public virtual string ChangesDescription => changes.Description;

        /// <summary>
        /// This subclass only overrides ChangesDescription with a caller-supplied string and keeps
        /// all other behaviour.
        /// </summary>
        private class SyncResultViewModelVariation : SyncResultViewModel
        {
            private readonly string changesDescription;

            public SyncResultViewModelVariation(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes, string changesDescription) : base(changes, resultNotes)
            {
                this.changesDescription = changesDescription;
            }

            public override string ChangesDescription => changesDescription;
        }

        public static SyncResultViewModel Show(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes)
        {
            var viewModel = new SyncResultViewModel(changes, resultNotes);
            // Blocks until the window closes, so the caller receives the model after the dialog is
            // dismissed.
            viewModel.View.ShowDialog();
            return viewModel;
        }

        public static SyncResultViewModel Show(ISyncChangesTemp changes, IEnumerable<ExceptionNote> resultNotes, string changesDescription)
        {
            var viewModel = new SyncResultViewModelVariation(changes, resultNotes, changesDescription);
            viewModel.View.ShowDialog();
            return viewModel;
        }
    }
}
