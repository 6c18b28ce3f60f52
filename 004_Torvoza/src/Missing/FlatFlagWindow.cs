using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The flags of an item's dynamic fields shown flat, one under the other (not as tabs): a
/// FlatFlagSubWindow per flag of aFlagCaches (the flags of oWindowCache that the view filter
/// includes, or the flags a kind sets itself), laid out top-down by ResizeAndMove; other panels
/// (note, pictures) may be stacked in between (_ShowSubWin/_HideSubWin). Load shows the field data
/// manager's values of an item, Save writes the changed ones back through the manager.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FlatFlagWindow : ChildAppWindow
{
    protected Project oProject;
    protected __Array aFlagCaches = new __Array();
    protected __Array aSubWindows = new __Array();
    protected FieldDataManager oFieldDataManager;
    protected WindowCache oWindowCache;
    protected IDynamicCacheFilter oDynamicCacheFilter;
    protected DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
    protected DBItem oItem;
    protected int nLabelWidth = 150;
    /// <summary>Height of all stacked panels together.</summary>
    protected int nHeight;
    protected bool lIsReadOnly;
    /// <summary>A stacked panel told of an edit (#EDITED, as YellowNoteTabPage's note does) since the item was loaded or saved.</summary>
    protected bool lEdited;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public FlatFlagWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Form.AutoScroll = true;
    }

    public FlatFlagWindow(Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    /// <summary>The sub window of the flag cFlagNo, or null.</summary>
    public virtual FlatFlagSubWindow _GetSubWinForFlag(string cFlagNo)
    {
        foreach (__Usual u in aSubWindows)
        {
            FlatFlagSubWindow oSub = __Usual.ToObject(u) as FlatFlagSubWindow;
            if (oSub != null && oSub.Flag.FlagNo == cFlagNo)
                return oSub;
        }
        return null;
    }

    public virtual void LoadWithFilter(DBItem oItem, bool lSavingFirst, SimpleDynCacheFilter oFilter)
    {
        oDynamicCacheFilter = oFilter;
        Load(oItem, lSavingFirst);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DrawControls()
    {
        DrawControls(nLabelWidth);
    }

    /// <summary>Draws a sub window per flag of aFlagCaches (in that order), replacing the ones drawn before.</summary>
    public virtual void DrawControls(int nLabelWidth)
    {
        foreach (__Usual u in aSubWindows)
            ((Window)__Usual.ToObject(u)).Hide();
        aSubWindows = new __Array();
        foreach (__Usual u in aFlagCaches)
        {
            FlagCache oFlag = (FlagCache)__Usual.ToObject(u);
            FlatFlagSubWindow oSub = new FlatFlagSubWindow(this, oProject, oFlag, oDynamicCacheFilter, nLabelWidth, oProperties.lDrawRemoveButton);
            oSub.DrawControls();
            Functions.AAdd(aSubWindows, oSub);
            oSub.Position = Functions.ALen(aSubWindows);
            if (lIsReadOnly)
                oSub.SetReadOnly(true);
            oSub.Show();
        }
        ResizeAndMove(1);
    }

    /// <summary>A sub window's remove button removed a group element (the kinds tell their owner).</summary>
    public virtual void GroupElementCacheRemoved(GroupElementCache oGEC)
    {
    }

    /// <summary>
    /// Shows oItem: with lSavingFirst unsaved edits are offered for saving first (Cancel keeps the
    /// current item); the flags are those of the window cache the filter includes; the sub windows
    /// are drawn again and filled from the field data manager.
    /// </summary>
    public virtual bool Load(DBItem oItem, bool lSavingFirst)
    {
        if (lSavingFirst && !_QuerySave())
            return false;
        if (oItem == null || oFieldDataManager == null)
            return false;
        this.oItem = oItem;
        oFieldDataManager.Item = oItem;
        if (oWindowCache != null && oWindowCache.Flags != null)
        {
            aFlagCaches = new __Array();
            foreach (__Usual uFlag in oWindowCache.Flags)
            {
                FlagCache oFlag = __Usual.ToObject(uFlag) as FlagCache;
                if (oFlag != null && oFlag.Enable && _Shows(oDynamicCacheFilter, oFlag))
                    Functions.AAdd(aFlagCaches, oFlag);
            }
        }
        DrawControls();
        // the panels shown anew scrolled the window to them: it shows the first again
        this.Form.AutoScrollPosition = new System.Drawing.Point(0, 0);
        foreach (FlatFlagSubWindow oSub in _FlagSubWindows())
            oSub.LoadValues(oFieldDataManager);
        lEdited = false;
        return true;
    }

    /// <summary>Whether the filter shows oWC or something below it (a flag of a chosen group is drawn with that group only).</summary>
    public static bool _Shows(IDynamicCacheFilter oFilter, WindowCacheObject oWC)
    {
        if (oFilter == null || oFilter.Include(oWC))
            return true;
        if (oWC is FieldCache || oWC.Children == null)
            return false;
        foreach (__Usual u in oWC.Children)
            if (__Usual.ToObject(u) is WindowCacheObject oChild && _Shows(oFilter, oChild))
                return true;
        return false;
    }

    protected virtual System.Collections.Generic.List<FlatFlagSubWindow> _FlagSubWindows()
    {
        var aSubs = new System.Collections.Generic.List<FlatFlagSubWindow>();
        foreach (__Usual u in aSubWindows)
            if (__Usual.ToObject(u) is FlatFlagSubWindow oSub)
                aSubs.Add(oSub);
        return aSubs;
    }

    /// <summary>Removes a group element from its flag's sub window (its data deleted); false when it is not shown.</summary>
    public virtual bool RemoveGroupElement(GroupElementCache oGEC)
    {
        FlatFlagSubWindow oSub = oGEC == null ? null : _GetSubWinForFlag(oGEC.Group.Flag.FlagNo);
        if (oSub == null || !oSub.__RemoveGroupElementCache(oGEC))
            return false;
        ResizeAndMove(oSub.Position);
        return true;
    }

    public virtual void SetReadOnly(bool lReadOnly)
    {
        lIsReadOnly = lReadOnly;
        foreach (FlatFlagSubWindow oSub in _FlagSubWindows())
            oSub.SetReadOnly(lReadOnly);
    }

    /// <summary>
    /// Lays the stacked panels out top-down from position nFrom on: each takes the window's width
    /// and its own height and sits right under the one before it (from the scrolled canvas's top).
    /// </summary>
    public virtual void ResizeAndMove(uint nFrom)
    {
        int nWidth = (int)Functions.IVarGet(this.CanvasArea, "Width");
        int nTop = (int)Functions.IVarGet(this.CanvasArea, "Height") - this.Form.AutoScrollPosition.Y;
        nHeight = 0;
        uint nPos = 0;
        foreach (__Usual u in aSubWindows)
        {
            nPos++;
            Window oWin = (Window)__Usual.ToObject(u);
            int nWinHeight = (int)Functions.IVarGet(oWin.Size, "Height");
            if (nPos >= nFrom)
            {
                oWin.Size = new Dimension(new __Usual[] { nWidth, nWinHeight });
                oWin.Origin = new Point(new __Usual[] { 0, nTop - nWinHeight });
            }
            nTop -= nWinHeight;
            nHeight += nWinHeight;
        }
    }

    /// <summary>Takes a panel out of the stack (the kinds that stack panels do it).</summary>
    public virtual void _HideSubWin(Window oWin)
    {
        uint nPos = Functions.AScan(aSubWindows, oWin);
        if (Functions.Empty(nPos))
            return;
        Functions.ADel(aSubWindows, nPos);
        Functions.ASize(aSubWindows, Functions.ALen(aSubWindows) - 1);
        oWin.Hide();
        ResizeAndMove(nPos);
    }

    /// <summary>Puts a panel into the stack at position nIndexToShow.</summary>
    public virtual void _ShowSubWin(TabDialogPage oWin, uint nIndexToShow)
    {
        nIndexToShow = Math.Max(1, Math.Min(nIndexToShow, Functions.ALen(aSubWindows) + 1));
        Functions.ASize(aSubWindows, Functions.ALen(aSubWindows) + 1);
        Functions.AIns(aSubWindows, nIndexToShow);
        aSubWindows[(int)(nIndexToShow - 1)] = oWin;
        oWin.Show();
        ResizeAndMove(nIndexToShow);
    }

    /// <summary>Whether a note panel is shown (the kinds with note panels say so).</summary>
    public virtual bool NoteWindowIsShown
    {
        get { return false; }
    }

    public virtual bool PictureWindowIsShown
    {
        get { return false; }
    }

    /// <summary>The group element level edited alone (the kinds that edit one element).</summary>
    public virtual GroupElementCacheContainerLevel CurrentGroupElementCacheLevel
    {
        get { return null; }
    }

    public virtual bool EditGroupElementCacheLevel(GroupElementCacheContainerLevel oCL, DBItem oItem)
    {
        return false;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool RemoveCurrentGroupElement(params __Usual[] args)
    {
        return false;
    }

    public virtual bool ShowNoteWindow(bool lShow)
    {
        return false;
    }

    public virtual bool ShowPictureWindow(bool lShow)
    {
        return false;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool SwitchShowNote(params __Usual[] args)
    {
        return false;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual bool SwitchShowPicture(params __Usual[] args)
    {
        return false;
    }

    /// <summary>An edit notified by a stacked panel (#EDITED) marks the window edited.</summary>
    [ClipperCallingConvention(new string[] { "kNotification", "uDescription" })]
    public override __Usual Notify(params __Usual[] a)
    {
        if (a.Length > 0 && a[0] == new __Symbol("EDITED"))
            lEdited = true;
        return base.Notify(a);
    }

    /// <summary>Whether a stacked panel was edited or any shown value differs from the manager's (or is new and not empty).</summary>
    public virtual bool HasChanged
    {
        get
        {
            if (oFieldDataManager == null || oItem == null || lIsReadOnly)
                return false;
            if (lEdited)
                return true;
            foreach (FlatFlagSubWindow oSub in _FlagSubWindows())
                if (oSub.HasChanged(oFieldDataManager))
                    return true;
            return false;
        }
    }

    /// <summary>Writes the changed values through the field data manager (and the stacked panels); nothing when read-only.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a)
    {
        if (lIsReadOnly || oFieldDataManager == null || oItem == null)
            return false;
        foreach (FlatFlagSubWindow oSub in _FlagSubWindows())
            oSub.WriteValues(oFieldDataManager);
        bool lOk = oFieldDataManager.Save();
        foreach (__Usual u in aSubWindows)
            if (__Usual.ToObject(u) is TabDialogPage oPage && !(oPage is FlatFlagSubWindow))
                lOk = oPage.Save() && lOk;
        if (lOk)
            lEdited = false;
        return lOk;
    }

    /// <summary>Unsaved edits: asks whether to save them (Yes saves, No drops them, Cancel gives false). A deleted item (a zone deleted in its tree) is let go, with nothing to save.</summary>
    public virtual bool _QuerySave()
    {
        if (oItem != null && oItem.IsDeleted)
            oItem = null;
        if (!HasChanged)
            return true;
        int nAnswer = (int)new TextBox(new __Usual[] { new __Usual(this), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), 3 + 32 }).Show();
        if (nAnswer == 6)
            return Save();
        return nAnswer == 7;
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        return _QuerySave();
    }

    /// <summary>Exports the shown fields (label, value) of every flag to Word.</summary>
    public virtual void ExportAll2Word()
    {
        string cFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Galtenix_" + DateTime.Now.Ticks + ".doc");
        System.IO.File.WriteAllText(cFile, "<html><body>" + _ExportText("<h2>{0}</h2>", "<p><b>{0}</b>: {1}</p>") + "</body></html>");
        System.Diagnostics.Process.Start(cFile);
    }

    /// <summary>Exports the shown fields (flag, label, value) of every flag to Excel.</summary>
    public virtual void ExportAll2Excel()
    {
        string cFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Galtenix_" + DateTime.Now.Ticks + ".csv");
        System.IO.File.WriteAllText(cFile, _ExportText("{0}\r\n", "\t{0};{1}\r\n"));
        System.Diagnostics.Process.Start(cFile);
    }

    protected virtual string _ExportText(string cFlagFormat, string cFieldFormat)
    {
        var oText = new System.Text.StringBuilder();
        foreach (FlatFlagSubWindow oSub in _FlagSubWindows())
        {
            oText.AppendFormat(cFlagFormat, oSub.Flag.Label);
            if (oSub.GUIElementCollection != null)
                foreach (__Usual u in oSub.GUIElementCollection.GetGUIElementsFlatNoFixedText(false))
                {
                    GUIElement oElement = (GUIElement)__Usual.ToObject(u);
                    oText.AppendFormat(cFieldFormat, oElement.FieldCache == null ? "" : oElement.FieldCache.Label, Functions.AsString(oElement.Value));
                }
        }
        return oText.ToString();
    }
}

/// <summary>
/// One flag of a FlatFlagWindow: the flag's groups and their group elements (those the view filter
/// includes), a line per data field (a GUI field is a text line; the fields of a group element are one row of
/// GUIElementCollection.GUIElements); with lDrawRemoveButton a group element gets a remove button that
/// deletes its data and tells the owner (GroupElementCacheRemoved). (oOwner, oProject, oFlag,
/// oFilter, nLabelWidth, lDrawRemoveButton)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FlatFlagSubWindow : DynamicFlagWindow
{
    protected IDynamicCacheFilter oFilter;
    protected int nLabelWidth;
    protected bool lDrawRemoveButton;
    protected uint nPosition;
    protected FieldDataManager oManager;
    /// <summary>Group elements removed from this sub window (not drawn again).</summary>
    protected System.Collections.Generic.HashSet<GroupElementCache> oRemoved = new System.Collections.Generic.HashSet<GroupElementCache>();
    /// <summary>The group element of each drawn element.</summary>
    protected System.Collections.Generic.Dictionary<GUIElement, GroupElementCache> oElementOf = new System.Collections.Generic.Dictionary<GUIElement, GroupElementCache>();

    public FlatFlagSubWindow(FlatFlagWindow oOwner, Project oProject, FlagCache oFlag, IDynamicCacheFilter oFilter, int nLabelWidth, bool lDrawRemoveButton)
        : base(new __Usual(oOwner), new __Usual(oProject), new __Usual(oFlag))
    {
        this.oFilter = oFilter;
        this.nLabelWidth = nLabelWidth;
        this.lDrawRemoveButton = lDrawRemoveButton;
    }

    public virtual FlagCache Flag
    {
        get { return oFlag; }
    }

    /// <summary>Place in the owner's stack (1-based).</summary>
    public virtual uint Position
    {
        get { return nPosition; }
        set { nPosition = value; }
    }

    /// <summary>The size the owner lays the sub window out with.</summary>
    public virtual Dimension DrawSize
    {
        set { this.Size = value; }
    }

    /// <summary>Draws a heading per group and a row per field of its group elements (rows: arrays of elements).</summary>
    [ClipperCallingConvention(new string[] { })]
    public override void DrawControls(params __Usual[] a)
    {
        foreach (System.Windows.Forms.Control oControl in new System.Collections.Generic.List<System.Windows.Forms.Control>(System.Linq.Enumerable.Cast<System.Windows.Forms.Control>(this.Form.Controls)))
            oControl.Dispose();
        oElementOf.Clear();
        __Array aRows = new __Array();
        int nY = 10;
        var oByFieldNo = new System.Collections.Generic.Dictionary<string, GUIElement>();
        foreach (__Usual uGroup in oFlag.Groups)
        {
            GroupCache oGroup = (GroupCache)__Usual.ToObject(uGroup);
            if (!FlatFlagWindow._Shows(oFilter, oGroup))
                continue;
            var oHeading = new System.Windows.Forms.Label { Text = oGroup.Label, Left = 10, Top = nY, AutoSize = true, Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont, System.Drawing.FontStyle.Bold) };
            this.Form.Controls.Add(oHeading);
            nY += 24;
            foreach (__Usual uElement in oGroup.Elements)
            {
                GroupElementCache oGEC = (GroupElementCache)__Usual.ToObject(uElement);
                if (oGEC.Fields == null || oRemoved.Contains(oGEC) || (oFilter != null && !oFilter.Include(oGEC)))
                    continue;
                GUIElementRemoveButton oRemove = null;
                if (lDrawRemoveButton)
                {
                    oRemove = new GUIElementRemoveButton(() => { if (__RemoveGroupElementCache(oGEC)) (__Usual.ToObject(Owner) as FlatFlagWindow)?.GroupElementCacheRemoved(oGEC); });
                    System.Windows.Forms.Control oButton = oRemove.Draw(this, 0, new Point(new __Usual[] { 10 + nLabelWidth + 310, 0 }))?.Surface;
                    if (oButton != null) { oButton.Left = 10 + nLabelWidth + 310; oButton.Top = nY; }
                }
                __Array aRow = new __Array();
                foreach (__Usual uField in oGEC.Fields)
                {
                    FieldCache oField = (FieldCache)__Usual.ToObject(uField);
                    if (oFilter != null && !oFilter.Include(oField))
                        continue;
                    // A GUI field holds no data: its label is shown as a text line.
                    if (oField.IsGui)
                    {
                        this.Form.Controls.Add(new System.Windows.Forms.Label { Text = oField.Label, Left = 10, Top = nY + 3, AutoSize = true });
                        nY += 22;
                        continue;
                    }
                    GUIElement oGE = oField.Type == "l" ? new GUIElementLogical() : oField.Type == "N" ? new GUIElementNumeric() : oField.Type == "P" ? new GUIElementDateTimePicker() : (GUIElement)new GUIElementText();
                    oGE.FieldCache = oField;
                    this.Form.Controls.Add(new System.Windows.Forms.Label { Text = oField.Label, Left = 10, Top = nY + 3, Width = nLabelWidth });
                    System.Windows.Forms.Control oControl = oGE.Draw(this, 0, new Point(new __Usual[] { 10 + nLabelWidth, 0 }))?.Surface;
                    if (oControl != null)
                    {
                        oControl.Top = nY;
                        oControl.Left = 10 + nLabelWidth;
                    }
                    Functions.AAdd(aRow, new __Usual(oGE));
                    oElementOf[oGE] = oGEC;
                    oByFieldNo[(oGEC.No ?? "") + "/" + (oField.No ?? "")] = oGE;
                    nY += 26;
                }
                // the remove button ends its row (after the element's fields)
                if (oRemove != null)
                    Functions.AAdd(aRow, new __Usual(oRemove));
                if (Functions.ALen(aRow) != 0)
                    Functions.AAdd(aRows, aRow);
            }
            nY += 6;
        }
        foreach (var oPair in oByFieldNo)
            foreach (string cNo in oPair.Value.FieldCache.DisabledBy ?? new string[0])
                if (oByFieldNo.TryGetValue(oPair.Key.Substring(0, oPair.Key.IndexOf('/') + 1) + (cNo ?? ""), out GUIElement oBy) && oBy is GUIElementLogical)
                    Functions.AAdd(((GUIElementLogical)oBy).Children, oPair.Value);
        oGUIElementCollection = new GUIElementCollection(aRows);
        foreach (GUIElement oGE in oByFieldNo.Values)
            if (oGE is GUIElementLogical)
                ((GUIElementLogical)oGE).EnableDisableChildren();
        this.Size = new Dimension(new __Usual[] { (int)Functions.IVarGet(this.Size, "Width"), nY + 10 });
        if (lReadOnly)
            SetReadOnly(true);
    }

    protected virtual System.Collections.Generic.IEnumerable<GUIElement> _Elements()
    {
        if (oGUIElementCollection != null)
            foreach (__Usual u in oGUIElementCollection.GetGUIElementsFlatNoFixedText(true))
                if (__Usual.ToObject(u) is GUIElement oElement && oElement.FieldCache != null)
                    yield return oElement;
    }

    /// <summary>Shows the manager's values (a field without a value is emptied).</summary>
    public virtual void LoadValues(FieldDataManager oManager)
    {
        this.oManager = oManager;
        foreach (GUIElement oElement in _Elements())
        {
            DynamicFieldData oData = oManager.GetField(oElement.FieldCache);
            oElement.DynamicFieldData = oData;
            if (oData == null)
                oElement.Clear();
            else
                oElement.Value = oData.Value;
        }
    }

    /// <summary>Whether a shown value differs from the one it was loaded with (the window may have taken a new manager for the next load).</summary>
    public virtual bool HasChanged(FieldDataManager oManager)
    {
        oManager = this.oManager ?? oManager;
        foreach (GUIElement oElement in _Elements())
        {
            DynamicFieldData oData = oManager.GetField(oElement.FieldCache);
            if (oElement.ForceChanged || (oData == null ? !Functions.Empty(oElement.Value) : !__Usual.__InexactEquals(oData.Value, oElement.Value)))
                return true;
        }
        return false;
    }

    /// <summary>Puts the changed values into the manager (a new value — or a forced one — makes its field data).</summary>
    public virtual void WriteValues(FieldDataManager oManager)
    {
        foreach (GUIElement oElement in _Elements())
        {
            __Usual uValue = oElement.Value;
            DynamicFieldData oData = oManager.GetField(oElement.FieldCache);
            if (oData == null)
            {
                if (Functions.Empty(uValue) && !oElement.ForceChanged)
                    continue;
                oData = oManager.Create(oElement.FieldCache);
            }
            else if (__Usual.__InexactEquals(oData.Value, uValue) && !oElement.ForceChanged)
                continue;
            oData.Value = uValue;
            oElement.ForceChanged = false;
        }
    }

    /// <summary>
    /// Deletes the data of the group element oGEC and takes its rows out of the sub window (the
    /// sub window shrinks); false when it shows no such element.
    /// </summary>
    public virtual bool __RemoveGroupElementCache(GroupElementCache oGEC)
    {
        var aGone = new System.Collections.Generic.List<GUIElement>();
        foreach (var oPair in oElementOf)
            if (oPair.Value == oGEC)
                aGone.Add(oPair.Key);
        if (aGone.Count == 0)
            return false;
        if (oManager != null)
        {
            foreach (GUIElement oElement in aGone)
            {
                DynamicFieldData oData = oManager.GetField(oElement.FieldCache);
                if (oData != null)
                {
                    oData.Delete();
                    oData.Save();
                }
            }
            oManager.RemoveGroupElement(oGEC);
        }
        // Drawn again without the element; the values shown (edits not saved yet too) stay.
        var oValues = new System.Collections.Generic.Dictionary<FieldCache, __Usual>();
        foreach (GUIElement oElement in _Elements())
            oValues[oElement.FieldCache] = oElement.Value;
        oRemoved.Add(oGEC);
        DrawControls();
        foreach (GUIElement oElement in _Elements())
            if (oValues.TryGetValue(oElement.FieldCache, out __Usual uValue))
                oElement.Value = uValue;
        return true;
    }

    /// <summary>Puts the focus in the first field.</summary>
    public virtual void SetFirstTabControl()
    {
        foreach (GUIElement oElement in _Elements())
        {
            oElement.SetFocus();
            return;
        }
    }
}
