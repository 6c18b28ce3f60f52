using System;
using System.IO;

/// <summary>
/// An Excel export to a new file (PurchaseExportSplitWindow.Export2Excel): Start names the file,
/// the windows write their lists into it (ExcelListWriter), Show saves it and opens it in the
/// program registered for it.
/// </summary>
public class ExcelWriter : ExcelListWriter
{
    protected string cFileName = "";

    /// <summary>A new file in the temporary folder; false when there is none to write to.</summary>
    public virtual bool Start()
    {
        if (oExcel != null)
            return _StartExcel();
        cFileName = Path.Combine(Path.GetTempPath(), "Galtenix_" + DateTime.Now.Ticks + ".csv");
        return Directory.Exists(Path.GetTempPath());
    }

    public virtual string FileName
    {
        get { return cFileName; }
    }

    public virtual void Show()
    {
        if (oExcel != null)
        {
            // Excel is shown to the user; only this process's references are released.
            oExcel.ShowExcel();
            oExcel.CleanUpExcel();
            return;
        }
        File.WriteAllText(cFileName, Text, System.Text.Encoding.UTF8);
        System.Diagnostics.Process.Start(cFileName);
    }

    // The sheet written in Excel (PurchaseExcelExportImportManager.ExportTenderArticles): a
    // workbook from a template or a new one, filled block by block from StartRow / StartColumn.
    protected ExcelWrapperVO oExcel;
    protected string cTemplate = "";

    public ExcelWriter()
    {
    }

    /// <summary>A workbook in Excel from the template cTemplate (empty: a new workbook).</summary>
    public ExcelWriter(string cTemplate)
    {
        this.cTemplate = cTemplate ?? "";
        oExcel = new ExcelWrapperVO();
    }

    /// <summary>Starts Excel on the template (or a new workbook); false, after telling the user, when it cannot.</summary>
    protected virtual bool _StartExcel()
    {
        if (UsingTemplate && !oExcel.SetFilePathToOpen(cTemplate, false))
        {
            new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_OPEN_FILE") + ": '" + cTemplate + "'").Show();
            return false;
        }
        try
        {
            oExcel.StartExcel();
        }
        catch (Torvoza.Galtenix.Library.ExcelWrapperException oException)
        {
            new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, oException.Message).Show();
            oExcel.CleanUpExcel();
            return false;
        }
        return true;
    }

    /// <summary>The Excel wrapper the sheet is written with.</summary>
    public virtual ExcelWrapperVO ExcelWrapper
    {
        get { return oExcel; }
    }

    /// <summary>The row the next block goes to (1-based); each block written moves it below itself.</summary>
    public virtual int StartRow { get; set; } = 1;

    /// <summary>The column the blocks start in (1-based).</summary>
    public virtual int StartColumn { get; set; } = 1;

    /// <summary>Whether the workbook comes from a template (which keeps its own formatting).</summary>
    public virtual bool UsingTemplate
    {
        get { return !string.IsNullOrEmpty(cTemplate); }
    }

    /// <summary>Writes the rows (arrays of values) at StartRow, StartColumn.</summary>
    public virtual void FillData(Vulcan.__Array aData)
    {
        oExcel.OffsetColumnStart = StartColumn - 1;
        oExcel.FillData(aData, StartRow);
        StartRow += (int)VulcanRTFuncs.Functions.ALen(aData);
    }

    /// <summary>Writes the rows of labels as a styled header block at StartRow, StartColumn.</summary>
    public virtual void FillHeader(Vulcan.__Array aHeaders, bool lBold, bool lItalic, bool lWrapText, int nRowHeight, int nBorderColorIndex, int nInteriorColorIndex, bool lAutoFilter)
    {
        int nRows = (int)VulcanRTFuncs.Functions.ALen(aHeaders), nCols = 0;
        foreach (Vulcan.__Usual uRow in aHeaders)
            nCols = System.Math.Max(nCols, (int)VulcanRTFuncs.Functions.ALen((Vulcan.__Array)uRow));
        string[,] aLabels = new string[nRows, nCols];
        for (int nRow = 0; nRow < nRows; nRow++)
        {
            Vulcan.__Array aRow = (Vulcan.__Array)aHeaders.__GetElement(nRow);
            for (int nCol = 0; nCol < (int)VulcanRTFuncs.Functions.ALen(aRow); nCol++)
                aLabels[nRow, nCol] = VulcanRTFuncs.Functions.AsString(aRow.__GetElement(nCol));
        }
        oExcel.OffsetColumnStart = StartColumn - 1;
        StartRow = oExcel.FillHeader(aLabels, lBold, lItalic, lWrapText, nRowHeight, nBorderColorIndex, nInteriorColorIndex, StartRow, 1, lAutoFilter);
    }

    /// <summary>
    /// Writes the rows of the query (its fields in order) at StartRow, StartColumn. A template's
    /// columns keep their own formats; lUsingTemplate tells which the caller has.
    /// </summary>
    public virtual void WriteQueryResult(SQLQuery oQuery, bool lUsingTemplate)
    {
        Vulcan.__Array aData = new Vulcan.__Array();
        oQuery.GoTop();
        while (!oQuery.EOF)
        {
            Vulcan.__Array aRow = new Vulcan.__Array();
            for (int i = 1; i <= oQuery.FCount; i++)
                VulcanRTFuncs.Functions.AAdd(aRow, oQuery.FieldGet(i));
            VulcanRTFuncs.Functions.AAdd(aData, aRow);
            oQuery.Skip(1);
        }
        FillData(aData);
    }

    /// <summary>
    /// The generated-by lines in the first column above the sheet (rows 1 and 2), as the exporters
    /// write them: the date, time and user, then LANG_GENERATED_BY_GALTENIX.
    /// </summary>
    public virtual void FillGeneratedInfo(Torvoza.Galtenix.Classes.Project oProject)
    {
        Vulcan.__VODate dToday = VulcanRTFuncs.Functions.Today();
        string cDateText = VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.Day(dToday)) + ". " + VulcanRTFuncs.Functions.CMonth(dToday) + " " + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.Year(dToday)) +
                           " - " + VulcanRTFuncs.Functions.Time() + (oProject != null && oProject.User != null ? " - " + oProject.User.FirstName + " " + oProject.User.LastName : "");
        oExcel.OffsetColumnStart = 0;
        oExcel.FillText(cDateText, 1, 8);
        oExcel.FillText(Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATED_BY_GALTENIX"), 2, 8);
    }
}
