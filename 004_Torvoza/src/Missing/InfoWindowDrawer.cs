/*
 * Draws two fixed text lines on an owner window, an info line with a description line below it,
 * and keeps them in step with five string fields. Each property setter stores its value, turning
 * null into an empty string, and calls _Redraw, which rebuilds both texts from all fields.
 * UpdateInfo fills four fields at once from any item that exposes them and redraws once. HideText
 * and ShowText only toggle the two surfaces. MyTabControl passes its arguments unchanged to the VO
 * tab control.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The info line of the detail windows, drawn on the owner at oPoint: the item's description and
/// "created … by …, changed … by …". Setting a value redraws the line; HideText/ShowText hide or
/// show it. (oOwner, oPoint)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class InfoWindowDrawer
{
    protected FixedText oDescriptionText;
    protected FixedText oInfoText;
    protected string cDescription = "";
    protected string cCreated = "";
    protected string cCreatedBy = "";
    protected string cChanged = "";
    protected string cChangedBy = "";

    [ClipperCallingConvention(new string[] { "oOwner", "oPoint" })]
    public InfoWindowDrawer(params __Usual[] a)
    {
        // Arguments arrive Clipper-style. A missing owner becomes NIL, and a missing or non-Point
        // second argument places the lines at 0,0.
        __Usual oOwner = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        Point oPoint = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Point : null;
        int nX = oPoint == null ? 0 : (int)oPoint.X;
        int nY = oPoint == null ? 0 : (int)oPoint.Y;
        // Both texts are 600 wide and 16 high, and the description sits 18 below the info line,
        // leaving a gap of 2. For oPoint 10,40 the info line is at 10,40 and the description at
        // 10,58.
        oInfoText = new FixedText(new __Usual[] { oOwner, -1, new Point(new __Usual[] { nX, nY }), new Dimension(new __Usual[] { 600, 16 }), "" });
        oDescriptionText = new FixedText(new __Usual[] { oOwner, -1, new Point(new __Usual[] { nX, nY + 18 }), new Dimension(new __Usual[] { 600, 16 }), "" });
    }

    protected virtual void _Redraw()
    {
        string cInfo = "";
        // A part is shown when either of its two values is set. Created "x" with the rest empty
        // gives the created part with an empty "by" value.
        if (!string.IsNullOrEmpty(cCreated) || !string.IsNullOrEmpty(cCreatedBy))
            cInfo = Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED") + ": " + cCreated + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED_BY") + ": " + cCreatedBy;
        // The three-space separator is used only when the created part is already there, so a
        // changed part alone starts the line.
        if (!string.IsNullOrEmpty(cChanged) || !string.IsNullOrEmpty(cChangedBy))
            cInfo += (cInfo.Length > 0 ? "   " : "") + Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGED") + ": " + cChanged + " " + Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGED_BY") + ": " + cChangedBy;
        oInfoText.TextValue = cInfo;
        oDescriptionText.TextValue = cDescription;
    }

    public virtual string Description
    {
        get { return cDescription; }
        // Every setter redraws at once, so setting all five properties redraws five times.
        // UpdateInfo writes the fields directly and redraws once.
        set { cDescription = value ?? ""; _Redraw(); }
    }

    public virtual string Created
    {
        get { return cCreated; }
        set { cCreated = value ?? ""; _Redraw(); }
    }

    public virtual string CreatedBy
    {
        get { return cCreatedBy; }
        set { cCreatedBy = value ?? ""; _Redraw(); }
    }

    public virtual string Changed
    {
        get { return cChanged; }
        set { cChanged = value ?? ""; _Redraw(); }
    }

    public virtual string ChangedBy
    {
        get { return cChangedBy; }
        set { cChangedBy = value ?? ""; _Redraw(); }
    }

    /// <summary>Takes Created, CreatedBy, Changed and ChangedBy from the item (those it has).</summary>
    public virtual void UpdateInfo(object oItem)
    {
        // A null item leaves the lines as they are, without a redraw.
        if (oItem == null)
            return;
        // Only values the item has are taken. Missing ones keep their previous value, and the
        // description is never touched here.
        if (Functions.IsAccess(oItem, "Created")) cCreated = Functions.AsString(Functions.IVarGet(oItem, "Created"));
        if (Functions.IsAccess(oItem, "CreatedBy")) cCreatedBy = Functions.AsString(Functions.IVarGet(oItem, "CreatedBy"));
        if (Functions.IsAccess(oItem, "Changed")) cChanged = Functions.AsString(Functions.IVarGet(oItem, "Changed"));
        if (Functions.IsAccess(oItem, "ChangedBy")) cChangedBy = Functions.AsString(Functions.IVarGet(oItem, "ChangedBy"));
        _Redraw();
    }

    public virtual void HideText()
    {
        oInfoText.Surface.Hide();
        oDescriptionText.Surface.Hide();
    }

    public virtual void ShowText()
    {
        oInfoText.Surface.Show();
        oDescriptionText.Surface.Show();
    }
}

/// <summary>The client's tab control (the VO tab control; the pages are the client's tab pages).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class MyTabControl : TabControl
{
    /// <summary>
    /// The arguments are handed on unchanged to the base tab control.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
    public MyTabControl(params __Usual[] a) : base(a)
    {
    }
}
