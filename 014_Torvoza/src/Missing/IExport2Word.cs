/// <summary>A window that writes what it shows into a Word writer (PurchaseExportSplitWindow).</summary>
public interface IExport2Word
{
    bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle);
}
