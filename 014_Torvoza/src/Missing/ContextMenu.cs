using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using SWF = System.Windows.Forms;

/// <summary>
/// The client's context and drop-down menus: (aItems | oSubMenu | NIL, oProject, nPermissionGroup,
/// nPermission). aItems are action ids of the application's table (-1 a separator), appended as
/// _Menu does (disabled without the action's permission); a sub menu given instead (the equipment,
/// view filter or print menus) gives this menu its items. nPermissionGroup / nPermission are the
/// group (1 admin, 2 rooms, 3 equipment, 4 purchase, …, 888 always granted) and the level a plain
/// item added without its own (0) needs, as User.HasPermission checks them.
/// AddAIDAndRegister / AddItemAndRegister also register the item in the window's menu, so the
/// window knows the command of the id when the item is chosen.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ContextMenu : _Menu
{
    protected int nPermission;
    protected Menu oSubMenu;

    [ClipperCallingConvention(new string[] { "aItems", "oProject", "nPermissionGroup", "nPermission" })]
    public ContextMenu(params __Usual[] a) : base(a == null || a.Length < 2 ? new __Usual[0] : new __Usual[] { a[1], a.Length > 2 ? a[2] : __Usual._NIL })
    {
        if (a != null && a.Length > 3 && a[3].IsNumeric)
            nPermission = (int)a[3];
        if (a != null && a.Length > 0)
            _AddItems(a[0]);
    }

    public ContextMenu(__Usual uItems, Project oProject, int nPermissionGroup, int nPermission)
        : this(new __Usual[] { uItems, new __Usual(oProject), nPermissionGroup, nPermission })
    {
    }

    protected virtual void _AddItems(__Usual uItems)
    {
        object o = __Usual.ToObject(uItems);
        if (o is __Array)
        {
            __Array aItems = (__Array)o;
            for (int i = 0; i < (int)aItems.Length; i++)
                AppendItem(aItems.__GetElement(i));
        }
        else if (o is Menu)
        {
            // The sub menu's items move here; a click still goes through the sub menu, which
            // sends the command to the window this menu opens over.
            oSubMenu = (Menu)o;
            foreach (SWF.ToolStripItem oItem in oSubMenu.Items.Cast<SWF.ToolStripItem>().ToArray())
                Items.Add(oItem);
            oDrop.Opening += (s, e) =>
            {
                oSubMenu.Owner = Owner;
                // As in VO, the window prepares the sub menu (MenuInit with it) as it opens; the
                // items it builds there (the view filter menu's view types) are shown here.
                Window oWindow = OwnerWindow;
                if (oWindow != null)
                    oWindow.MenuInit(new MenuInitEvent { Menu = new __Usual(oSubMenu) });
                if (oSubMenu.Items.Count > 0)
                {
                    Items.Clear();
                    foreach (SWF.ToolStripItem oItem in oSubMenu.Items.Cast<SWF.ToolStripItem>().ToArray())
                        Items.Add(oItem);
                }
            };
        }
    }

    /// <summary>Appends the action nAID and registers it in the window's menu oMenu.</summary>
    public virtual bool AddAIDAndRegister(int nAID, Menu oMenu)
    {
        bool lAdded = AddAID(nAID);
        Torvoza.Galtenix.Classes.Action oAction = _Action(nAID);
        if (oMenu != null && oAction != null)
            oMenu.RegisterItem(nAID, oAction.HyperLabel);
        return lAdded;
    }

    /// <summary>
    /// Appends the action nAID captioned cCaption (NIL or "": the action's own caption), disabled
    /// when lEnabled is false or the user lacks the action's permission; as a level item's
    /// ContextMenuAIDs entry {nAID, cCaption, lEnabled} gives it.
    /// </summary>
    public virtual bool AddAID(int nAID, __Usual uCaption, bool lEnabled)
    {
        Torvoza.Galtenix.Classes.Action oAction = _Action(nAID);
        if (oAction == null)
            return false;
        string cCaption = uCaption.UsualType == __Usual.STRING ? (string)uCaption : "";
        if (cCaption == "")
            AppendItem(oAction);
        else
        {
            base.AppendItem(new __Usual(nAID), new __Usual(new HyperLabel(new __Usual[] { oAction.HyperLabel.NameSym, cCaption, cCaption, cCaption })));
            if (!_Allowed(oAction))
                DisableItem(nAID);
        }
        if (!lEnabled)
            DisableItem(nAID);
        return true;
    }

    /// <summary>Adds the plain item cText (command symName) in the menu's group; returns its id.</summary>
    public virtual int AddItem(string cText, __Symbol symName, int nPermission, bool lEnabled)
    {
        return Add(cText, symName, nPermission > 0 ? nPermission : this.nPermission, lEnabled, nPermissionGroup);
    }

    /// <summary>AddItem, and registers the item in the window's menu oMenu; returns its id.</summary>
    public virtual int AddItemAndRegister(string cText, __Symbol symName, int nPermission, bool lEnabled, Menu oMenu)
    {
        int nID = AddItem(cText, symName, nPermission, lEnabled);
        if (oMenu != null)
            oMenu.RegisterItem(nID, HyperLabel(nID));
        return nID;
    }

    /// <summary>
    /// Adds the item cText whose hyper label carries oCargo (the command reads it from the event's
    /// HyperLabel); returns it as an action (id, hyper label, permission).
    /// </summary>
    public virtual Torvoza.Galtenix.Classes.Action AddItemWithCargo(string cText, __Symbol symName, int nPermission, bool lEnabled, object oCargo)
    {
        int nID = AddItem(cText, symName, nPermission, lEnabled);
        HyperLabelWithCargo oHL = new HyperLabelWithCargo(symName, cText, __Usual._NIL, cText);
        oHL.Cargo = oCargo;
        RegisterItem(nID, oHL);
        return new Torvoza.Galtenix.Classes.Action(nID, 0, 0, cText, nPermission, nPermissionGroup, oHL);
    }

    public virtual bool AddSeperator()
    {
        return AppendSeperator();
    }

    /// <summary>The menu the items go into (VO's oMenu of a context menu): this one.</summary>
    protected virtual Menu oMenu
    {
        get { return this; }
    }

    /// <summary>The menu the items go into, as the windows read it (IVarGet(ContextMenu, #Menu)): this one.</summary>
    public virtual Menu Menu
    {
        get { return this; }
    }
}
