using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

/// <summary>
/// Reads an Excel file row by row for the imports. Start opens the file read-only in Excel, ReadRow
/// gives the cells of one row as a VO array (empty when the row cannot be read) and Quit closes
/// Excel again.
/// </summary>
public class ExcelReader
{
    protected ExcelWrapperVO oExcel;
    protected string cFileName;

    public ExcelReader(string cFileName)
    {
        this.cFileName = cFileName;
        this.oExcel = new ExcelWrapperVO();
    }

    /// <summary>
    /// False, after telling the user, when the file is missing or not an Excel file, or when Excel
    /// cannot open it.
    /// </summary>
    public virtual bool Start()
    {
        if (!this.oExcel.SetFilePathToOpen(this.cFileName, true))
        {
            new ErrorBox(__Usual._NIL, Language.GetLang("LANG_UNABLE_TO_OPEN_FILE") + ": '" + this.cFileName + "'").Show();
            return false;
        }
        try
        {
            this.oExcel.StartExcel();
        }
        catch (ExcelWrapperException oException)
        {
            new ErrorBox(__Usual._NIL, oException.Message).Show();
            return false;
        }
        return true;
    }

    /// <summary>
    /// The cells nFromCol..nToCol (1-based) of row nRow of the active sheet; empty cells are NIL.
    /// </summary>
    public virtual __Array ReadRow(int nRow, int nFromCol, int nToCol)
    {
        __Array aRow = new __Array();
        object[] aCells;
        try
        {
            aCells = this.oExcel.ReadOneRow(nRow, nFromCol, nToCol);
        }
        catch (ExcelWrapperException)
        {
            return aRow;
        }
        foreach (object oCell in aCells)
        {
            VulcanRTFuncs.Functions.AAdd(aRow, oCell == null ? __Usual._NIL : new __Usual(oCell));
        }
        return aRow;
    }

    public virtual void Quit()
    {
        this.oExcel.Quit();
    }
}
