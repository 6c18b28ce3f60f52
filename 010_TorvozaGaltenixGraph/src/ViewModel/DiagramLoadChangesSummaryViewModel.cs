/*
 * Backs a dialog that shows a caller-supplied list of strings and closes on command. The
 * collection is kept by reference, so later changes to it appear in the view.
 */
using System.Collections.ObjectModel;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    internal class DiagramLoadChangesSummaryViewModel : ViewModelBase
    {
        public DiagramLoadChangesSummaryViewModel(ObservableCollection<string> diagramChanges)
        {
            this.DiagramChanges = diagramChanges;

            this.CloseCommand = new DelegateCommand(Close);
        }

        public DelegateCommand CloseCommand { get; private set; }

        public ObservableCollection<string> DiagramChanges { get; private set; }

        /// <summary>
        /// Delegates to the parameterless Close overload.
        /// </summary>
        private void Close(object param)
        {
            this.Close();
        }
    }
}
