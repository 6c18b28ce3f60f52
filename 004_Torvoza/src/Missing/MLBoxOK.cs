using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A message box for a long text (e.g. the list of items that could not be edited): the text in a multi-line edit the
/// caller may make read-only (MLControl), and an OK button (OKControl). (oOwner, cCaption, cText)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class MLBoxOK : ResizableDialog
{
    protected MultiLineEdit oMLE;
    protected PushButton oOK;

    [ClipperCallingConvention(new string[] { "oOwner", "cCaption", "cText" })]
    public MLBoxOK(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        Caption = a != null && a.Length > 1 ? VulcanRTFuncs.Functions.AsString(a[1]) : "";
        Form.ClientSize = new System.Drawing.Size(420, 300);
        oMLE = new MultiLineEdit(new __Usual[] { this, 100, new Point(new __Usual[] { 8, 40 }), new Dimension(new __Usual[] { 404, 252 }) });
        oMLE.TextValue = a != null && a.Length > 2 ? VulcanRTFuncs.Functions.AsString(a[2]) : "";
        oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 332, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
    }

    /// <summary>The edit showing the text.</summary>
    public virtual Edit MLControl
    {
        get { return oMLE; }
    }

    /// <summary>The OK button.</summary>
    public virtual Control OKControl
    {
        get { return oOK; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        EndDialog(1);
        return __Usual._NIL;
    }
}
