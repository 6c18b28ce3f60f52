/*
 * Abstract base for rows in the import preview. It holds the selection, name and import-state
 * flags shared by all rows, while subclasses supply the label, icon, level, inclusion and
 * classification choice.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.MVVM;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public abstract class PreviewElementViewModel : ViewModelBase
    {
        #region Members

        private bool isSelected;

        #endregion

        #region Constructor

        protected PreviewElementViewModel()
        {
            // Binding the command to the abstract method means each subclass's
            // ChooseClassification override runs; ChooseExistingCommand is left for subclasses to
            // assign.
            this.ChooseClassificationCommand = new DelegateCommand(ChooseClassification);
        }


        #endregion

        #region Properties

        /// <summary>
        /// Computed on each read from IsIncluded; this class raises no change notice for it.
        /// </summary>
        public bool IsNotIncluded { get { return !IsIncluded; } }

        public string Name { get; set; }

        public bool IsNotAlreadyImported { get; set; }
        /// <summary>
        /// Derived from the stored flag, which defaults to false, so a row that never sets
        /// IsNotAlreadyImported reads as already imported.
        /// </summary>
        public bool IsAlreadyImported { get { return !IsNotAlreadyImported; } }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Notifies only on a real change, so setting the same value again fires nothing.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsExisting { get; protected set; }

        public bool IsNew
        {
            get { return !this.IsExisting; }
        }

        public ICommand ChooseClassificationCommand { get; set; }

        public ICommand ChooseExistingCommand { get; set; }

        protected Project Project { get; set; }
        #endregion

        public abstract string Label { get; }
        public abstract HorizontalAlignment IconHorizontalAlignment { get; }
        public abstract int ImportElementCount { get; }
        public abstract bool IsIncluded { get; set; }
        public abstract int Level { get; }
        public abstract ImageSource Icon { get; }
        public abstract bool CanChooseExisting { get; }
        public abstract ObservableCollection<ContextMenuItemViewModel> ContextMenuItems { get; }

        #region Public methods

        public abstract void ChooseClassification(object param);

        #endregion Public methods

    }
}
