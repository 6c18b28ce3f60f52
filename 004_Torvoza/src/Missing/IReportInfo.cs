namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Marks a report of the report tree that is run as an XML export (ReportViewWindow gives it
    /// the export option window, ReportViewExportOptionWindow, instead of the PDF options).
    /// </summary>
    public interface IReportInfo
    {
    }
}
