/*
 * Edits the name, product name, alternative number and description of a TdbStandardComponent. The
 * constructor lays out the labelled edits and the OK and Cancel buttons; Load then copies the
 * record's values into the edits. OKButton refuses a blank name, otherwise writes the trimmed name
 * and the other texts into the component and ends the dialog with 1, while Cancel ends with 0 and
 * writes nothing.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The details of a new standard component (made from a unique component): name, product name, alternative number and
/// description, filled from the record by Load; OK writes them back to the record (the caller saves it).
/// (oOwner, oProject, oStandardComponent)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbNewStandardComponentDetailDialog : ResizableDialog
{
    protected Project oProject;
    protected TdbStandardComponent oStdComp;
    protected SingleLineEdit oNameSLE;
    protected SingleLineEdit oProductNameSLE;
    protected SingleLineEdit oAlternativeNoSLE;
    protected MultiLineEdit oDescriptionMLE;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oStandardComponent" })]
    public TdbNewStandardComponentDetailDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        // Missing or null arguments leave oProject and oStdComp null instead of throwing.
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oStdComp = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as TdbStandardComponent : null;
        Caption = Lang.GetLang("LANG_STANDARD_COMPONENT");
        Form.ClientSize = new System.Drawing.Size(440, 300);
        // The three rows sit 30 apart at y 260, 230 and 200, with edit ids 10, 11 and 12.
        oNameSLE = _AddRow(Lang.GetLang("LANG_NAME"), 260, 10);
        oProductNameSLE = _AddRow(Lang.GetLang("LANG_PRODUCT_NAME"), 230, 11);
        oAlternativeNoSLE = _AddRow(Lang.GetLang("LANG_ALTERNATIVE_TRADE_NO"), 200, 12);
        new FixedText(new __Usual[] { this, 13, new Point(new __Usual[] { 8, 170 }), new Dimension(new __Usual[] { 140, 20 }), Lang.GetLang("LANG_DESCRIPTION") });
        oDescriptionMLE = new MultiLineEdit(new __Usual[] { this, 14, new Point(new __Usual[] { 150, 50 }), new Dimension(new __Usual[] { 282, 140 }) });
        PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 264, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Lang.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 352, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Lang.GetLang("LANG_CANCEL") });
    }

    /// <summary>
    /// The label gets the edit's id plus 100, so the name row uses 10 for its edit and 110 for its
    /// label.
    /// </summary>
    protected virtual SingleLineEdit _AddRow(string cLabel, int nY, int nId)
    {
        new FixedText(new __Usual[] { this, nId + 100, new Point(new __Usual[] { 8, nY }), new Dimension(new __Usual[] { 140, 20 }), cLabel });
        return new SingleLineEdit(new __Usual[] { this, nId, new Point(new __Usual[] { 150, nY }), new Dimension(new __Usual[] { 282, 22 }) });
    }

    /// <summary>Shows the record's values (lForceReload kept for the callers' form).</summary>
    public virtual void Load(DBRecord oRecord, bool lForceReload)
    {
        // A record of another type keeps the component passed to the constructor; when there is
        // none, nothing is shown.
        oStdComp = oRecord as TdbStandardComponent ?? oStdComp;
        if (oStdComp == null)
            return;
        // Null values show as empty text.
        oNameSLE.TextValue = oStdComp.Name ?? "";
        oProductNameSLE.TextValue = oStdComp.ProductName ?? "";
        oAlternativeNoSLE.TextValue = oStdComp.AlternativeNo ?? "";
        oDescriptionMLE.TextValue = oStdComp.Description ?? "";
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        // A name of nothing but spaces keeps the dialog open and returns focus to the name field.
        if (Functions.Empty(Functions.AllTrim(Functions.AsString(oNameSLE.TextValue))))
        {
            oNameSLE.SetFocus();
            return __Usual._NIL;
        }
        // Only the name is trimmed; the other three are stored exactly as typed.
        oStdComp.Name = Functions.AllTrim(Functions.AsString(oNameSLE.TextValue));
        oStdComp.ProductName = Functions.AsString(oProductNameSLE.TextValue);
        oStdComp.AlternativeNo = Functions.AsString(oAlternativeNoSLE.TextValue);
        oStdComp.Description = Functions.AsString(oDescriptionMLE.TextValue);
        EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        EndDialog(0);
        return __Usual._NIL;
    }
}
