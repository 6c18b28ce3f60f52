using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

/// <summary>
/// A split window of a tender's lists that exports them as the purchase split windows do
/// (PurchaseExportSplitWindow: Excel / Word from its list pane): Load shows a tender in the panes,
/// Save writes what they hold (TenderAnnouncmentWindow). (oOwner)
/// </summary>
public class ExportSplitWindow : PurchaseExportSplitWindow
{
    [ClipperCallingConvention(new string[] { "oOwner" })]
    public ExportSplitWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Shows the tender in the panes (the kinds load their lists); true when they could.</summary>
    public virtual bool Load(Tender oItem, bool lForceReload)
    {
        return true;
    }

    /// <summary>Writes what the panes hold (the kinds save theirs); true when nothing failed.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] m)
    {
        return true;
    }
}
