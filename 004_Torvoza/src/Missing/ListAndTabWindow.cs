using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A list window with a search line over it (the TIDA maintenance routines, the existing equipment): Enter in the
/// search line searches (Search, the kind's query), ShowAll lists everything; the list is filled when the window opens
/// unless the caller fills it itself (third argument false). (oOwner, oProject, lFill)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListAndTabWindow : DBRecordListWindow2
{
    protected SearchSingleLineEdit oSLE;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "lFill" })]
    public ListAndTabWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, a != null && a.Length > 1 ? a[1] : __Usual._NIL })
    {
        oSLE = new SearchSingleLineEdit(this, 200, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 300, 22 }));
        oSLE.SetCueBanner(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRESS_ENTER_TO_SEARCH"));
        if (a == null || a.Length < 3 || a[2].IsNil || (bool)a[2])
            ShowAll();
    }

    /// <summary>Lists the rows matching cSearch (the kinds run their query).</summary>
    public virtual void Search(string cSearch)
    {
    }

    /// <summary>Lists every row (the kinds run their query).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowAll(params __Usual[] a)
    {
    }
}
