using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;

/// <summary>
/// The drop-down of a tool bar's save button: Save (#BUTTONSAVE), Save (change list)
/// (#BUTTONSAVECHANGELIST), Save (log note) (#BUTTONSAVENOTE) — methods of the window. The entry
/// chosen last (SetDefaultAction) is what the button itself runs: its id nSaveButtonID is
/// registered in the window's menu with that command. The first default comes from the
/// preference cPreference (e.g. "force-log-to-change-list-rfp": true = save using the change list).
/// (oProject, nPermissionGroup, oWindowMenu, oToolBar, nSaveButtonID, cPreference)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SaveDropDownMenu : ContextMenu
{
    protected _Menu oWindowMenu;
    protected ToolBar oToolBar;
    protected int nSaveButtonID;
    protected string cPreference = "";

    public SaveDropDownMenu(Project oProject, int nPermissionGroup, _Menu oWindowMenu, ToolBar oToolBar, int nSaveButtonID, string cPreference)
        : base(__Usual._NIL, oProject, nPermissionGroup, 2)
    {
        this.oWindowMenu = oWindowMenu;
        this.oToolBar = oToolBar;
        this.nSaveButtonID = nSaveButtonID;
        this.cPreference = cPreference ?? "";
        AddItemAndRegister(_Caption(new __Symbol("BUTTONSAVE")), new __Symbol("BUTTONSAVE"), 0, true, oWindowMenu);
        AddItemAndRegister(_Caption(new __Symbol("BUTTONSAVECHANGELIST")), new __Symbol("BUTTONSAVECHANGELIST"), 0, true, oWindowMenu);
        AddItemAndRegister(_Caption(new __Symbol("BUTTONSAVENOTE")), new __Symbol("BUTTONSAVENOTE"), 0, true, oWindowMenu);
    }

    protected virtual string _Caption(__Symbol symAction)
    {
        string cAction = symAction.ToString().ToUpperInvariant();
        if (cAction == "BUTTONSAVECHANGELIST")
            return Language.GetLang("LANG_SAVE") + " (" + Language.GetLang("LANG_CHANGE_LIST") + ")";
        if (cAction == "BUTTONSAVENOTE")
            return Language.GetLang("LANG_SAVE") + " (" + Language.GetLang("LANG_LOG") + ")";
        return Language.GetLang("LANG_SAVE");
    }

    /// <summary>The command the save button runs at first: change list save when the preference says so.</summary>
    public virtual __Symbol GetDefaultActionSym()
    {
        bool lChangeList = oProject != null && !VulcanRTFuncs.Functions.Empty(cPreference) && oProject.AppData.GetPreferenceValueAsLogic(cPreference);
        return new __Symbol(lChangeList ? "BUTTONSAVECHANGELIST" : "BUTTONSAVE");
    }

    /// <summary>Makes the save button run symAction (its id in the window's menu, its tip text).</summary>
    public virtual void SetDefaultAction(__Symbol symAction)
    {
        string cCaption = _Caption(symAction);
        if (oWindowMenu != null)
            oWindowMenu.RegisterItem(nSaveButtonID, new HyperLabel(new __Usual[] { symAction, cCaption, cCaption, cCaption }));
        if (oToolBar != null)
            oToolBar.AddTipText(nSaveButtonID, nSaveButtonID, cCaption);
    }
}
