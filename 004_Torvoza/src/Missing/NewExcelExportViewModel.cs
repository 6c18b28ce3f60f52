using System.Windows.Input;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// Name, description and sharing of a saved Excel export (NewExcelExportWindow, from the report
    /// window's new/edit export): OK needs a name; it writes them into the export's configuration
    /// and saves the export.
    /// </summary>
    public class NewExcelExportViewModel : ViewModelBase
    {
        private readonly ExcelExport oExport;
        private string cName;
        private string cDescription;
        private bool lShared;

        public NewExcelExportViewModel(ExcelExport oExport)
        {
            this.oExport = oExport;
            cName = oExport.ExportConfiguration.Name;
            cDescription = oExport.ExportConfiguration.Description;
            lShared = oExport.ExportConfiguration.Shared;
            OkCommand = new DelegateCommand(o => Ok(), o => !string.IsNullOrWhiteSpace(Name));
            CancelCommand = new DelegateCommand(o => { DialogResult = false; Close(); });
        }

        public string Name
        {
            get { return cName; }
            set { cName = value; OnPropertyChanged("Name"); }
        }

        public string Description
        {
            get { return cDescription; }
            set { cDescription = value; OnPropertyChanged("Description"); }
        }

        public bool Shared
        {
            get { return lShared; }
            set { lShared = value; OnPropertyChanged("Shared"); }
        }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        /// <summary>Writes the values into the configuration and saves the export; false (dialog stays open) when saving fails.</summary>
        public virtual bool Ok()
        {
            ExportConfiguration oConfig = oExport.ExportConfiguration;
            oConfig.Name = cName.Trim();
            oConfig.Description = cDescription ?? "";
            oConfig.Shared = lShared;
            if (!oExport.Save())
            {
                Error(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_FAILED"));
                return false;
            }
            DialogResult = true;
            Close();
            return true;
        }
    }
}
