using System.Globalization;
using Vulcan;
using Torvoza.Galtenix.Library;

/// <summary>
/// The Excel wrapper as the VO exporters see it: header labels, column formats and data pages
/// come as VO arrays.
/// </summary>
public interface IExcelWrapper
{
    int HeaderRowStart { set; }

    string DataStartCell { set; }

    int SheetNumber { set; }

    int Version { get; }

    CultureInfo UserCulture { get; }

    int FillHeader(__Array aHeaders, bool lBold, bool lItalic, bool lWrapText, int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex);

    void FormatDynDataHeader(int nColumn);

    void FillText(string cText, int nRow, int nFontSize);

    void FillText(string cText, int nRow, int nFontSize, bool lBold);

    void FormatColumns(__Array aFormats, int nColumnOffset, int nStartRow, int nNumberOfRows);

    void FillData(__Array aData, int nStartRow);

    bool SetFilePathToOpen(string cFilePath, bool lReadOnly);

    void ShowExcel();

    void CleanUpExcel();

    void Quit();
    /// <summary>Starts Excel with a new workbook (the export wizard does before an export).</summary>
    void StartExcel();
}

/// <summary>
/// IExcelWrapper over ExcelWrapperBase: the VO arrays are turned into the .NET arrays the base
/// writes. Header labels are an array of rows, each an array of one label per column; a data page
/// is an array of rows of values.
/// </summary>
public class ExcelWrapperVO : ExcelWrapperBase, IExcelWrapper
{
    public virtual int FillHeader(__Array aHeaders, bool lBold, bool lItalic, bool lWrapText, int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex)
    {
        object[,] aLabels = ToMatrix(aHeaders);
        string[,] aHeaderTexts = new string[aLabels.GetLength(0), aLabels.GetLength(1)];
        for (int nRow = 0; nRow < aLabels.GetLength(0); nRow++)
        {
            for (int nCol = 0; nCol < aLabels.GetLength(1); nCol++)
            {
                aHeaderTexts[nRow, nCol] = aLabels[nRow, nCol] == null ? "" : aLabels[nRow, nCol].ToString();
            }
        }
        return this.FillHeader(aHeaderTexts, lBold, lItalic, lWrapText, nRowHeight, nBorderColorIndex, nInteriorColorIndex);
    }

    public virtual void FormatColumns(__Array aFormats, int nColumnOffset, int nStartRow, int nNumberOfRows)
    {
        string[] aFormatTexts = new string[aFormats == null ? 0 : aFormats.Length];
        for (int i = 0; i < aFormatTexts.Length; i++)
        {
            __Usual uFormat = aFormats.__GetElement(i);
            aFormatTexts[i] = uFormat.IsNil ? null : (string)uFormat;
        }
        this.FormatColumns(aFormatTexts, nColumnOffset, nStartRow, nNumberOfRows);
    }

    public virtual void FillData(__Array aData, int nStartRow)
    {
        this.FillData(ToMatrix(aData), nStartRow);
    }

    /// <summary>
    /// An array of row arrays as a rows x columns matrix; short rows leave their last cells null,
    /// and NIL elements become null.
    /// </summary>
    private static object[,] ToMatrix(__Array aRows)
    {
        int nRows = aRows == null ? 0 : aRows.Length;
        int nCols = 0;
        for (int nRow = 0; nRow < nRows; nRow++)
        {
            __Usual uRow = aRows.__GetElement(nRow);
            if (uRow.Value is __Array && ((__Array)uRow).Length > nCols)
                nCols = ((__Array)uRow).Length;
        }
        object[,] aMatrix = new object[nRows, nCols];
        for (int nRow = 0; nRow < nRows; nRow++)
        {
            __Usual uRow = aRows.__GetElement(nRow);
            if (!(uRow.Value is __Array))
                continue;
            __Array aRow = (__Array)uRow;
            for (int nCol = 0; nCol < aRow.Length; nCol++)
            {
                __Usual uValue = aRow.__GetElement(nCol);
                aMatrix[nRow, nCol] = uValue.IsNil ? null : __Usual.ToObject(uValue);
            }
        }
        return aMatrix;
    }
}
