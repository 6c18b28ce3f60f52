/// <summary>A window that writes what it shows into an Excel writer (PurchaseExportSplitWindow).</summary>
public interface IExport2Excel
{
    bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle);
}
