using Vulcan;

namespace Torvoza.Galtenix.Classes.Excel
{
    /// <summary>
    /// An Excel export in the report tree: a built-in one of an export type (a new, unsaved
    /// configuration of that type) or a saved configuration (table excel_export_configuration).
    /// Selecting it shows the export wizard of its type (ReportViewWindow); saving and removing
    /// save and delete the configuration.
    /// </summary>
    public class ExcelExport : ReportLevel
    {
        protected ExportConfiguration oExportConfiguration;

        /// <summary>The built-in export of a type.</summary>
        public ExcelExport(Project oProject, string cName, ExportType oExportType) : base(0, cName, oProject)
        {
            oExportConfiguration = new ExportConfiguration(oProject, true, oExportType);
            oExportConfiguration.Name = cName;
            lBuiltIn = true;
            lNew = false;
        }

        /// <summary>A saved (or new, not yet saved) configuration, shown with the tree image nTreeImageIndex.</summary>
        public ExcelExport(int nTreeImageIndex, ExportConfiguration oExportConfiguration) : base(oExportConfiguration.ID, oExportConfiguration.Name, oExportConfiguration.Project)
        {
            this.oExportConfiguration = oExportConfiguration;
            cDescription = oExportConfiguration.Description;
            lNew = oExportConfiguration.IsNew;
            TreeImageIndex = nTreeImageIndex;
        }

        public virtual ExportConfiguration ExportConfiguration
        {
            get { return oExportConfiguration; }
        }

        /// <summary>Built-in exports by type, saved ones by configuration id.</summary>
        public override string StrId
        {
            get { return lBuiltIn ? "EXCELEXPORT_" + oExportConfiguration.ExportType.ToString() : "EXCELEXPORT" + VulcanRTFuncs.Functions.AsString(oExportConfiguration.ID); }
        }

        public override bool Editable
        {
            get { return !lBuiltIn && oExportConfiguration.Editable; }
        }

        /// <summary>A new, unsaved export with a copy of this one's configuration (name, filter, columns, template).</summary>
        public virtual ExcelExport CreateCopy()
        {
            return new ExcelExport(TreeImageIndex, oExportConfiguration.CreateCopy());
        }

        public override bool Save()
        {
            if (lBuiltIn)
                return false;
            if (lDeleted)
                oExportConfiguration.Delete();
            if (!oExportConfiguration.Save())
                return false;
            nID = oExportConfiguration.ID;
            lNew = false;
            return true;
        }
    }
}
