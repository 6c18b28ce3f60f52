using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

// The client's dynamic GUI (lowest users 014 AppControl/AppPrefsDialog and 004's dialogs): a
// DynamicGUIDrawer holds rows of (label, GUIElement); Draw puts them on a window from a start
// point downwards, one row each, labels in one column and controls in the next; a
// DynamicGUIDialog shows a drawer with OK and Cancel and gives the controls' Values after OK.

/// <summary>Layout options of a drawer: row height, gap between rows and between label and control.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DrawerProperties
{
    public int nRowHeight = 20;
    public int nRowGap = 6;
    public int nLabelGap = 8;
    public int nLabelWidth;
    public int nControlWidth;
    /// <summary>Caption over the drawer's rows; drawn as a heading line above them (DrawGroupLabelAsHeading).</summary>
    public string BorderLabel = "";
    public bool DrawGroupLabelAsHeading;
    /// <summary>Frame the rows under BorderLabel; Draw puts the label as a heading line above them.</summary>
    public bool DrawBorder;
    protected __Array aColumnWidth;
    /// <summary>Widths of the columns before the controls (a check box column, then the labels); the last one is the label width.</summary>
    public __Array ColumnWidth
    {
        get { return aColumnWidth; }
        set
        {
            aColumnWidth = value;
            if (value != null && VulcanRTFuncs.Functions.ALen(value) != 0)
                nLabelWidth = (int)value.__GetElement((int)VulcanRTFuncs.Functions.ALen(value) - 1);
        }
    }
    /// <summary>Width of the whole group of rows (labels and controls), so that several drawers line up.</summary>
    public int GroupWidth;
    /// <summary>Owner alignment given to the last control of each row (it follows the window's width).</summary>
    public int GroupWidthLastControlOwnerAlignment;
    /// <summary>Space between a border and the rows inside it.</summary>
    public int BorderPadding;
    /// <summary>Space left under a border's caption before the first row.</summary>
    public int CaptionHeightBelowBorder;
    /// <summary>Space between two rows (nRowGap).</summary>
    public int VerticalSpacingBetweenRows
    {
        get { return nRowGap; }
        set { nRowGap = value; }
    }
    /// <summary>Space between the elements of a row (nLabelGap).</summary>
    public int HorizontalSpacingBetweenElements
    {
        get { return nLabelGap; }
        set { nLabelGap = value; }
    }
    /// <summary>Owner alignment of the group's border caption (it follows the window's size); NIL: none.</summary>
    public __Usual GroupOwnerAlignment;
}

/// <summary>
/// One input of a dynamic dialog. DefaultVal is the value the control starts with; after Draw,
/// Control is the VO control and Value reads it.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class GUIElement
{
    protected Control oControl;
    protected Dimension oSize;
    protected bool lReadOnly;

    public __Usual DefaultVal { get; set; }

    public __Usual OwnerAlignment { get; set; }

    /// <summary>The field of a dynamic window this element shows (null for plain dialog inputs).</summary>
    public Torvoza.Galtenix.Classes.FieldCache FieldCache { get; set; }

    /// <summary>False after Disable (or SetReadOnly(true)).</summary>
    public virtual bool Enabled
    {
        get { return !lReadOnly; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Disable(params __Usual[] a)
    {
        SetReadOnly(true);
    }

    /// <summary>Empties the value (NIL: an empty text, an unchecked box).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Clear(params __Usual[] a)
    {
        Value = __Usual._NIL;
    }

    public virtual Control Control
    {
        get { return oControl; }
    }

    /// <summary>Size of the control (its kind's default when none was given).</summary>
    public virtual Dimension Size
    {
        get { return oSize ?? new Dimension(new __Usual[] { 200, 20 }); }
        set { oSize = value; }
    }

    protected static Dimension _SizeOf(__Usual uSize)
    {
        object o = __Usual.ToObject(uSize);
        if (o is Dimension)
            return (Dimension)o;
        if (o is System.Drawing.Size)
            return new Dimension(new __Usual[] { ((System.Drawing.Size)o).Width, ((System.Drawing.Size)o).Height });
        return null;
    }

    /// <summary>Makes the control on oOwner at oPoint (VO coordinates: bottom-left).</summary>
    protected abstract Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim);

    public virtual Control Draw(Window oOwner, int nID, Point oPoint)
    {
        oControl = _CreateControl(oOwner, nID, oPoint, Size);
        if (!OwnerAlignment.IsNil)
            oControl.OwnerAlignment = OwnerAlignment;
        if (!DefaultVal.IsNil)
            Value = DefaultVal;
        if (lReadOnly)
            SetReadOnly(true);
        return oControl;
    }

    public virtual __Usual Value
    {
        get { return oControl == null ? DefaultVal : oControl.Value; }
        set
        {
            if (oControl == null)
                DefaultVal = value;
            else
                oControl.Value = value;
        }
    }

    public virtual void SetReadOnly(bool lReadOnly)
    {
        // a value its data give read-only (a zone's requirement in a room's sheet) stays so
        this.lReadOnly = lReadOnly = lReadOnly || (DynamicFieldData != null && DynamicFieldData.ReadOnly);
        if (oControl != null)
        {
            if (lReadOnly)
                oControl.Disable();
            else
                oControl.Enable();
        }
    }

    public virtual void SetFocus()
    {
        if (oControl != null)
            oControl.Surface.Focus();
    }

    /// <summary>Makes the element read-only for good (a value the user may not change).</summary>
    public virtual void SetAlwaysReadOnly(bool lReadOnly)
    {
        SetReadOnly(lReadOnly);
    }

    /// <summary>Makes the element editable again after Disable.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Enable(params __Usual[] a)
    {
        SetReadOnly(false);
    }

    /// <summary>Shows the drawn control (nothing before Draw).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Show(params __Usual[] a)
    {
        if (oControl != null)
            oControl.Show();
    }

    /// <summary>Hides the drawn control (nothing before Draw).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void Hide(params __Usual[] a)
    {
        if (oControl != null)
            oControl.Hide();
    }
    /// <summary>The value the element takes when a multiple-edit check box enables it (e.g. a status combo's first option).</summary>
    public __Usual DefaultEnableVal { get; set; }
    /// <summary>Set when the element must be written on the next save even if its value did not change (a new group element: FunctionProgramElementFlatWindow); the save clears it.</summary>
    public bool ForceChanged { get; set; }
    /// <summary>The field data whose value the element shows (set when a flat flag window loads it; null when the item has none).</summary>
    public virtual Torvoza.Galtenix.Classes.DynamicFieldData DynamicFieldData { get; set; }
    public virtual bool IsReadOnly
    {
        get { return lReadOnly; }
    }
    /// <summary>The tool tip of the drawn control (the Excel import dialogs explain a column with it).</summary>
    public virtual string ToolTip
    {
        get { return oControl == null ? "" : oControl.ToolTipText; }
        set { if (oControl != null) oControl.ToolTipText = value; }
    }
    /// <summary>
    /// Marks the drawn control (a MarkType: ERROR/RED red, BLUE blue, YELLOW yellow; NONE and
    /// CLEAR_ERROR back to normal), e.g. an import attribute's column that is not valid.
    /// </summary>
    [ClipperCallingConvention(new string[] { "nMarkType" })]
    public virtual void _MarkElement(params __Usual[] a)
    {
        if (oControl == null || a == null || a.Length == 0)
            return;
        int nType = System.Convert.ToInt32(__Usual.ToObject(a[0]) ?? 0);
        System.Drawing.Color oColor = System.Drawing.SystemColors.Window;
        if (nType == 1 || nType == 4)
            oColor = System.Drawing.Color.FromArgb(255, 200, 200);
        else if (nType == 2)
            oColor = System.Drawing.Color.FromArgb(200, 220, 255);
        else if (nType == 6)
            oColor = System.Drawing.Color.FromArgb(255, 255, 200);
        oControl.Surface.BackColor = oColor;
    }

    /// <summary>Where the control is (canvas coordinates of its owner); null before it is drawn.</summary>
    public virtual Point Origin
    {
        get { return Control == null ? null : Control.Origin; }
    }

    /// <summary>Whether oControl is this element's control.</summary>
    public virtual bool ContainsControl(Control oControl)
    {
        return oControl != null && oControl == Control;
    }
}

/// <summary>A check box; its value is a logic.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementLogical : GUIElement
{
    [ClipperCallingConvention(new string[] { "oSize" })]
    public GUIElementLogical(params __Usual[] a)
    {
        oSize = a != null && a.Length > 0 ? _SizeOf(a[0]) : null;
        if (oSize == null)
            oSize = new Dimension(new __Usual[] { 20, 20 });
        DefaultVal = false;
    }

    /// <summary>The elements this check box enables when checked (the fields disabled by it).</summary>
    public __Array Children = new __Array();

    /// <summary>Enables the children when the box is checked, disables them otherwise.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void EnableDisableChildren(params __Usual[] a)
    {
        bool lOn = !Value.IsNil && (bool)Value;
        foreach (__Usual u in Children)
            ((GUIElement)__Usual.ToObject(u)).SetReadOnly(!lOn);
    }

    /// <summary>Disables the box itself and leaves its children as they are.</summary>
    public virtual void DisableSkipChildren()
    {
        SetReadOnly(true);
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        return new CheckBox(new __Usual[] { oOwner, nID, oPoint, oDim, "" });
    }

    public override __Usual Value
    {
        get { return oControl == null ? DefaultVal : (__Usual)((CheckBox)oControl).Checked; }
        set
        {
            if (oControl == null)
                DefaultVal = value;
            else
                ((CheckBox)oControl).Checked = !value.IsNil && (bool)value;
        }
    }

    /// <summary>oElement is enabled only while this check box is checked.</summary>
    public virtual void AddChild(GUIElement oElement)
    {
        Functions.AAdd(Children, new __Usual(oElement));
        EnableDisableChildren();
    }

    /// <summary>The check box was clicked (oEvent: the click, may be null): the elements that depend on it follow its value.</summary>
    public virtual void Click(object oEvent)
    {
        EnableDisableChildren();
    }
}

/// <summary>
/// A combo box filled from an array (strings, or {text, value} pairs); its value is the chosen
/// entry's value; its description is the control's tool tip. (aContents, nType, oSize, cDescription, lEditable)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementComboBox : GUIElement
{
    protected __Usual aContents;
    protected __Usual nType;
    protected bool lEditable;
    protected string cDescription = "";

    [ClipperCallingConvention(new string[] { "aContents", "nType", "oSize", "cDescription", "lEditable" })]
    public GUIElementComboBox(params __Usual[] a)
    {
        a = a ?? new __Usual[0];
        aContents = a.Length > 0 ? a[0] : __Usual._NIL;
        nType = a.Length > 1 ? a[1] : __Usual._NIL;
        oSize = a.Length > 2 ? _SizeOf(a[2]) : null;
        if (a.Length > 3 && !a[3].IsNil)
            cDescription = Functions.AsString(a[3]);
        // Type 6 is the editable box (a text typed that is no entry), 4 and 5 fixed lists; a fifth
        // argument decides where given.
        lEditable = a.Length > 4 && !a[4].IsNil ? (bool)a[4] : nType == 6;
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        ComboBox oBox = new ComboBox(new __Usual[] { oOwner, nID, oPoint, oDim });
        ((System.Windows.Forms.ComboBox)oBox.Surface).DropDownStyle = lEditable ? System.Windows.Forms.ComboBoxStyle.DropDown : System.Windows.Forms.ComboBoxStyle.DropDownList;
        if (cDescription != "")
            oBox.ToolTipText = cDescription;
        if (Functions.IsArray(aContents))
            oBox.FillUsing(aContents);
        return oBox;
    }

    public override __Usual Value
    {
        get
        {
            if (oControl == null)
                return DefaultVal;
            ComboBox oBox = (ComboBox)oControl;
            // An editable box gives the typed text when it is not one of the entries.
            return oBox.Value.IsNil && lEditable ? (__Usual)oBox.CurrentText : oBox.Value;
        }
        set
        {
            if (oControl == null)
            {
                DefaultVal = value;
                return;
            }
            ComboBox oBox = (ComboBox)oControl;
            oBox.Value = value;
            if (oBox.CurrentItemNo == 0 && lEditable && !value.IsNil)
                oBox.CurrentText = Functions.AsString(value);
        }
    }
}

/// <summary>A single-line text; its description is the control's tool tip. (oSize, cDescription)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementText : GUIElement
{
    protected string cDescription = "";

    [ClipperCallingConvention(new string[] { "oSize", "cDescription" })]
    public GUIElementText(params __Usual[] a)
    {
        a = a ?? new __Usual[0];
        oSize = a.Length > 0 ? _SizeOf(a[0]) : null;
        if (a.Length > 1 && !a[1].IsNil)
            cDescription = Functions.AsString(a[1]);
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        SingleLineEdit oEdit = new SingleLineEdit(new __Usual[] { oOwner, nID, oPoint, oDim });
        if (cDescription != "")
            oEdit.ToolTipText = cDescription;
        return oEdit;
    }

    public override __Usual Value
    {
        get { return oControl == null ? DefaultVal : (__Usual)oControl.TextValue; }
        set
        {
            if (oControl == null)
                DefaultVal = value;
            else
                oControl.TextValue = value.IsNil ? "" : Functions.AsString(value);
        }
    }
}

/// <summary>
/// A number with nLength digits and nDecimals decimals; a field spec given (the price fields' priceFieldSpec)
/// decides its length and decimals. (nLength, nDecimals, oFieldSpec, oSize)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementNumeric : GUIElementText
{
    protected int nLength = 12;
    protected int nDecimals;

    [ClipperCallingConvention(new string[] { "nLength", "nDecimals", "oFieldSpec", "oSize" })]
    public GUIElementNumeric(params __Usual[] a) : base(new __Usual[0])
    {
        a = a ?? new __Usual[0];
        if (a.Length > 0 && a[0].IsNumeric)
            nLength = (int)a[0];
        if (a.Length > 1 && a[1].IsNumeric)
            nDecimals = (int)a[1];
        FieldSpec oFieldSpec = a.Length > 2 ? __Usual.ToObject(a[2]) as FieldSpec : null;
        if (oFieldSpec != null)
        {
            nLength = oFieldSpec.Length;
            nDecimals = oFieldSpec.Decimals;
        }
        oSize = a.Length > 3 ? _SizeOf(a[3]) : null;
        if (oSize == null)
            oSize = new Dimension(new __Usual[] { 100, 20 });
    }

    /// <summary>A single-line edit with a numeric field spec of the element's length and decimals (its Value is the number typed).</summary>
    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        Control oEdit = base._CreateControl(oOwner, nID, oPoint, oDim);
        oEdit.FieldSpec = new FieldSpec(new __Usual[] { __Usual._NIL, "N", nLength, nDecimals });
        return oEdit;
    }

    /// <summary>The number typed (0 when the text is no number).</summary>
    public override __Usual Value
    {
        get { return oControl == null ? DefaultVal : (__Usual)Functions.Round(Functions.Val(oControl.TextValue), nDecimals); }
        set
        {
            if (oControl == null)
                DefaultVal = value;
            else
                oControl.TextValue = value.IsNil ? "" : Functions.AllTrim(Functions.Str(value, nLength, nDecimals));
        }
    }
}

/// <summary>A fixed text (no input). (cText, oSize)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementFixedText : GUIElementText
{
    [ClipperCallingConvention(new string[] { "cText", "oSize" })]
    public GUIElementFixedText(params __Usual[] a) : base(new __Usual[0])
    {
        a = a ?? new __Usual[0];
        if (a.Length > 0 && !a[0].IsNil)
            DefaultVal = a[0];
        oSize = a.Length > 1 ? _SizeOf(a[1]) : null;
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        return new FixedText(new __Usual[] { oOwner, nID, oPoint, oDim, "" });
    }
}

/// <summary>A multi-line text. (aSize {width, lines}, nType)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementMultiLine : GUIElementText
{
    [ClipperCallingConvention(new string[] { "aSize", "nType" })]
    public GUIElementMultiLine(params __Usual[] a) : base(new __Usual[0])
    {
        a = a ?? new __Usual[0];
        int nWidth = 200, nLines = 3;
        if (a.Length > 0 && Functions.IsArray(a[0]))
        {
            __Array aSize = (__Array)a[0];
            if (Functions.ALen(aSize) > 0 && aSize[0].IsNumeric)
                nWidth = (int)aSize[0];
            if (Functions.ALen(aSize) > 1 && aSize[1].IsNumeric)
                nLines = (int)aSize[1];
        }
        oSize = new Dimension(new __Usual[] { nWidth, nLines * 16 + 4 });
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        return new MultiLineEdit(new __Usual[] { oOwner, nID, oPoint, oDim });
    }
}

/// <summary>A date; its value is the date (a VO date). (…, oSize as the fourth argument)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementDateTimePicker : GUIElement
{
    [ClipperCallingConvention(new string[] { "uReserved1", "uReserved2", "uReserved3", "oSize" })]
    public GUIElementDateTimePicker(params __Usual[] a)
    {
        oSize = a != null && a.Length > 3 ? _SizeOf(a[3]) : null;
        if (oSize == null)
            oSize = new Dimension(new __Usual[] { 120, 20 });
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        return new DateTimePicker(new __Usual[] { oOwner, nID, oPoint, oDim });
    }

    public override __Usual Value
    {
        get { return oControl == null ? DefaultVal : oControl.Value; }
        set
        {
            if (oControl == null)
                DefaultVal = value;
            else if (!value.IsNil && !Functions.Empty(value))
                oControl.Value = value;
        }
    }
}

/// <summary>
/// A push button that calls the dialog's method named cMethod. (cMethod, nType, cCaption,
/// cDescription, oSize)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementButton : GUIElement
{
    protected string cMethod;
    protected string cCaption;
    protected string cDescription;

    [ClipperCallingConvention(new string[] { "cMethod", "nType", "cCaption", "cDescription", "oSize" })]
    public GUIElementButton(params __Usual[] a)
    {
        a = a ?? new __Usual[0];
        cMethod = a.Length > 0 ? Functions.AsString(a[0]) : "";
        cCaption = a.Length > 2 && !a[2].IsNil ? Functions.AsString(a[2]) : "";
        cDescription = a.Length > 3 && !a[3].IsNil ? Functions.AsString(a[3]) : "";
        oSize = a.Length > 4 ? _SizeOf(a[4]) : null;
        nType = a.Length > 1 && a[1].IsNumeric ? (int)a[1] : 0;
        if (oSize == null)
            oSize = nType == 1 || nType == 2 ? new Dimension(new __Usual[] { 200, 20 }) : new Dimension(new __Usual[] { 80, 22 });
    }

    protected override Control _CreateControl(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        if (nType == 1 || nType == 2)
            return _CreateChooser(oOwner, nID, oPoint, oDim);
        PushButton oButton = new PushButton(new __Usual[] { oOwner, nID, oPoint, oDim, cCaption });
        oButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol(cMethod), cCaption, cDescription });
        return oButton;
    }

    /// <summary>A button has no value; a chooser's value is what its method chose (SetMethodResult).</summary>
    public override __Usual Value
    {
        get { return nType == 1 || nType == 2 ? uResult : __Usual._NIL; }
        set { if (nType == 1 || nType == 2) SetMethodResult(Functions.AsString(value), value); }
    }

    /// <summary>
    /// nType 1 and 2 make a chooser: a read-only text showing the choice, a "..." button calling
    /// cMethod and (1 only) an "X" button calling "Clear" + cMethod; the dialog's method puts its
    /// choice in with SetMethodResult.
    /// </summary>
    protected int nType;
    protected __Usual uResult = __Usual._NIL;
    protected PushButton oSelectButton;
    protected PushButton oClearButton;

    protected virtual Control _CreateChooser(Window oOwner, int nID, Point oPoint, Dimension oDim)
    {
        int nWidth = (int)oDim.Width, nHeight = (int)oDim.Height, nButtons = nType == 1 ? 2 : 1;
        SingleLineEdit oText = new SingleLineEdit(new __Usual[] { oOwner, nID, oPoint, new Dimension(new __Usual[] { System.Math.Max(20, nWidth - nButtons * 24), nHeight }) });
        oText.ReadOnly = true;
        oSelectButton = new PushButton(new __Usual[] { oOwner, -1, new Point(new __Usual[] { (int)oPoint.X + nWidth - nButtons * 22, oPoint.Y }), new Dimension(new __Usual[] { 20, nHeight }), "..." });
        oSelectButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol(cMethod), cCaption, cDescription });
        if (nType == 1)
        {
            oClearButton = new PushButton(new __Usual[] { oOwner, -1, new Point(new __Usual[] { (int)oPoint.X + nWidth - 22, oPoint.Y }), new Dimension(new __Usual[] { 20, nHeight }), "X" });
            oClearButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("Clear" + cMethod), Torvoza.Galtenix.Language.Language.GetLang("LANG_CLEAR"), "" });
        }
        if (!uResult.IsNil)
            oText.TextValue = Functions.AsString(uResult);
        return oText;
    }

    /// <summary>The chooser's "..." button (null before Draw or for a plain button).</summary>
    public virtual PushButton SelectButton
    {
        get { return oSelectButton; }
    }

    /// <summary>The chooser's "X" button (type 1 only).</summary>
    public virtual PushButton ClearButton
    {
        get { return oClearButton; }
    }

    /// <summary>What the chooser's method chose: cText is shown, uValue is the element's value.</summary>
    public virtual void SetMethodResult(string cText, __Usual uValue)
    {
        uResult = uValue;
        if (oControl != null)
            oControl.TextValue = cText ?? "";
    }

    public override void SetReadOnly(bool lReadOnly)
    {
        this.lReadOnly = lReadOnly;
        if (nType != 1 && nType != 2)
        {
            base.SetReadOnly(lReadOnly);
            return;
        }
        // the text stays read-only (only the buttons choose); read-only disables the buttons
        if (oSelectButton != null) { if (lReadOnly) oSelectButton.Disable(); else oSelectButton.Enable(); }
        if (oClearButton != null) { if (lReadOnly) oClearButton.Disable(); else oClearButton.Enable(); }
    }
}

/// <summary>
/// Rows of (label, element) drawn on a window: labels in one column, controls in the next, one
/// row per element from the start point downwards.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicGUIDrawer
{
    protected __Array aLabels = new __Array();
    protected __Array aElements = new __Array();
    protected DrawerProperties oProperties = new DrawerProperties();
    protected int nNextID = 200;

    public DynamicGUIDrawer() { }
    public DynamicGUIDrawer(DrawerProperties oProperties) { DrawerProperties = oProperties; }

    public virtual DrawerProperties DrawerProperties
    {
        get { return oProperties; }
        set { oProperties = value ?? new DrawerProperties(); }
    }

    /// <summary>The rows in the order they were added, each an array of its elements (as the VO drawer gives them:
    /// callers index [row, column]; GUIElementCollection opens the rows).</summary>
    public virtual __Array GUIElements
    {
        get
        {
            __Array aRows = new __Array();
            for (int i = 0; i < Functions.ALen(aElements); i++)
            {
                __Array aRow = new __Array();
                foreach (GUIElement o in _RowElements(i))
                    Functions.AAdd(aRow, o);
                Functions.AAdd(aRows, aRow);
            }
            return aRows;
        }
    }

    public virtual void Add(string cLabel, GUIElement oElement)
    {
        Functions.AAdd(aLabels, cLabel ?? "");
        Functions.AAdd(aElements, oElement);
    }

    /// <summary>Add(cLabel, oElement | {oElement, …}): a row of one element or of several side by side.</summary>
    [ClipperCallingConvention(new string[] { "cLabel", "oElement" })]
    public virtual void Add(params __Usual[] a)
    {
        // Add({oElement, …}) alone: a row of elements without a label (the row brings its own FixedText)
        if (a != null && a.Length == 1 && Functions.IsArray(a[0]))
        {
            Functions.AAdd(aLabels, "");
            Functions.AAdd(aElements, a[0]);
            return;
        }
        string cLabel = a != null && a.Length > 0 && !a[0].IsNil ? Functions.AsString(a[0]) : "";
        __Usual uElement = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
        if (Functions.IsArray(uElement))
        {
            Functions.AAdd(aLabels, cLabel);
            Functions.AAdd(aElements, uElement);
        }
        else
        {
            Add(cLabel, __Usual.ToObject(uElement) as GUIElement);
        }
    }

    /// <summary>The elements of row nRow (from 0): one, or the several of an array row.</summary>
    protected virtual System.Collections.Generic.List<GUIElement> _RowElements(int nRow)
    {
        var aRow = new System.Collections.Generic.List<GUIElement>();
        __Usual uEntry = aElements[nRow];
        if (Functions.IsArray(uEntry))
        {
            foreach (__Usual u in (__Array)uEntry)
            {
                GUIElement o = __Usual.ToObject(u) as GUIElement;
                if (o != null) aRow.Add(o);
            }
        }
        else if (__Usual.ToObject(uEntry) is GUIElement)
        {
            aRow.Add((GUIElement)__Usual.ToObject(uEntry));
        }
        return aRow;
    }

    protected virtual int _RowWidth(int nRow)
    {
        int nWidth = 0;
        foreach (GUIElement o in _RowElements(nRow))
            nWidth += (nWidth > 0 ? oProperties.nLabelGap : 0) + (int)o.Size.Width;
        return nWidth;
    }

    protected virtual int _RowHeight(int nRow)
    {
        int nHeight = oProperties.nRowHeight;
        foreach (GUIElement o in _RowElements(nRow))
            nHeight = Math.Max(nHeight, (int)o.Size.Height);
        return nHeight;
    }

    /// <summary>Width of the widest label on oWindow's font (pixels).</summary>
    public virtual int GetMaxLabelWidth(Window oWindow, uint nItems = 0)
    {
        int nMax = 0;
        System.Drawing.Font oFont = oWindow != null ? oWindow.Form.Font : System.Windows.Forms.Control.DefaultFont;
        for (int i = 0; i < Functions.ALen(aLabels); i++)
        {
            int nWidth = System.Windows.Forms.TextRenderer.MeasureText(Functions.AsString(aLabels[i]), oFont).Width;
            nMax = Math.Max(nMax, nWidth);
        }
        return nMax;
    }

    /// <summary>Height of all rows with their gaps.</summary>
    public virtual int GetCalculatedHeight()
    {
        int nHeight = string.IsNullOrEmpty(oProperties.BorderLabel) ? 0 : oProperties.nRowHeight + oProperties.nRowGap;
        for (int i = 0; i < Functions.ALen(aElements); i++)
            nHeight += _RowHeight(i) + oProperties.nRowGap;
        return nHeight;
    }

    /// <summary>Width of the widest row of controls.</summary>
    public virtual int GetCalculatedWidth(Window oWindow, uint nItems = 0)
    {
        int nMax = 0;
        for (int i = 0; i < Functions.ALen(aElements); i++)
            nMax = Math.Max(nMax, _RowWidth(i));
        return nMax;
    }

    /// <summary>
    /// Draws the rows on oWindow, the first row's top at oStart (VO coordinates: y grows
    /// upwards); returns the box the rows take.
    /// </summary>
    public virtual BoundingBox Draw(Window oWindow, Point oStart)
    {
        int nLabelWidth = oProperties.nLabelWidth > 0 ? oProperties.nLabelWidth : GetMaxLabelWidth(oWindow);
        int nLeft = (int)oStart.X;
        int nTop = (int)oStart.Y;
        int nWidth = 0;
        if (!string.IsNullOrEmpty(oProperties.BorderLabel))
        {
            FixedText oCaption = new FixedText(new __Usual[] { oWindow, nNextID++, new Point(new __Usual[] { nLeft, nTop - oProperties.nRowHeight }), new Dimension(new __Usual[] { Math.Max(nLabelWidth, 8 * oProperties.BorderLabel.Length), oProperties.nRowHeight }), oProperties.BorderLabel });
            if (!oProperties.GroupOwnerAlignment.IsNil)
                oCaption.OwnerAlignment = oProperties.GroupOwnerAlignment;
            nTop -= oProperties.nRowHeight + oProperties.nRowGap;
        }
        for (int i = 0; i < Functions.ALen(aElements); i++)
        {
            var aRow = _RowElements(i);
            if (aRow.Count == 0)
                continue;
            int nHeight = _RowHeight(i);
            int nBottom = nTop - nHeight;
            string cLabel = Functions.AsString(aLabels[i]);
            if (!string.IsNullOrEmpty(cLabel))
            {
                new FixedText(new __Usual[] { oWindow, nNextID++, new Point(new __Usual[] { nLeft, nBottom }), new Dimension(new __Usual[] { nLabelWidth, oProperties.nRowHeight }), cLabel });
            }
            int nX = nLeft + nLabelWidth + oProperties.nLabelGap;
            foreach (GUIElement oElement in aRow)
            {
                oElement.Draw(oWindow, nNextID++, new Point(new __Usual[] { nX, nBottom }));
                nX += (int)oElement.Size.Width + oProperties.nLabelGap;
            }
            nWidth = Math.Max(nWidth, nLabelWidth + oProperties.nLabelGap + _RowWidth(i));
            nTop = nBottom - oProperties.nRowGap;
        }
        return new BoundingBox(new __Usual[] { new Point(new __Usual[] { nLeft, nTop }), new Dimension(new __Usual[] { nWidth, (int)oStart.Y - nTop }) });
    }

    /// <summary>The elements' values, in the order they were added.</summary>
    public virtual __Array Values
    {
        get
        {
            __Array aValues = new __Array();
            foreach (__Usual uElement in GUIElementsFlat)
            {
                GUIElement oElement = (GUIElement)__Usual.ToObject(uElement);
                Functions.AAdd(aValues, oElement.Value);
            }
            return aValues;
        }
    }

    /// <summary>A row of one element without a label (e.g. a fixed text).</summary>
    public virtual void Add(GUIElement oElement)
    {
        Add("", oElement);
    }

    /// <summary>Draw with the window and start point passed as usuals.</summary>
    public virtual BoundingBox Draw(__Usual oWindow, __Usual oStart)
    {
        return Draw((Window)__Usual.ToObject(oWindow), (Point)__Usual.ToObject(oStart));
    }

    /// <summary>The elements one by one, in the order they were added (the rows opened).</summary>
    public virtual __Array GUIElementsFlat
    {
        get
        {
            __Array aAll = new __Array();
            for (int i = 0; i < Functions.ALen(aElements); i++)
                foreach (GUIElement o in _RowElements(i))
                    Functions.AAdd(aAll, o);
            return aAll;
        }
    }

    /// <summary>
    /// Adds a row per data field of the flag oFlag (its groups and group elements, those the view
    /// filter includes; GUI-only fields have no data and are left out), labelled with the field's
    /// label and bound to its field cache. oOwner and lWithCheckBoxes are the dialog's: in a
    /// multiple edit the collection of these elements is put into MultipleEditMode by the dialog.
    /// </summary>
    public virtual void AddFlagCache(Torvoza.Galtenix.Classes.FlagCache oFlag, Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oFilter, Window oOwner, bool lWithCheckBoxes)
    {
        if (oFlag == null || !oFlag.Enable || (oFilter != null && !oFilter.Include(oFlag)))
            return;
        foreach (__Usual uGroup in oFlag.Groups)
        {
            Torvoza.Galtenix.Classes.GroupCache oGroup = (Torvoza.Galtenix.Classes.GroupCache)__Usual.ToObject(uGroup);
            if (oFilter != null && !oFilter.Include(oGroup))
                continue;
            foreach (__Usual uElement in oGroup.Elements)
            {
                Torvoza.Galtenix.Classes.GroupElementCache oGEC = (Torvoza.Galtenix.Classes.GroupElementCache)__Usual.ToObject(uElement);
                if (oGEC.Fields == null || (oFilter != null && !oFilter.Include(oGEC)))
                    continue;
                foreach (__Usual uField in oGEC.Fields)
                {
                    Torvoza.Galtenix.Classes.FieldCache oField = (Torvoza.Galtenix.Classes.FieldCache)__Usual.ToObject(uField);
                    if (oField.IsGui || (oFilter != null && !oFilter.Include(oField)))
                        continue;
                    GUIElement oGE = oField.Type == "l" ? new GUIElementLogical() : oField.Type == "N" ? new GUIElementNumeric() : oField.Type == "P" ? new GUIElementDateTimePicker() : (GUIElement)new GUIElementText();
                    oGE.FieldCache = oField;
                    Add(oField.Label, oGE);
                }
            }
        }
    }
}

/// <summary>
/// A dialog showing a drawer's rows with OK and Cancel. After OK, Result is 1 and Values holds
/// the elements' values (in the order they were added); Cancel leaves Result 0.
/// (oOwner, nType, cCaption, oDrawer)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicGUIDialog : DialogWindow
{
    protected DynamicGUIDrawer oDrawer;
    protected __Array aValues = new __Array();
    protected PushButton oOKButton;
    protected PushButton oCancelButton;

    [ClipperCallingConvention(new string[] { "oOwner", "nType", "cCaption", "oDrawer" })]
    public DynamicGUIDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        a = a ?? new __Usual[0];
        if (a.Length > 2 && !a[2].IsNil)
            this.Caption = Functions.AsString(a[2]);
        oDrawer = a.Length > 3 ? __Usual.ToObject(a[3]) as DynamicGUIDrawer : null;
        // The plain form (oOwner, nType, cCaption, aLabels, aTypes, aValues, l, aWidths): one row per label.
        if (oDrawer == null && a.Length > 4 && Functions.IsArray(a[3]))
            oDrawer = _DrawerFromArrays(a);
        if (oDrawer != null)
            _Layout();
    }

    protected virtual void _Layout()
    {
        int nWidth = oDrawer.GetMaxLabelWidth(this) + oDrawer.DrawerProperties.nLabelGap + oDrawer.GetCalculatedWidth(this) + 20;
        int nRows = oDrawer.GetCalculatedHeight();
        int nHeight = nRows + 60;
        this.Form.ClientSize = new System.Drawing.Size(Math.Max(nWidth, 200), nHeight);
        oDrawer.Draw(this, new Point(new __Usual[] { 10, nHeight - 10 }));
        oOKButton = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { Math.Max(nWidth, 200) - 180, 10 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oOKButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oCancelButton = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { Math.Max(nWidth, 200) - 90, 10 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancelButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
    }

    public virtual DynamicGUIDrawer Drawer
    {
        get { return oDrawer; }
    }

    /// <summary>The elements' values taken at OK (empty before).</summary>
    public virtual __Array Values
    {
        get { return aValues; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        if (oDrawer != null)
            aValues = oDrawer.Values;
        this.EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        this.EndDialog(0);
        return __Usual._NIL;
    }

    /// <summary>The alignment of each element column (kept as the caller sets it; 1 = the elements span the dialog's width).</summary>
    public virtual __Array ElementAlignment { get; set; }

    /// <summary>Shows the values only (a user without write rights): every element read-only, OK disabled.</summary>
    public virtual void SetReadOnly(bool lReadOnly)
    {
        if (oDrawer != null)
        {
            foreach (__Usual uRow in oDrawer.GUIElements)
                foreach (__Usual uElement in (__Array)__Usual.ToObject(uRow))
                    ((GUIElement)__Usual.ToObject(uElement)).SetReadOnly(lReadOnly);
        }
        if (oOKButton != null)
        {
            if (lReadOnly)
                oOKButton.Disable();
            else
                oOKButton.Enable();
        }
    }

    /// <summary>
    /// The rows of the plain form: label i with an element of type aTypes[i] ("l" check box, "N" number, "I" whole number,
    /// "M" several lines, else text) starting with aValues[i]; aWidths[i] (when given) is its width.
    /// </summary>
    protected virtual DynamicGUIDrawer _DrawerFromArrays(__Usual[] a)
    {
        __Array aLabels = (__Array)a[3];
        __Array aTypes = Functions.IsArray(a[4]) ? (__Array)a[4] : new __Array();
        __Array aStart = a.Length > 5 && Functions.IsArray(a[5]) ? (__Array)a[5] : new __Array();
        __Array aWidths = a.Length > 7 && Functions.IsArray(a[7]) ? (__Array)a[7] : new __Array();
        DynamicGUIDrawer oNew = new DynamicGUIDrawer();
        for (int i = 0; i < (int)Functions.ALen(aLabels); i++)
        {
            string cType = i < (int)Functions.ALen(aTypes) ? Functions.AsString(aTypes.__GetElement(i)) : "C";
            int nWidth = i < (int)Functions.ALen(aWidths) && aWidths.__GetElement(i).IsNumeric && (int)aWidths.__GetElement(i) > 0 ? (int)aWidths.__GetElement(i) : 200;
            GUIElement oElement;
            if (cType == "l" || cType == "L")
                oElement = new GUIElementLogical();
            else if (cType == "N" || cType == "I")
                oElement = new GUIElementNumeric(new __Usual[] { 12, cType == "I" ? 0 : 2, __Usual._NIL, new __Usual(new Dimension(new __Usual[] { nWidth, 20 })) });
            else if (cType == "M")
                oElement = new GUIElementMultiLine(new __Usual[] { new __Usual(new __Array(new __Usual[] { nWidth })) });
            else
                oElement = new GUIElementText(new __Usual[] { new __Usual(new Dimension(new __Usual[] { nWidth, 20 })) });
            if (i < (int)Functions.ALen(aStart))
                oElement.DefaultVal = oElement is GUIElementNumeric && Functions.IsString(aStart.__GetElement(i)) ? Functions.Val((string)aStart.__GetElement(i)) : aStart.__GetElement(i);
            oNew.Add(Functions.AsString(aLabels.__GetElement(i)), oElement);
        }
        return oNew;
    }
}
