using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A fixed level of the report tree (ReportTreeWindow), not stored: its caption, its
    /// description (shown by ReportLevelWindow) and the node id its children name as ParentStrId
    /// ("PDF", "WORD", "OTHER" ...). Built in, so it cannot be edited or removed.
    /// </summary>
    public class StaticReportLevel : ReportLevel
    {
        protected string cStrId;

        public StaticReportLevel(string cName, string cDescription, string cStrId) : this(cName, cDescription, cStrId, null)
        {
        }

        public StaticReportLevel(string cName, string cDescription, string cStrId, Project oProject) : base(0, cName, oProject)
        {
            this.cDescription = cDescription;
            this.cStrId = cStrId;
            lBuiltIn = true;
            lNew = false;
        }

        public override string StrId
        {
            get { return cStrId; }
        }

        public override bool Save()
        {
            return false;
        }

        /// <summary>Not stored, so nothing to edit or delete here: no menu.</summary>
        public override __Array ContextMenuAIDs
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The level of the custom (user's) PDF reports: node id "PDFCUSTOM"; new reports and report
    /// folders go under it (NewReportViewModel offers it as the top parent).
    /// </summary>
    public class PdfStaticReportLevel : StaticReportLevel
    {
        public PdfStaticReportLevel(string cName, string cDescription, string cStrId, Project oProject) : base(cName, cDescription, cStrId, oProject)
        {
        }

        /// <summary>New folders (1365) only.</summary>
        public override __Array ContextMenuAIDs
        {
            get { return new __Array(new __Usual[] { new __Array(new __Usual[] { 1365, Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW"), true }) }); }
        }
    }

    /// <summary>The level of the built-in Excel exports (one ExcelExport per export type the user may run).</summary>
    public class StaticExcelExportLevel : StaticReportLevel
    {
        public StaticExcelExportLevel(string cName, string cDescription, string cStrId) : base(cName, cDescription, cStrId)
        {
        }
    }

    /// <summary>The level of the saved Excel exports (table excel_export_configuration) shared or made by the user.</summary>
    public class ProjectExcelExportLevel : StaticReportLevel
    {
        public ProjectExcelExportLevel(Project oProject, string cName, string cDescription, string cStrId) : base(cName, cDescription, cStrId, oProject)
        {
        }
    }
}
