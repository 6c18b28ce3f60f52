using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A page of a dynamic tab window, or a panel stacked in a flat flag window (placed through its
/// Origin and Size): DrawControls draws its elements once, LoadFromItem shows a tree level's item,
/// an edit tells the owner (#EDITED) and Save writes the page back. (oOwner)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TabDialogPage : ChildAppWindow
{
    [ClipperCallingConvention(new string[] { "oOwner" })]
    public TabDialogPage(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
    }

    /// <summary>Draws the page's controls; the kinds put in their elements.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void DrawControls(params __Usual[] a)
    {
    }

    /// <summary>Shows the item of a group element's tree level; false when the page cannot show it.</summary>
    public virtual bool LoadFromItem(GroupElementCacheContainerLevel oLevel)
    {
        return false;
    }

    /// <summary>Writes the page back to its item; true when there was nothing to write.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a)
    {
        return true;
    }

    /// <summary>A value typed (EditChange), a check box ticked (ButtonClick) or a date picked tells the owner (#EDITED: DynamicTabDialog.Edited);
    /// filling the page does too, so the tab window's Load clears its edited flag after it.</summary>
    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual EditChange(params __Usual[] a)
    {
        _Edited();
        return base.EditChange(a);
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ButtonClick(params __Usual[] a)
    {
        if (a.Length > 0 && __Usual.ToObject(a[0]) is ControlEvent oEvent && __Usual.ToObject(oEvent.Control) is CheckBox)
            _Edited();
        return base.ButtonClick(a);
    }

    [ClipperCallingConvention(new string[] { "oDateTimeSelectionEvent" })]
    public override __Usual DateTimeSelectionChanged(params __Usual[] a)
    {
        _Edited();
        return base.DateTimeSelectionChanged(a);
    }

    protected virtual void _Edited()
    {
        if (VulcanRTFuncs.Functions.IsMethod(Owner, "EDITED"))
            VulcanRTFuncs.Functions.Send(Owner, new __Symbol("EDITED"));
    }

    /// <summary>Set by the kinds once DrawControls has drawn the page; loading waits for it.</summary>
    protected bool lControlsDrawn;
    protected FieldDataManager oFieldDataManager;

    /// <summary>Shows the item of the tab window's field data manager (the page keeps the manager); the kinds fill their controls.</summary>
    public virtual bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
    {
        this.oFieldDataManager = oFieldDataManager;
        return true;
    }
}
