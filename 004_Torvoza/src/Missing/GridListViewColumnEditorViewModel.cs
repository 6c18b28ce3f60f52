using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Torvoza.MVVM;

namespace Torvoza.Wpf.Controls
{
    /// <summary>
    /// A column a user can include in a list or export, as the column editor shows it: the
    /// definition it stands for, and the editor's own inclusion and position (taken from the
    /// definition, and again on Reset).
    /// </summary>
    public class GridListViewAttributeDefinition : ViewModelBase, IAttributeDefinition
    {
        private bool lIncluded;
        private int nPosition;

        public GridListViewAttributeDefinition(IAttributeDefinition oDefinition)
        {
            Definition = oDefinition;
            nPosition = oDefinition.CurrentPosition;
            lIncluded = oDefinition.IsIncluded || oDefinition.IncludeOption == ListViewColumnIncludeOption.MANDATORY;
        }

        public IAttributeDefinition Definition { get; private set; }
        public string Label { get { return Definition.Label; } }
        public string GroupName { get { return Definition.GroupName; } }
        public string HelpText { get { return Definition.HelpText; } }
        public int DefaultPosition { get { return Definition.DefaultPosition; } }
        public ListViewColumnIncludeOption IncludeOption { get { return Definition.IncludeOption; } }

        public int CurrentPosition
        {
            get { return nPosition; }
            set { nPosition = value; OnPropertyChanged("CurrentPosition"); }
        }

        /// <summary>Shown in the list or export; a mandatory column stays included.</summary>
        public bool IsIncluded
        {
            get { return lIncluded; }
            set { lIncluded = value || IncludeOption == ListViewColumnIncludeOption.MANDATORY; OnPropertyChanged("IsIncluded"); }
        }

        public void Reset()
        {
            Definition.Reset();
            CurrentPosition = Definition.CurrentPosition;
            IsIncluded = Definition.IsIncluded;
        }
    }

    /// <summary>
    /// The column editor (GridListViewColumnEditorControl): every available column with a check
    /// box, in position order; the included ones in the order chosen; Reset goes back to each
    /// definition's default.
    /// </summary>
    public class GridListViewColumnEditorViewModel : ViewModelBase
    {
        private bool lCancelAndOKButtonVisible = true;

        public GridListViewColumnEditorViewModel(IList<IAttributeDefinition> aDefinitions)
        {
            Columns = new ObservableCollection<GridListViewAttributeDefinition>(
                aDefinitions.Select(o => o as GridListViewAttributeDefinition ?? new GridListViewAttributeDefinition(o)).OrderBy(o => o.CurrentPosition));
            ResetCommand = new DelegateCommand(o => { foreach (GridListViewAttributeDefinition oColumn in Columns) oColumn.Reset(); });
        }

        /// <summary>The editor's rows.</summary>
        public ObservableCollection<GridListViewAttributeDefinition> Columns { get; private set; }

        public ICommand ResetCommand { get; private set; }

        public bool IsCancelAndOKButtonVisible
        {
            get { return lCancelAndOKButtonVisible; }
            set { lCancelAndOKButtonVisible = value; OnPropertyChanged("IsCancelAndOKButtonVisible"); }
        }

        /// <summary>Every column (GridListViewAttributeDefinition rows, Definition = the caller's definition).</summary>
        public IList<IAttributeDefinition> AvailableColumnDefinitions
        {
            get { return Columns.Cast<IAttributeDefinition>().ToList(); }
        }

        /// <summary>The included columns by position.</summary>
        public IList<IAttributeDefinition> IncludedColumnDefinitionsOrdered
        {
            get { return Columns.Where(o => o.IsIncluded).OrderBy(o => o.CurrentPosition).Cast<IAttributeDefinition>().ToList(); }
        }
    }
}
