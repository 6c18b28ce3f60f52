namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Marks a report of the report tree that is run as an XML export, the other and Word exports
    /// (_Export): ReportViewWindow gives it the export option window, ReportViewExportOptionWindow,
    /// instead of the PDF options.
    /// </summary>
    public interface IReportInfo
    {
    }
}
