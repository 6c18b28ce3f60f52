using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using SWF = System.Windows.Forms;

/// <summary>
/// The drop-down of the back (1092) and forward (1091) buttons of the next/previous windows
/// (oProject, nPermissionGroup): a client context menu over a ListItemsSubMenu (SubMenu; its
/// NextItems says which side of the list it shows). The rows are read again each time the menu
/// opens, from the window it opens over, since the window's row changes as the user steps.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListItemsMenu : ContextMenu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ListItemsMenu(params __Usual[] a)
        : base(new __Usual[] { new __Usual(new ListItemsSubMenu(a)), a != null && a.Length > 0 ? a[0] : __Usual._NIL, a != null && a.Length > 1 ? a[1] : __Usual._NIL })
    {
        // After the base's handler has given the sub menu this menu's owner (the window).
        oDrop.Opening += (s, e) =>
        {
            Items.Clear();
            SubMenu.ReadItems(__Usual.ToObject(Owner) as Window);
            foreach (SWF.ToolStripItem oItem in SubMenu.Items.Cast<SWF.ToolStripItem>().ToArray())
                Items.Add(oItem);
            e.Cancel = Items.Count == 0;
        };
    }

    public ListItemsMenu(Torvoza.Galtenix.Classes.Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }

    /// <summary>The menu that reads the rows.</summary>
    public virtual ListItemsSubMenu SubMenu
    {
        get { return (ListItemsSubMenu)oSubMenu; }
    }
}
