using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The specification page (SPEC) of a TIDA component's tab window: the component's specification fields, limited to
/// those of the user view type chosen in TdbViewWindow's view filter (TdbUserViewCacheFilter over tdb_user_view).
/// The component kind of TdbDataWindow (TgPlusOverrides' TdbSystemDataWindow, TdbStandardComponentDataWindow).
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbComponentDataWindow : TdbDataWindow
{
    protected TdbUserViewCacheFilter oUserViewFilter;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbComponentDataWindow(params __Usual[] a) : base(a)
    {
        oUserViewFilter = new TdbUserViewCacheFilter(oProject);
        DynamicCacheFilter = oUserViewFilter;
    }

    /// <summary>The filter of the fields shown.</summary>
    public virtual TdbUserViewCacheFilter UserViewFilter
    {
        get { return oUserViewFilter; }
    }

    /// <summary>Shows only the fields of the user view type cToType ("" = all); the page is drawn again.</summary>
    public virtual void UserViewTypeChanged(string cToType)
    {
        if (oUserViewFilter.SetViewType(cToType ?? ""))
            lControlsDrawn = false;
        if (oFieldDataManager != null)
            Load(oFieldDataManager, true);
    }
}
