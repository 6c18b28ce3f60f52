using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A split button: the main button runs the default entry (its hyper label names the owner's
/// method, e.g. #BUTTONSAVE), the small arrow button next to it sends #ShowDropDownButtonMenu to
/// the owner, which calls ShowDropDownButtonMenu here: a drop-down of all entries; choosing one
/// makes it the default and runs it. Entries are {#Method, cCaption, cShortCaption|NIL}; with
/// cRegistryKey the chosen default is kept in the registry. (oProject, aEntries, cRegistryKey)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SplitButtonController
{
    protected const int ARROW_WIDTH = 18;

    protected __Usual oProject;
    protected __Array aEntries;
    protected string cRegistryKey = "";
    protected bool[] aEnabled;
    protected int nDefault = 1;
    protected Window oOwner;
    protected PushButton oMainButton;
    protected PushButton oArrowButton;
    protected __Usual uOwnerAlignment;

    [ClipperCallingConvention(new string[] { "oProject", "aEntries", "cRegistryKey" })]
    public SplitButtonController(params __Usual[] a)
    {
        a = a ?? new __Usual[0];
        oProject = a.Length > 0 ? a[0] : __Usual._NIL;
        aEntries = a.Length > 1 && Functions.IsArray(a[1]) ? (__Array)a[1] : new __Array();
        cRegistryKey = a.Length > 2 && !a[2].IsNil ? Functions.AsString(a[2]) : "";
        aEnabled = new bool[Functions.ALen(aEntries)];
        for (int i = 0; i < aEnabled.Length; i++)
            aEnabled[i] = true;
        if (!string.IsNullOrEmpty(cRegistryKey))
        {
            int nStored = _IndexOf(new FabRegistry("Software\\\\galteNix\\\\").GetString("", cRegistryKey, ""));
            if (nStored > 0)
                nDefault = nStored;
        }
    }

    protected virtual __Symbol _Symbol(int nEntry)
    {
        return (__Symbol)((__Array)aEntries[nEntry - 1])[0];
    }

    protected virtual string _Caption(int nEntry, bool lShort)
    {
        __Array aEntry = (__Array)aEntries[nEntry - 1];
        if (lShort && Functions.ALen(aEntry) > 2 && !Functions.Empty(aEntry[2]))
            return Functions.AsString(aEntry[2]);
        return Functions.AsString(aEntry[1]);
    }

    protected virtual int _IndexOf(string cSymbol)
    {
        for (int i = 1; i <= Functions.ALen(aEntries); i++)
        {
            if (string.Equals(_Symbol(i).ToString(), cSymbol, StringComparison.OrdinalIgnoreCase))
                return i;
        }
        return 0;
    }

    /// <summary>The method the main button runs.</summary>
    public virtual __Symbol DefaultAction
    {
        get { return Functions.ALen(aEntries) == 0 ? default(__Symbol) : _Symbol(nDefault); }
    }

    /// <summary>Makes the entry of symAction the default (shown on the main button, kept in the registry).</summary>
    public virtual void SetDefaultAction(__Symbol symAction)
    {
        int nEntry = _IndexOf(symAction.ToString());
        if (nEntry == 0)
            return;
        nDefault = nEntry;
        if (oMainButton != null)
        {
            oMainButton.HyperLabel = new HyperLabel(new __Usual[] { _Symbol(nDefault), _Caption(nDefault, true) });
            oMainButton.Caption = _Caption(nDefault, true);
        }
        if (!string.IsNullOrEmpty(cRegistryKey))
            new FabRegistry("Software\\\\galteNix\\\\").WriteString("", cRegistryKey, _Symbol(nDefault).ToString());
    }

    /// <summary>Enables or disables an entry (a disabled default leaves the main button disabled).</summary>
    public virtual void EnableEntry(__Symbol symAction, bool lEnable)
    {
        int nEntry = _IndexOf(symAction.ToString());
        if (nEntry == 0)
            return;
        aEnabled[nEntry - 1] = lEnable;
        if (oMainButton != null && nEntry == nDefault)
        {
            if (lEnable) oMainButton.Enable(); else oMainButton.Disable();
        }
    }

    /// <summary>Makes the two buttons on oOwner at oPoint with the size oDimension (the arrow inside it).</summary>
    public virtual void Draw(Window oOwner, Point oPoint, Dimension oDimension)
    {
        this.oOwner = oOwner;
        int nWidth = Math.Max((int)oDimension.Width - ARROW_WIDTH, 20);
        oMainButton = new PushButton(new __Usual[] { oOwner, -1, oPoint, new Dimension(new __Usual[] { nWidth, oDimension.Height }), Functions.ALen(aEntries) == 0 ? "" : _Caption(nDefault, true) });
        if (Functions.ALen(aEntries) > 0)
            oMainButton.HyperLabel = new HyperLabel(new __Usual[] { _Symbol(nDefault), _Caption(nDefault, true) });
        oArrowButton = new PushButton(new __Usual[] { oOwner, -1, new Point(new __Usual[] { (int)oPoint.X + nWidth, oPoint.Y }), new Dimension(new __Usual[] { ARROW_WIDTH, oDimension.Height }), "\u25BE" });
        oArrowButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("SHOWDROPDOWNBUTTONMENU"), "\u25BE" });
        if (!uOwnerAlignment.IsNil)
            OwnerAlignment = uOwnerAlignment;
    }

    public virtual __Usual OwnerAlignment
    {
        get { return uOwnerAlignment; }
        set
        {
            uOwnerAlignment = value;
            if (oMainButton != null) oMainButton.OwnerAlignment = value;
            if (oArrowButton != null) oArrowButton.OwnerAlignment = value;
        }
    }

    public virtual void Show()
    {
        if (oMainButton != null) oMainButton.Show();
        if (oArrowButton != null) oArrowButton.Show();
    }

    public virtual void Hide()
    {
        if (oMainButton != null) oMainButton.Surface.Hide();
        if (oArrowButton != null) oArrowButton.Surface.Hide();
    }

    /// <summary>Drops the list of entries down under the buttons; the chosen one becomes the default and runs.</summary>
    public virtual void ShowDropDownButtonMenu()
    {
        if (oMainButton == null || Functions.ALen(aEntries) == 0)
            return;
        var oMenu = new System.Windows.Forms.ContextMenuStrip();
        for (int i = 1; i <= Functions.ALen(aEntries); i++)
        {
            int nEntry = i;
            var oItem = new System.Windows.Forms.ToolStripMenuItem(_Caption(i, false));
            oItem.Enabled = aEnabled[i - 1];
            oItem.Click += (s, e) => _Run(nEntry);
            oMenu.Items.Add(oItem);
        }
        oMenu.Show(oMainButton.Surface, new System.Drawing.Point(0, oMainButton.Surface.Height));
    }

    protected virtual void _Run(int nEntry)
    {
        SetDefaultAction(_Symbol(nEntry));
        if (oOwner != null && Functions.IsMethod(oOwner, _Symbol(nEntry).ToString()))
            Functions.Send(new __Usual(oOwner), _Symbol(nEntry));
    }
}

/// <summary>
/// The save split button of the edit windows: Save (#BUTTONSAVE), Save using change list
/// (#BUTTONSAVECHANGELIST), Save with log note (#BUTTONSAVENOTE). The owner's save methods tell
/// it which one was pressed (SaveMethodCalled), and Save then asks SaveUsingChangeList /
/// SaveUsingLogNote. (oProject, cRegistryKey, lDefaultChangeList, lEnableChangeList, lEnableLogNote)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SaveChangeListSplitButtonController : SplitButtonController
{
    protected __Symbol symLastSave;

    [ClipperCallingConvention(new string[] { "oProject", "cRegistryKey", "lDefaultChangeList", "lEnableChangeList", "lEnableLogNote" })]
    public SaveChangeListSplitButtonController(params __Usual[] a) : base(new __Usual[]
    {
        a != null && a.Length > 0 ? a[0] : __Usual._NIL,
        new __Array(new __Usual[]
        {
            new __Array(new __Usual[] { new __Symbol("BUTTONSAVE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), __Usual._NIL }),
            new __Array(new __Usual[] { new __Symbol("BUTTONSAVECHANGELIST"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_LIST") + ")", __Usual._NIL }),
            new __Array(new __Usual[] { new __Symbol("BUTTONSAVENOTE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") + " (" + Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG") + ")", __Usual._NIL })
        }),
        a != null && a.Length > 1 ? a[1] : __Usual._NIL
    })
    {
        a = a ?? new __Usual[0];
        bool lDefaultChangeList = a.Length > 2 && !a[2].IsNil && (bool)a[2];
        // Without a stored choice the window's default decides.
        if (lDefaultChangeList && (string.IsNullOrEmpty(cRegistryKey) || new FabRegistry("Software\\\\galteNix\\\\").GetString("", cRegistryKey, "") == ""))
            nDefault = 2;
        aEnabled[1] = !(a.Length > 3 && !a[3].IsNil) || (bool)a[3];
        aEnabled[2] = !(a.Length > 4 && !a[4].IsNil) || (bool)a[4];
    }

    /// <summary>The owner's save method symSave (#BUTTONSAVE …) runs now.</summary>
    public virtual void SaveMethodCalled(__Symbol symSave)
    {
        symLastSave = symSave;
    }

    public virtual bool SaveUsingChangeList
    {
        get { return string.Equals(symLastSave.ToString(), "BUTTONSAVECHANGELIST", StringComparison.OrdinalIgnoreCase); }
    }

    public virtual bool SaveUsingLogNote
    {
        get { return string.Equals(symLastSave.ToString(), "BUTTONSAVENOTE", StringComparison.OrdinalIgnoreCase); }
    }
}
