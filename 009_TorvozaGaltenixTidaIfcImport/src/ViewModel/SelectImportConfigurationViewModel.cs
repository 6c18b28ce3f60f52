/*
 * View model for the dialog that picks an import configuration. It copies the import view model's
 * configurations into a bindable list and preselects the current one. It also joins the IFC
 * model's project names and authoring application names into display strings. OK is enabled only
 * while a configuration is selected, and it hands that configuration back to the import view model
 * before closing; Cancel closes without handing anything back.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using Torvoza.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class SelectImportConfigurationViewModel : ViewModelBase
    {
        private TidaImportViewModel importVM;
        private TdbImportConfiguration selectedImportConfiguration;

        public SelectImportConfigurationViewModel(TidaImportViewModel importVM,
            TdbImportConfiguration currentImportConfiguration)
        {
            this.importVM = importVM;

            // The collection is a copy, so later changes to importVM.Configurations do not show up
            // in this dialog.
            this.ImportConfigurations = new ObservableCollection<TdbImportConfiguration>(this.importVM.Configurations);

            // Set on the field rather than the property, because the property setter calls
            // OKCommand, which is not created until the end of the constructor.
            this.selectedImportConfiguration = currentImportConfiguration;

            IfcObjectStore ifcModel = this.importVM.ObjectStore;

            IList<IfcProject> projects = ifcModel.GetAll<IfcProject>();
            if (projects != null && projects.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < projects.Count; i++)
                {
                    if (i > 0)
                        sb.Append(", ");

                    // A project with no long name adds nothing, but its separator is still
                    // written, so names A, none, C give "A, , C".
                    if ((string)projects[i].LongName != null)
                        sb.Append(projects[i].LongName.ToString());
                }
                this.ProjectName = sb.ToString();
            }

            IList<IfcApplication> applications = ifcModel.GetAll<IfcApplication>();
            if (applications != null && applications.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < applications.Count; i++)
                {
                    if (i > 0)
                        sb.Append(", ");

                    sb.Append((string)applications[i].ApplicationFullName);
                }
                this.ApplicationName = sb.ToString();
            }

            CancelCommand = new DelegateCommand(Cancel);
            // CanOK gates the command, and the SelectedImportConfiguration setter asks for a
            // re-check whenever the choice changes.
            OKCommand = new DelegateCommand(OK, CanOK);
        }

        public string ApplicationName { get; private set; }

        public ObservableCollection<TdbImportConfiguration> ImportConfigurations { get; private set; }

        public TdbImportConfiguration SelectedImportConfiguration
        {
            get { return selectedImportConfiguration; }
            set 
            {
                this.selectedImportConfiguration = value;
                this.OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string ProjectName { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand OKCommand { get; private set; }

        private void Cancel(object param)
        {
            Close();
        }

        private bool CanOK(object param)
        {
            return this.selectedImportConfiguration != null;
        }

        private void OK(object param)
        {
            this.importVM.HandleImportConfigurationSelected(this.selectedImportConfiguration);
            this.Close();
        }
    
    
    }
}
