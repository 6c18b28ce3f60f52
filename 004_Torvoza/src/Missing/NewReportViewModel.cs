using System.Collections.Generic;
using System.Windows.Input;
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// Name, description, sharing and folder of a custom PDF report (NewReportWindow, from the
    /// report window's new/edit): the folders are the custom PDF level (no parent) and the report
    /// folders under it. OK needs a name; it sets the report's values and parent and saves it.
    /// </summary>
    public class NewReportViewModel : ViewModelBase
    {
        private readonly Report oReport;
        private readonly ReportLevel oTopLevel;
        private string cName;
        private string cDescription;
        private bool lShared;
        private ReportLevel oSelectedParent;

        public NewReportViewModel(Report oReport, ReportLevel oCustomPDFLevel)
        {
            this.oReport = oReport;
            oTopLevel = oCustomPDFLevel;
            cName = oReport.Name;
            cDescription = oReport.Description;
            lShared = oReport.Shared;
            Parents = new List<ReportLevel>();
            if (oCustomPDFLevel != null)
                _AddLevels(oCustomPDFLevel);
            oSelectedParent = oReport.Parent as ReportLevel ?? oCustomPDFLevel;
            OkCommand = new DelegateCommand(o => Ok(), o => !string.IsNullOrWhiteSpace(Name));
            CancelCommand = new DelegateCommand(o => { DialogResult = false; Close(); });
        }

        private void _AddLevels(ReportLevel oLevel)
        {
            Parents.Add(oLevel);
            foreach (object o in oLevel.SubLevels)
            {
                ReportLevel oSub = o as ReportLevel;
                if (oSub != null)
                    _AddLevels(oSub);
            }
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

        /// <summary>The folders the report can go in (labels: Label).</summary>
        public List<ReportLevel> Parents { get; private set; }

        public ReportLevel SelectedParent
        {
            get { return oSelectedParent; }
            set { oSelectedParent = value; OnPropertyChanged("SelectedParent"); }
        }

        public ICommand OkCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        /// <summary>Writes the values into the report and saves it; false (dialog stays open) when saving fails.</summary>
        public virtual bool Ok()
        {
            oReport.Name = cName.Trim();
            oReport.Description = cDescription ?? "";
            oReport.Shared = lShared;
            bool lTop = oSelectedParent == null || oSelectedParent == oTopLevel;
            oReport.Parent = lTop ? null : oSelectedParent;
            oReport.ParentID = lTop ? 0 : oSelectedParent.ID;
            if (!oReport.Save())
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
