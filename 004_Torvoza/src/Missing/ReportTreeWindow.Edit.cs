using Torvoza.Galtenix.Classes.Excel;
using Vulcan;
using Vulcan.Internal;

public partial class ReportTreeWindow
{
    /// <summary>Edit (1367) of the selected report tree item: an Excel export opens its dialog (the report window's
    /// EditExcelExport); a report folder is renamed in the tree and saved with the new name (RenameLevel).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void EditExcelExport(params __Usual[] a)
    {
        if (GetSelectedLevelItem() is ExcelExport)
            oReportViewWindow.EditExcelExport();
        else
            RenameLevel();
    }
}
