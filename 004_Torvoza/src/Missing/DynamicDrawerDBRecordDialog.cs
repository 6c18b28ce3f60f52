using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A dialog that edits one record through a drawer's elements bound to it by a container
/// (GUIElementDBItemContainer): the container shows the record's values once the elements are
/// drawn; OK writes the bound values into the record, saves it and ends with 1, Cancel ends
/// with 0 and leaves the record as it was (view filter of an article level, price corrections,
/// lifetime costs). (oOwner, oDrawer, oContainer, oRecord, cCaption)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicDrawerDBRecordDialog : DynamicGUIDialog
{
    protected GUIElementDBItemContainer oContainer;
    protected object oRecord;

    [ClipperCallingConvention(new string[] { "oOwner", "oDrawer", "oContainer", "oRecord", "cCaption" })]
    public DynamicDrawerDBRecordDialog(params __Usual[] a) : base(new __Usual[]
    {
        a != null && a.Length > 0 ? a[0] : __Usual._NIL, __Usual._NIL,
        a != null && a.Length > 4 ? a[4] : __Usual._NIL,
        a != null && a.Length > 1 ? a[1] : __Usual._NIL
    })
    {
        oContainer = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as GUIElementDBItemContainer : null;
        oRecord = a != null && a.Length > 3 ? __Usual.ToObject(a[3]) : null;
        if (oContainer != null)
            oContainer.Item = oRecord;
    }

    public DynamicDrawerDBRecordDialog(Window oOwner, DynamicGUIDrawer oDrawer, GUIElementDBItemContainer oContainer, object oRecord, string cCaption)
        : this(new __Usual(oOwner), new __Usual(oDrawer), new __Usual(oContainer), new __Usual(oRecord), cCaption)
    {
    }

    public virtual GUIElementDBItemContainer Container
    {
        get { return oContainer; }
    }

    /// <summary>Writes the bound values into the record and saves it; the dialog stays open when saving fails.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Usual OKButton(params __Usual[] a)
    {
        if (oContainer != null && oRecord != null && !oContainer.Save())
            return __Usual._NIL;
        return base.OKButton(a);
    }
}
