using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The relation pages of a TIDA item's tab window (the systems a system or a component is related to; systems are
/// dropped on it, TdbTabWindow.MouseDrag). A read-only page takes no drops. (oOwner, ...)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbRelationListWindow : DBRecordListWindow
{
    protected bool lReadOnly;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public TdbRelationListWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Whether the page is locked (the tab window sets it through SETREADONLY on its pages).</summary>
    public virtual bool IsReadOnly
    {
        get { return lReadOnly; }
    }

    public virtual void SetReadOnly(bool lValue)
    {
        lReadOnly = lValue;
    }
}
