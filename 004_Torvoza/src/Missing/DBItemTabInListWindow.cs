using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The tab window of an item opened from a list window (oListWindow, which the kinds tell of
/// added or changed items in Notify). ForceChanged marks the item changed although nothing was
/// edited (a new item is saved even without edits). (oOwner, oProject, oListWindow)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DBItemTabInListWindow : Torvoza.Galtenix.DbItemTabWindow
{
    protected ListWindowCommon oListWindow;
    protected bool lForceChanged;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oListWindow" })]
    public DBItemTabInListWindow(params __Usual[] a) : base(a)
    {
        oListWindow = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as ListWindowCommon : null;
    }

    /// <summary>The kinds pass it on to the page that decides whether to save.</summary>
    public virtual bool ForceChanged
    {
        set { lForceChanged = value; }
    }
}
