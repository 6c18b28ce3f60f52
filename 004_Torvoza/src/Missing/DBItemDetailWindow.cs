using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The detail pane of one DBRecord: the subclass puts its elements into oDrawer, bound to the
/// record's properties through oContainer; Load shows a record (drawing the elements the first
/// time), an edit marks the window changed, Save writes the bindings into the record, saves it
/// and tells the owner (#UPDATE).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DBItemDetailWindow : ChildAppWindow
{
    protected Project oProject;
    protected DBRecord oItem;
    protected bool lHasChanged;
    protected bool lDrawn;
    protected DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
    protected GUIElementDBItemContainer oContainer = new GUIElementDBItemContainer();

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public DBItemDetailWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        if (a != null && a.Length > 1)
            oProject = __Usual.ToObject(a[1]) as Project;
    }

    public virtual DBRecord Item
    {
        get { return oItem; }
    }

    public virtual bool HasChanged
    {
        get { return lHasChanged; }
        set { lHasChanged = value; }
    }

    /// <summary>Draws the drawer's rows from the top of the window (once).</summary>
    protected virtual void _DrawElements()
    {
        if (lDrawn)
            return;
        lDrawn = true;
        oDrawer.Draw(this, new Point(new __Usual[] { 5, this.CanvasArea.Height - 5 }));
    }

    /// <summary>
    /// Shows oItem. The same record is not shown again unless lForceReload. Filling the
    /// controls does not count as a change.
    /// </summary>
    public virtual bool Load(DBRecord oItem, bool lForceReload)
    {
        if (oItem != null && ReferenceEquals(oItem, this.oItem) && !lForceReload)
            return true;
        _DrawElements();
        this.oItem = oItem;
        oContainer.Item = oItem;
        lHasChanged = false;
        return true;
    }

    /// <summary>
    /// Writes the bound values into the record and saves it; on success the window is unchanged
    /// and the owner gets NOTIFY(#UPDATE, record). Nothing shown counts as success.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a)
    {
        if (oItem == null)
            return true;
        if (!oContainer.Save())
            return false;
        lHasChanged = false;
        object oOwner = __Usual.ToObject(this.Owner);
        if (oOwner != null && Functions.IsMethod(oOwner, "NOTIFY"))
            Functions.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATE"), new __Usual(oItem));
        return true;
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual EditChange(params __Usual[] a)
    {
        lHasChanged = true;
        return base.EditChange(a);
    }

    /// <summary>A choice in a list or combo box is a change too.</summary>
    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        lHasChanged = true;
        return base.ListBoxSelect(a);
    }

    /// <summary>Makes every drawn element read-only (or editable again).</summary>
    public virtual void SetReadOnly(bool lReadOnly)
    {
        foreach (__Usual uElement in oDrawer.GUIElementsFlat ?? new __Array())
        {
            GUIElement oElement = __Usual.ToObject(uElement) as GUIElement;
            if (oElement != null)
                oElement.SetReadOnly(lReadOnly);
        }
    }
    protected bool lIsModal;

    /// <summary>The result EndDialog gave when the window ran as a dialog (ShowModal).</summary>
    public virtual __Usual Result { get; protected set; }

    /// <summary>True while the window runs as a modal dialog (ShowModal), false as a pane of a split window.</summary>
    public virtual bool IsModal
    {
        get { return lIsModal; }
    }

    /// <summary>Runs the window as a modal dialog and returns the result EndDialog gave.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual ShowModal(params __Usual[] a)
    {
        lIsModal = true;
        try
        {
            this.Form.ShowDialog();
        }
        finally
        {
            lIsModal = false;
        }
        return Result;
    }

    /// <summary>Ends the window run as a dialog with the result nResult.</summary>
    [ClipperCallingConvention(new string[] { "nResult" })]
    public virtual void EndDialog(params __Usual[] a)
    {
        Result = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
        this.EndWindow();
    }

    /// <summary>Puts the keyboard focus into the window (the kinds choose their default control).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void SetFocusInDefaultControl(params __Usual[] a)
    {
        this.SetFocus();
    }

    /// <summary>Draw(oDrawer, oPoint[, nType, aLu]): draws the drawer's rows from oPoint down; returns the box they take.</summary>
    [ClipperCallingConvention(new string[] { "oDrawer", "oPoint", "nType", "aLu" })]
    public virtual __Usual Draw(params __Usual[] a)
    {
        DynamicGUIDrawer oRowsDrawer = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as DynamicGUIDrawer : null;
        Point oPoint = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Point : null;
        if (oRowsDrawer == null)
            return __Usual._NIL;
        return oRowsDrawer.Draw(this, oPoint ?? new Point(new __Usual[] { 10, this.CanvasArea.Height - 5 }));
    }
}
