/*
 * A split window that exports the list shown in one of its panes to Excel or Word. Export2Excel
 * and Export2Word start a writer, hand it to the matching DoExport method, and show the document
 * only when both steps succeed. The DoExport methods look for a ListWindowCommon in pane 1, then
 * in pane 2, and delegate to the first one found.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The PurchaseExportSplitWindow class.
/// </summary>
public class PurchaseExportSplitWindow : FixedSplitWindow, IExport2Excel, IExport2Word
{
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
    public PurchaseExportSplitWindow(params __Usual[] a) : base(a)
    {
    }

    public virtual bool Export2Excel()
    {
        ExcelWriter oWriter;
        oWriter = new ExcelWriter();
        if (!oWriter.Start())
        {
            return false;
        }
        // A failed export returns false before Show, so no document is displayed.
        if (!DoExport2Excel(oWriter, 14))
        {
            return false;
        }
        oWriter.Show();
        return true;
    }

    public virtual bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
    {
        ListWindowCommon oWin = null;
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(GetPaneClient(1), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)__Usual.ToObject(GetPaneClient(1));
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(GetPaneClient(2), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)__Usual.ToObject(GetPaneClient(2));
        }
        else
        {
            Library.Functions.DebugOutput("ERROR, either pane 1 or 2 is of type ListWindow - not exporting");
        }

        // With no list pane, only the debug message is written and true is returned, so
        // Export2Excel still shows the started writer with nothing exported into it.
        if (oWin != null)
        {
            return oWin.DoExport2Excel(oWriter, 14);
        }
        else
        {
            return true;
        }
    }

    public virtual bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
    {
        ListWindowCommon oWin = null;
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(GetPaneClient(1), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)__Usual.ToObject(GetPaneClient(1));
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(GetPaneClient(2), "LISTWINDOWCOMMON"))
        {
            oWin = (ListWindowCommon)__Usual.ToObject(GetPaneClient(2));
        }
        else
        {
            Library.Functions.DebugOutput("ERROR, either pane 1 or 2 is of type ListWindow - not exporting");
        }
        if (oWin != null)
        {
            return oWin.DoExport2Word(oWriter, -3);
        }
        else
        {
            return true;
        }
    }

    public virtual bool Export2Word()
    {
        WordWriter oWriter;
        oWriter = new WordWriter();
        if (!oWriter.Start())
        {
            return false;
        }
        if (!DoExport2Word(oWriter, -3))
        {
            return false;
        }
        oWriter.Show();
        return true;
    }
}
