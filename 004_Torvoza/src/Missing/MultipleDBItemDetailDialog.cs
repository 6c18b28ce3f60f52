using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A dialog that edits one record (Load) or several at once (LoadMultiple, lWithCheckBoxes): the
/// kinds draw their rows in _DrawControls with _AddControl / _AddReadOnlyControl, which bind each
/// element to a property of the record (oContainer) — or, editing several, put a check box before
/// it and record {check box, element, #ControlProperty, #ItemProperty} in aGUIElementBindings, so
/// OK writes only the checked fields to every record. An edit marks the dialog changed.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class MultipleDBItemDetailDialog : ResizableDialog
{
    protected Project oProject;
    protected DBRecord oItem;
    protected __Array aItems = new __Array();
    protected GUIElementDBItemContainer oContainer = new GUIElementDBItemContainer();
    protected __Array aGUIElementBindings = new __Array();
    protected bool lWithCheckBoxes;
    protected bool lCheckBoxBeforeLabel;
    protected bool lHasChanged;
    protected bool lDrawn;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public MultipleDBItemDetailDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        if (a != null && a.Length > 1)
            oProject = __Usual.ToObject(a[1]) as Project;
        this.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        this.Form.ClientSize = new System.Drawing.Size(640, 420);
    }

    /// <summary>Edited since the last load or save (the owner may force it).</summary>
    public virtual bool HasChanged
    {
        get { return lHasChanged; }
        set { lHasChanged = value; }
    }

    /// <summary>The kinds draw their rows here.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void _DrawControls(params __Usual[] a)
    {
    }

    protected virtual void _DrawOnce()
    {
        if (lDrawn)
            return;
        lDrawn = true;
        _DrawControlsOnLoad(aItems);
    }

    /// <summary>Draws the rows for the records being loaded (aDrawForItems) and the OK/Cancel buttons.</summary>
    public virtual void _DrawControlsOnLoad(__Array aDrawForItems)
    {
        _DrawControls();
        new OKCancelButtonDrawer(this, __Usual._NIL, (int)this.CanvasArea.Width, 8);
    }

    /// <summary>
    /// A row cLabel with oElement bound to the record's property symItem through the element's
    /// control property symControl; editing several records, a check box goes with it.
    /// </summary>
    public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, __Symbol symItem)
    {
        if (lWithCheckBoxes)
        {
            GUIElementLogical oCheck = new GUIElementLogical();
            oDrawer.Add(new __Usual[] { cLabel, new __Array(new __Usual[] { new __Usual(oCheck), new __Usual(oElement) }) });
            Functions.AAdd(aGUIElementBindings, new __Array(new __Usual[] { new __Usual(oCheck), new __Usual(oElement), symControl, symItem }));
        }
        else
        {
            oDrawer.Add(cLabel, oElement);
            oContainer.bind(oElement, symControl, symItem);
        }
    }

    public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, string cControl, string cItem)
    {
        _AddControl(oDrawer, cLabel, oElement, new __Symbol(cControl), new __Symbol(cItem));
    }

    /// <summary>A row that shows the record's property without letting it be edited.</summary>
    public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, __Symbol symItem)
    {
        oDrawer.Add(cLabel, oElement);
        oContainer.bindOnlyRead(oElement, symControl, symItem);
    }

    public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, string cControl, string cItem)
    {
        _AddReadOnlyControl(oDrawer, cLabel, oElement, new __Symbol(cControl), new __Symbol(cItem));
    }

    /// <summary>Draw(oDrawer, oPoint): draws the drawer's rows from oPoint down (its elements join aGUIElements); returns the box they take.</summary>
    [ClipperCallingConvention(new string[] { "oDrawer", "oPoint", "nType", "aLu" })]
    public virtual __Usual Draw(params __Usual[] a)
    {
        DynamicGUIDrawer oDrawer = __Usual.ToObject(a[0]) as DynamicGUIDrawer;
        Point oPoint = a.Length > 1 ? __Usual.ToObject(a[1]) as Point : null;
        if (oDrawer == null)
            return __Usual._NIL;
        foreach (__Usual uRow in oDrawer.GUIElements)
            Functions.AAdd(aGUIElements, uRow);
        return oDrawer.Draw(this, oPoint ?? new Point(new __Usual[] { 10, this.CanvasArea.Height - 5 }));
    }

    /// <summary>After drawing: the controls show the record and their edits mark the dialog changed.</summary>
    public virtual void _PostDrawControls(__Array aGUIElements)
    {
        oContainer.ReLoad();
        if (aGUIElements == null)
            return;
        foreach (__Usual uElement in aGUIElements)
        {
            // a drawer's rows are arrays of elements
            __Array aRow = Functions.IsArray(uElement) ? (__Array)uElement : new __Array(new __Usual[] { uElement });
            foreach (__Usual uRowElement in aRow)
            {
                GUIElement oElement = __Usual.ToObject(uRowElement) as GUIElement;
                if (oElement != null && oElement.Control != null)
                    oElement.Control.Surface.TextChanged += (s, e) => lHasChanged = true;
            }
        }
    }

    /// <summary>Edits oItem. The same record is not shown again unless lForceReload.</summary>
    public virtual bool Load(DBRecord oItem, bool lForceReload)
    {
        if (oItem != null && ReferenceEquals(oItem, this.oItem) && !lForceReload)
            return true;
        this.oItem = oItem;
        aItems = new __Array(new __Usual[] { new __Usual(oItem) });
        _DrawOnce();
        oContainer.Item = oItem;
        lHasChanged = false;
        return true;
    }

    /// <summary>Edits the records aItems together (the checked fields go to all of them).</summary>
    public virtual bool LoadMultiple(__Array aItems)
    {
        this.aItems = aItems ?? new __Array();
        lWithCheckBoxes = true;
        oItem = Functions.ALen(this.aItems) > 0 ? __Usual.ToObject(this.aItems[0]) as DBRecord : null;
        _DrawOnce();
        lHasChanged = false;
        return true;
    }

    public virtual void SetReadOnly(bool lReadOnly)
    {
        lIsReadOnly = lReadOnly;
        foreach (__Usual uBinding in aGUIElementBindings)
        {
            __Array aBinding = (__Array)uBinding;
            ((GUIElement)__Usual.ToObject(aBinding[0])).SetReadOnly(lReadOnly);
            ((GUIElement)__Usual.ToObject(aBinding[1])).SetReadOnly(lReadOnly);
        }
    }

    /// <summary>Writes the edited fields into the record and saves it (editing several: the checked fields into each record, each saved).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a)
    {
        if (lWithCheckBoxes)
        {
            _SaveCheckedToItems();
            bool lAll = true;
            foreach (__Usual uItem in aItems)
                lAll &= (bool)Functions.__InternalSend(uItem, "Save");
            if (lAll)
                lHasChanged = false;
            return lAll;
        }
        bool lSaved = oContainer.Save();
        if (lSaved)
            lHasChanged = false;
        return lSaved;
    }

    /// <summary>Called after the fields were written to the record (the kinds add their own).</summary>
    public virtual void AfterSaveToItem(DBRecord oItem)
    {
    }

    public virtual void AfterSaveToItems(__Array aItems)
    {
    }

    /// <summary>Enables the dialog's own buttons after a change (the kinds have some).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ToggelButtons(params __Usual[] a)
    {
    }

    /// <summary>
    /// OK: the edited fields go to the record (or the checked ones to all records), which are saved (the callers, as
    /// ConsignationStatusListManager.Open, only show them again); Result 1.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void OK(params __Usual[] a)
    {
        if (lHasChanged)
        {
            if (lWithCheckBoxes)
            {
                _SaveCheckedToItems();
                foreach (__Usual uItem in aItems)
                    Functions.__InternalSend(uItem, "Save");
            }
            else
            {
                oContainer.SaveToItem(oContainer.Item);
                AfterSaveToItem(oItem);
                Functions.__InternalSend(new __Usual(oContainer.Item), "Save");
            }
        }
        this.EndDialog(1);
    }

    /// <summary>Editing several records: the checked fields go to every record (then AfterSaveToItems).</summary>
    protected virtual void _SaveCheckedToItems()
    {
        foreach (__Usual uBinding in aGUIElementBindings)
        {
            __Array aBinding = (__Array)uBinding;
            GUIElement oCheck = (GUIElement)__Usual.ToObject(aBinding[0]);
            if (!(bool)oCheck.Value)
                continue;
            __Usual uValue = Functions.IVarGet(((GUIElement)__Usual.ToObject(aBinding[1])).Control, aBinding[2]);
            foreach (__Usual uItem in aItems)
                Functions.IVarPut(__Usual.ToObject(uItem), aBinding[3], uValue);
        }
        AfterSaveToItems(aItems);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Cancel(params __Usual[] a)
    {
        this.EndDialog(0);
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual EditChange(params __Usual[] a)
    {
        lHasChanged = true;
        return base.EditChange(a);
    }

    /// <summary>A choice in a list or combo box (the kinds then act on it when HasChanged).</summary>
    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        lHasChanged = true;
        return base.ListBoxSelect(a);
    }

    /// <summary>The kinds' own elements (rows drawn outside _AddControl, e.g. a check box with a chooser) that _PostDrawControls watches too.</summary>
    protected __Array aGUIElements = new __Array();
    /// <summary>Set by SetReadOnly.</summary>
    protected bool lIsReadOnly;

    /// <summary>_AddControl whose label follows the window with the owner alignment uLabelAlignment (NIL or 0: a plain label).</summary>
    public virtual void _AddControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, __Symbol symItem, __Usual uLabelAlignment)
    {
        GUIElementLogical oCheck = lWithCheckBoxes ? new GUIElementLogical() : null;
        _AddRow(oDrawer, cLabel, uLabelAlignment, oElement, oCheck);
        if (oCheck != null)
            Functions.AAdd(aGUIElementBindings, new __Array(new __Usual[] { new __Usual(oCheck), new __Usual(oElement), symControl, symItem }));
        else
            oContainer.bind(oElement, symControl, symItem);
    }

    /// <summary>_AddReadOnlyControl whose label has the owner alignment uLabelAlignment (NIL or 0: a plain label).</summary>
    public virtual void _AddReadOnlyControl(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, __Symbol symItem, __Usual uLabelAlignment)
    {
        _AddRow(oDrawer, cLabel, uLabelAlignment, oElement, null);
        oContainer.bindOnlyRead(oElement, symControl, symItem);
    }

    /// <summary>
    /// A row whose element shows Get&lt;cMethod&gt;(uParam) of the record and saves through Set&lt;cMethod&gt;(uParam, value)
    /// (GUIElementDBItemContainer.bindMethod); the label has the owner alignment uLabelAlignment (NIL or 0: a plain label).
    /// </summary>
    public virtual void _AddControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, string cMethod, __Usual uParam, __Usual uLabelAlignment = default(__Usual))
    {
        _AddRow(oDrawer, cLabel, uLabelAlignment, oElement, null);
        oContainer.bindMethod(new __Usual(oElement), symControl, cMethod, uParam);
    }

    /// <summary>_AddControlBindMethod for a row that is only shown.</summary>
    public virtual void _AddReadOnlyControlBindMethod(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, string cMethod, __Usual uParam, __Usual uLabelAlignment = default(__Usual))
    {
        _AddControlBindMethod(oDrawer, cLabel, oElement, symControl, cMethod, uParam, uLabelAlignment);
        oElement.SetReadOnly(true);
    }

    /// <summary>Adds the row cLabel [oCheck] oElement; with an owner alignment the label is a FixedText element of the row.</summary>
    protected virtual void _AddRow(DynamicGUIDrawer oDrawer, string cLabel, __Usual uLabelAlignment, GUIElement oElement, GUIElement oCheck)
    {
        __Array aRow = new __Array();
        if (uLabelAlignment.IsNil || (uLabelAlignment.IsNumeric && (int)uLabelAlignment == 0))
        {
            if (oCheck != null)
                Functions.AAdd(aRow, new __Usual(oCheck));
            Functions.AAdd(aRow, new __Usual(oElement));
            oDrawer.Add(new __Usual[] { cLabel, aRow });
            return;
        }
        GUIElement oLabel = new GUIElementFixedText(cLabel);
        oLabel.OwnerAlignment = uLabelAlignment;
        Functions.AAdd(aRow, new __Usual(oLabel));
        if (oCheck != null)
            Functions.AAdd(aRow, new __Usual(oCheck));
        Functions.AAdd(aRow, new __Usual(oElement));
        oDrawer.Add(new __Usual[] { new __Usual(aRow) });
    }

    /// <summary>_AddControl that gives the row's check box (editing several records; null otherwise), so that more elements can be saved under it (_AddOnlyToBindings).</summary>
    public virtual GUIElementLogical _AddControl2(DynamicGUIDrawer oDrawer, string cLabel, GUIElement oElement, __Symbol symControl, __Symbol symItem)
    {
        GUIElementLogical oCheck = lWithCheckBoxes ? new GUIElementLogical() : null;
        _AddRow(oDrawer, cLabel, __Usual._NIL, oElement, oCheck);
        _AddOnlyToBindings(oCheck, oElement, symControl, symItem);
        return oCheck;
    }

    /// <summary>Binds oElement (already drawn) to the record's symItem; with a check box (oCheck) it is saved only when the box is ticked.</summary>
    public virtual void _AddOnlyToBindings(GUIElementLogical oCheck, GUIElement oElement, __Symbol symControl, __Symbol symItem)
    {
        if (oCheck != null)
            Functions.AAdd(aGUIElementBindings, new __Array(new __Usual[] { new __Usual(oCheck), new __Usual(oElement), symControl, symItem }));
        else
            oContainer.bind(oElement, symControl, symItem);
    }

    /// <summary>The drawn elements (rows opened) as a collection (e.g. to find the element of a control).</summary>
    protected GUIElementCollection oGUIElementCollection
    {
        get { return new GUIElementCollection(aGUIElements); }
    }
}
