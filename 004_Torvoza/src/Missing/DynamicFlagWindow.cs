using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The elements of a dynamic window (rows may hold several elements side by side, as an array).
/// (aGUIElements)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class GUIElementCollection
{
    protected __Array aGUIElements;

    public GUIElementCollection(__Array aGUIElements)
    {
        this.aGUIElements = aGUIElements ?? new __Array();
    }

    public virtual __Array GUIElements
    {
        get { return aGUIElements; }
    }

    /// <summary>The elements one by one (rows opened), without labels (GUIElementFixedText); without
    /// the empty ones unless lIncludeEmpty.</summary>
    public virtual __Array GetGUIElementsFlatNoFixedText(bool lIncludeEmpty)
    {
        __Array aFlat = new __Array();
        _AddFlat(aFlat, aGUIElements, lIncludeEmpty);
        return aFlat;
    }

    private static void _AddFlat(__Array aFlat, __Array aFrom, bool lIncludeEmpty)
    {
        foreach (__Usual u in aFrom)
        {
            if (Functions.IsArray(u))
                _AddFlat(aFlat, (__Array)u, lIncludeEmpty);
            else if (__Usual.ToObject(u) is GUIElement oElement && !(oElement is GUIElementFixedText) && (lIncludeEmpty || !Functions.Empty(oElement.Value)))
                Functions.AAdd(aFlat, oElement);
        }
    }

    /// <summary>
    /// The result of a report option's choose method (ReportOptionWindow.ChooseXxx): the fields
    /// whose calculate function is that method get the chosen value, which ReportManager writes
    /// into the report's options; cText is what was chosen, in words, kept as the field's
    /// description.
    /// </summary>
    public virtual void SetMethodResult(__Symbol symName, string cText, object oValue)
    {
        string cMethod = symName.ToString();
        foreach (__Usual u in GetGUIElementsFlatNoFixedText(true))
        {
            GUIElement oElement = (GUIElement)__Usual.ToObject(u);
            if (oElement.FieldCache != null && string.Equals(oElement.FieldCache.CalculateFunction, cMethod, System.StringComparison.OrdinalIgnoreCase))
            {
                oElement.Value = oValue == null ? __Usual._NIL : oValue is string ? (__Usual)(string)oValue : new __Usual(oValue);
                oElement.FieldCache.Description = cText;
            }
        }
    }

    /// <summary>Several items are edited together: only the fields given a value are written to each (the empty ones keep every item's own value).</summary>
    public virtual bool MultipleEditMode { get; set; }

    /// <summary>Enables or disables the elements that depend on a check box (a logical's children) as the check boxes stand.</summary>
    public virtual void UpdateEnableDisableByControls()
    {
        foreach (__Usual u in GetGUIElementsFlatNoFixedText(true))
            if (__Usual.ToObject(u) is GUIElementLogical oLogical)
                oLogical.EnableDisableChildren();
    }

    public virtual void SetReadOnly(bool lReadOnly)
    {
        foreach (__Usual u in GetGUIElementsFlatNoFixedText(true))
            ((GUIElement)__Usual.ToObject(u)).SetReadOnly(lReadOnly);
        if (!lReadOnly)
            UpdateEnableDisableByControls();
    }

    /// <summary>Shows the values of aData (DynamicFieldData) in the elements of their fields; an element without data is emptied.</summary>
    public virtual void LoadFromDynamicFieldData(__Array aData)
    {
        foreach (__Usual u in GetGUIElementsFlatNoFixedText(true))
        {
            GUIElement oElement = (GUIElement)__Usual.ToObject(u);
            if (oElement.FieldCache == null)
                continue;
            DynamicFieldData oFound = null;
            foreach (__Usual uData in aData ?? new __Array())
                if (__Usual.ToObject(uData) is DynamicFieldData oData && oData.FieldNo == oElement.FieldCache.FieldNo
                    && oData.GroupElementNo == oElement.FieldCache.GroupElement.GroupElementNo && oData.GroupNo == oElement.FieldCache.GroupElement.Group.GroupNo
                    && oData.FlagNo == oElement.FieldCache.GroupElement.Group.Flag.FlagNo)
                    oFound = oData;
            oElement.DynamicFieldData = oFound;
            if (oFound == null)
                oElement.Clear();
            else
                oElement.Value = oFound.Value;
        }
        UpdateEnableDisableByControls();
    }

    /// <summary>Puts the elements' values into oManager (a value for a field without data makes its data; in MultipleEditMode empty ones are skipped).</summary>
    public virtual void SaveToManager(FieldDataManager oManager)
    {
        foreach (__Usual u in GetGUIElementsFlatNoFixedText(true))
        {
            GUIElement oElement = (GUIElement)__Usual.ToObject(u);
            if (oElement.FieldCache == null)
                continue;
            __Usual uValue = oElement.Value;
            if (MultipleEditMode && Functions.Empty(uValue))
                continue;
            DynamicFieldData oData = oManager.GetField(oElement.FieldCache);
            if (oData == null)
            {
                if (Functions.Empty(uValue))
                    continue;
                oData = oManager.Create(oElement.FieldCache);
            }
            else if (__Usual.__InexactEquals(oData.Value, uValue))
                continue;
            oData.Value = uValue;
        }
    }

    /// <summary>The element whose control is oControl (also a label); null when none is.</summary>
    public virtual GUIElement GetGUIElementFromControl(Control oControl)
    {
        if (oControl == null)
            return null;
        __Array aFlat = new __Array();
        _AddFlatAll(aFlat, aGUIElements);
        foreach (__Usual u in aFlat)
        {
            GUIElement oElement = __Usual.ToObject(u) as GUIElement;
            if (oElement != null && oElement.ContainsControl(oControl))
                return oElement;
        }
        return null;
    }

    private static void _AddFlatAll(__Array aFlat, __Array aFrom)
    {
        foreach (__Usual u in aFrom)
        {
            if (Functions.IsArray(u))
                _AddFlatAll(aFlat, (__Array)u);
            else if (__Usual.ToObject(u) is GUIElement)
                Functions.AAdd(aFlat, u);
        }
    }
}

/// <summary>
/// The tab page of one flag of a dynamic window: DrawControls draws the flag's groups (the group's
/// label as heading) with one input per shown field (check box, number, date, text by the field's
/// type); a check box enables the fields it disables-by; the page scrolls to the rows it cannot show. (oOwner, oProject, oFlag)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicFlagWindow : TabDialogPage
{
    protected Project oProject;
    protected FlagCache oFlag;
    protected GUIElementCollection oGUIElementCollection;
    protected bool lReadOnly;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oFlag" })]
    public DynamicFlagWindow(params __Usual[] a) : base(a)
    {
        oProject = a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oFlag = a.Length > 2 ? __Usual.ToObject(a[2]) as FlagCache : null;
    }

    /// <summary>Null until DrawControls ran.</summary>
    public virtual GUIElementCollection GUIElementCollection
    {
        get { return oGUIElementCollection; }
    }

    public virtual bool ControlsDrawn
    {
        get { return oGUIElementCollection != null; }
    }

    /// <summary>The view filter of the page's window: DrawControls draws only the groups and group elements it includes (null: all).</summary>
    public virtual Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter DynamicCacheFilter { get; set; }

    public virtual void SetReadOnly(bool lReadOnly)
    {
        this.lReadOnly = lReadOnly;
        if (oGUIElementCollection != null)
            foreach (__Usual u in oGUIElementCollection.GetGUIElementsFlatNoFixedText(true))
                ((GUIElement)__Usual.ToObject(u)).SetReadOnly(lReadOnly);
    }

    /// <summary>A push button in the page's bottom row, left to right; its click calls the page's
    /// method named by the label (SAVE → Save). lDefault makes it the page's default button.</summary>
    public virtual PushButton AppendButton(HyperLabel oLabel, bool lDefault)
    {
        nButtonX += 90;
        PushButton oButton = new PushButton(new __Usual[] { this, 300 + nButtonX / 90, new Point(new __Usual[] { nButtonX - 80, 10 }), new Dimension(new __Usual[] { 80, 24 }), oLabel.Caption });
        oButton.HyperLabel = oLabel;
        Functions.AAdd(aButtons, oButton);
        _EnableScrolling();
        if (lDefault)
            this.Form.AcceptButton = (System.Windows.Forms.IButtonControl)oButton.Surface;
        return oButton;
    }

    protected int nButtonX;
    /// <summary>Height of the rows DrawControls drew, from the canvas's top (0 before).</summary>
    protected int nRowsHeight;

    /// <summary>The page scrolls to the rows DrawControls drew and the bottom row of buttons under them (as RoomCoreDialog).</summary>
    protected virtual void _EnableScrolling()
    {
        if (nRowsHeight > 0)
            new ScrollBarHelper(this, new Dimension(100, nRowsHeight + (Functions.ALen(aButtons) > 0 ? 34 : 0))).EnableScrollBars(ScrollBarHelperStyle.Vertical);
        _PlaceButtons();
    }

    /// <summary>
    /// The bottom row stands at the page's bottom, or under the rows where they reach below it, as the page is resized
    /// (a page is drawn while its new tab page is small). Placed here: Mono's bottom anchor loses its place in a page
    /// resized while scrolled.
    /// </summary>
    protected virtual void _PlaceButtons()
    {
        System.Windows.Forms.Form oForm = this.Form;
        int nTop = oForm.AutoScrollPosition.Y + Math.Max(oForm.ClientSize.Height, oForm.AutoScrollMinSize.Height) - 34;
        foreach (__Usual u in aButtons)
            ((PushButton)__Usual.ToObject(u)).Surface.Top = nTop;
    }

    [ClipperCallingConvention(new string[] { "oResizeEvent" })]
    public override __Usual Resize(params __Usual[] a)
    {
        __Usual uResult = base.Resize(a);
        _PlaceButtons();
        return uResult;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void DrawControls(params __Usual[] a)
    {
        // drawn from the unscrolled canvas's top (a page may be drawn again)
        this.Form.AutoScrollPosition = new System.Drawing.Point(0, 0);
        __Array aAll = new __Array();
        int nTop = (int)Functions.IVarGet(this.CanvasArea, "Height") - 10;
        var oByFieldNo = new System.Collections.Generic.Dictionary<string, GUIElement>();
        foreach (FlagCache oDrawnFlag in _Flags())
        foreach (__Usual uGroup in oDrawnFlag.Groups)
        {
            GroupCache oGroup = (GroupCache)__Usual.ToObject(uGroup);
            if (DynamicCacheFilter != null && !DynamicCacheFilter.Include(oGroup))
                continue;
            DrawerProperties oProp = new DrawerProperties();
            oProp.BorderLabel = oGroup.Label;
            oProp.DrawGroupLabelAsHeading = true;
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer(oProp);
            foreach (__Usual uElement in oGroup.Elements)
            {
                if (DynamicCacheFilter != null && !DynamicCacheFilter.Include((GroupElementCache)__Usual.ToObject(uElement)))
                    continue;
                __Array aFields = ((GroupElementCache)__Usual.ToObject(uElement)).Fields;
                if (aFields == null)
                    continue;
                foreach (__Usual uField in aFields)
                {
                    FieldCache oField = (FieldCache)__Usual.ToObject(uField);
                    if (oField.IsGui)
                        continue;
                    GUIElement oGE = oField.Type == "l" ? new GUIElementLogical() : oField.Type == "N" ? new GUIElementNumeric() : oField.Type == "P" ? new GUIElementDateTimePicker() : (GUIElement)new GUIElementText();
                    oGE.FieldCache = oField;
                    oDrawer.Add(oField.Label, oGE);
                    Functions.AAdd(aAll, oGE);
                    oByFieldNo[oField.No ?? ""] = oGE;
                }
            }
            BoundingBox oBox = oDrawer.Draw(this, new Point(new __Usual[] { 10, nTop }));
            nTop -= (int)oBox.Height + 10;
        }
        nRowsHeight = (int)Functions.IVarGet(this.CanvasArea, "Height") - nTop;
        _EnableScrolling();
        // A check box's children are the fields it disables-by.
        foreach (GUIElement oGE in oByFieldNo.Values)
            foreach (string cNo in oGE.FieldCache.DisabledBy ?? new string[0])
                if (oByFieldNo.TryGetValue(cNo ?? "", out GUIElement oBy) && oBy is GUIElementLogical)
                    Functions.AAdd(((GUIElementLogical)oBy).Children, oGE);
        oGUIElementCollection = new GUIElementCollection(aAll);
        foreach (GUIElement oGE in oByFieldNo.Values)
            if (oGE is GUIElementLogical)
                ((GUIElementLogical)oGE).EnableDisableChildren();
        if (lReadOnly)
            SetReadOnly(true);
    }

    /// <summary>The flags DrawControls draws, one after the other: the page's flag.</summary>
    protected virtual System.Collections.Generic.IEnumerable<FlagCache> _Flags()
    {
        return oFlag == null ? new FlagCache[0] : new[] { oFlag };
    }

    /// <summary>The buttons AppendButton put in the bottom row, left to right.</summary>
    protected __Array aButtons = new __Array();

    /// <summary>The number of the page's flag ("" without a flag).</summary>
    public virtual string FlagNo
    {
        get { return oFlag == null ? "" : Functions.AsString(oFlag.FlagNo); }
    }
}
