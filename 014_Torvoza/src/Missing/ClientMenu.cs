using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The client's menus: items are actions (AIDs) of the application's action table
/// (Project.Action(nAID): id, hyper label with the command name and caption, permission and
/// permission group). An appended action is disabled when the user lacks its permission. Plain
/// items can be added with Add (their ids come from Library's menu id counter). (oProject,
/// nPermissionGroup). A VO context menu, so it also goes where one is taken (a control's ContextMenu).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class _Menu : Vulcan.VO.ContextMenu
{
    protected Project oProject;
    protected int nPermissionGroup;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public _Menu(params __Usual[] a) : base(new __Usual[0])
    {
        if (a != null && a.Length > 0)
            oProject = __Usual.ToObject(a[0]) as Project;
        if (a != null && a.Length > 1 && a[1].IsNumeric)
            nPermissionGroup = (int)a[1];
    }

    public virtual Project Project
    {
        get { return oProject; }
    }

    /// <summary>The action of nAID in the application's table; null when there is none.</summary>
    protected virtual Torvoza.Galtenix.Classes.Action _Action(int nAID)
    {
        // The table holds the actions from id 1025 on (slot 1), as the tool bars read it; an id
        // past its slots is no action.
        if (oProject == null || nAID <= 1024 || nAID - 1024 > oProject.AppData.ActionCount)
            return null;
        return oProject.Action(nAID - 1024);
    }

    /// <summary>Whether the user may use the action (its permission in its group, else the menu's group).</summary>
    protected virtual bool _Allowed(Torvoza.Galtenix.Classes.Action oAction)
    {
        if (oProject == null || oProject.User == null)
            return true;
        int nGroup = oAction.PermissionGroup > 0 ? oAction.PermissionGroup : nPermissionGroup;
        return nGroup <= 0 || oProject.User.HasPermission(nGroup, oAction.Permission);
    }

    /// <summary>Appends the action's item (disabled when not allowed).</summary>
    public virtual bool AppendItem(Torvoza.Galtenix.Classes.Action oAction)
    {
        if (oAction == null)
            return false;
        base.AppendItem(oAction.AID, oAction.HyperLabel);
        if (!_Allowed(oAction))
            DisableItem(oAction.AID);
        return true;
    }

    /// <summary>AppendItem(oAction) or AppendItem(nAID): an action of the table (-1: a separator).</summary>
    public virtual bool AppendItem(object oItem)
    {
        if (oItem is Torvoza.Galtenix.Classes.Action)
            return AppendItem((Torvoza.Galtenix.Classes.Action)oItem);
        // Two arguments, so that the call goes to AppendItem(xNewItem, xNewItemDef), not back here.
        if (oItem is int)
            return AppendItem(new __Usual((int)oItem), default(__Usual));
        if (oItem is __Usual)
            return AppendItem((__Usual)oItem, default(__Usual));
        return base.AppendItem(new __Usual(oItem));
    }

    /// <summary>
    /// AppendItem(nAID[, xDef]): a positive id without a caption is an action of the table;
    /// everything else (separators -1, sub menus, id + caption) as the VO menu does.
    /// </summary>
    public override bool AppendItem(__Usual xNewItem, __Usual xNewItemDef = default(__Usual))
    {
        if (__Usual.ToObject(xNewItem) is Torvoza.Galtenix.Classes.Action)
            return AppendItem((Torvoza.Galtenix.Classes.Action)__Usual.ToObject(xNewItem));
        if (xNewItem.IsNumeric && (int)xNewItem > 0 && (xNewItemDef.IsNil || xNewItemDef.IsNumeric))
        {
            Torvoza.Galtenix.Classes.Action oAction = _Action((int)xNewItem);
            // An action the table does not hold is not appended (as the tool bars skip it).
            return oAction != null && AppendItem(oAction);
        }
        if (xNewItem.IsNumeric && (int)xNewItem == -1)
            return AppendSeperator();
        return base.AppendItem(xNewItem, xNewItemDef);
    }

    /// <summary>Appends the sub menu oSubMenu as cCaption; the user needs nPermission in the menu's group to open it.</summary>
    public virtual bool AppendItem(Menu oSubMenu, int nPermission, string cCaption)
    {
        bool lAppended = base.AppendItem(oSubMenu, cCaption);
        if (lAppended && oProject != null && oProject.User != null && nPermissionGroup > 0 && !oProject.User.HasPermission(nPermissionGroup, nPermission))
            EnableSubMenu(cCaption, false);
        return lAppended;
    }

    public virtual bool AddAID(int nAID)
    {
        return AppendItem(new __Usual(nAID), default(__Usual));
    }

    /// <summary>Gives the item nAID the hyper label of its action (its command), without adding an item.</summary>
    public virtual bool RegisterItemByAID(int nAID)
    {
        Torvoza.Galtenix.Classes.Action oAction = _Action(nAID);
        return oAction != null && RegisterItem(nAID, oAction.HyperLabel);
    }

    /// <summary>
    /// Adds a plain item cText sending the command symName; returns its id (a new one from the
    /// menu id counter). The item is disabled when lEnabled is false (a "none" placeholder) or
    /// the user lacks nPermission in nPermissionGroup. Its label carries an (empty) cargo, which windows
    /// read from the label of any item past the action ids (RuleRunWindow.MenuCommand).
    /// </summary>
    public virtual int Add(string cText, __Symbol symName, __Usual nPermission, bool lEnabled, __Usual nPermissionGroup)
    {
        int nID = global::Library.Functions.MenuIDCounter + 1;
        global::Library.Functions.MenuIDCounter = nID;
        base.AppendItem(nID, new HyperLabelWithCargo(new __Usual[] { symName, cText }));
        bool lAllowed = oProject == null || oProject.User == null || !nPermission.IsNumeric || !nPermissionGroup.IsNumeric || oProject.User.HasPermission((int)nPermissionGroup, (int)nPermission);
        if (!lEnabled || !lAllowed)
            DisableItem(nID);
        return nID;
    }

    /// <summary>
    /// Enables or disables the sub menu whose caption is cCaption; without one, the item of that caption (an empty sub
    /// menu, which its window fills as it opens, or a plain item).
    /// </summary>
    public virtual bool EnableSubMenu(string cCaption, bool lEnable)
    {
        System.Windows.Forms.ToolStripItem oFound = null;
        foreach (System.Windows.Forms.ToolStripItem oItem in Items)
        {
            if (oItem is System.Windows.Forms.ToolStripMenuItem && string.Equals(oItem.Text, cCaption, StringComparison.CurrentCultureIgnoreCase))
            {
                if (((System.Windows.Forms.ToolStripMenuItem)oItem).HasDropDownItems || oFound == null)
                    oFound = oItem;
                if (((System.Windows.Forms.ToolStripMenuItem)oItem).HasDropDownItems)
                    break;
            }
        }
        if (oFound != null)
            oFound.Enabled = lEnable;
        return oFound != null;
    }

    /// <summary>
    /// Adds the item cText for oCargo (its hyper label carries it; the window's MenuCommand reads
    /// it from there): the command is symName with the kind of the cargo appended — LISTTYPE for
    /// an equipment list type, as the menus' list type commands are named. Returns the item's id.
    /// </summary>
    public virtual int AppendItemFor(__Symbol symName, string cText, object oCargo, bool lEnabled, int nPermission)
    {
        __Symbol symCommand = oCargo is EquipmentListType ? new __Symbol((string)symName + "LISTTYPE") : symName;
        int nID = Add(cText, symCommand, nPermission, lEnabled, nPermissionGroup);
        HyperLabelWithCargo oHL = new HyperLabelWithCargo(symCommand, cText, __Usual._NIL, cText);
        oHL.Cargo = oCargo;
        RegisterItem(nID, oHL);
        return nID;
    }

    /// <summary>
    /// The toolbar that goes with the menu (a window shows it with the menu): its buttons appended without a menu
    /// (_ToolbarWithIcons.ItemsToRegister) are registered with this one, where it has no command for their ids.
    /// </summary>
    public virtual __Usual Toolbar
    {
        get { return uToolbar; }
        set
        {
            uToolbar = value;
            if (__Usual.ToObject(value) is _ToolbarWithIcons oToolbar)
                foreach (__Usual uItem in oToolbar.ItemsToRegister)
                    if (HyperLabel(((__Array)uItem)[0]) == null)
                        RegisterItem(((__Array)uItem)[0], ((__Array)uItem)[1]);
        }
    }
    private __Usual uToolbar;
}
