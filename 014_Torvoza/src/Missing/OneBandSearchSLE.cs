using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The quick search field of a module window with no other tool bar (the supplier module): the
/// field is the one band of a tool bar of its own on top of the owner window. Enter sends
/// SEARCH(cText) to the owner (when it has a Search method), Escape empties the field. (oOwner)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class OneBandSearchSLE : SingleLineEdit
{
    protected ToolBar oToolBar;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public OneBandSearchSLE(params __Usual[] a)
        : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, -1, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 150, 20 }) })
    {
        this.ToolTipText = Language.GetLang("LANG_PRESS_ENTER_TO_SEARCH");
        oToolBar = new ToolBar(new __Usual[] { this.Owner });
        oToolBar.AddBand(new __Symbol("SEARCHBAND"), this, -1, 150, 20, Language.GetLang("LANG_QUICK_SEARCH"));
        Window oWindow = __Usual.ToObject(this.Owner) as Window;
        if (oWindow != null)
            oWindow.ToolBar = oToolBar;
        this.Surface.KeyDown += (s, e) =>
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                object oOwner = __Usual.ToObject(this.Owner);
                if (oOwner != null && Functions.IsMethod(oOwner, "SEARCH"))
                    Functions.Send(this.Owner, new __Symbol("SEARCH"), this.TextValue);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                e.Handled = true;
                this.TextValue = "";
            }
        };
    }
}
