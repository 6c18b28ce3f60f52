using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The level trees' context menu: a right click on the tree (the tree view selects the item under
/// the mouse) gives the tree the menu of the selected level's ContextMenuAIDs ({id, caption or NIL,
/// enabled}, -1 a separator), a DynamicMenu built over the action table as the client's other context menus are;
/// the tree view shows it when the button is let go. A chosen item commands this window; a command
/// it lacks goes to the first window above it that has it (the module window holding the tree), as
/// VO passes a menu command up the owners (Window.MenuCommand).
/// </summary>
public abstract partial class AbstractLevelItemTreeWindow
{
    [ClipperCallingConvention(new string[] { "oTreeViewMouseEvent" })]
    public override __Usual TreeViewMouseButtonDown(params __Usual[] a)
    {
        TreeViewMouseEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TreeViewMouseEvent : null;
        if (oEvent != null && oEvent.IsRightButton)
            oTreeView.ContextMenu = _LevelItemContextMenu(GetSelectedLevelItem());
        return __Usual._NIL;
    }

    /// <summary>The menu of oLevel's ContextMenuAIDs (null when it has none).</summary>
    protected virtual ContextMenu _LevelItemContextMenu(LevelItem oLevel)
    {
        __Array aAIDs = oLevel == null ? null : oLevel.ContextMenuAIDs;
        if (aAIDs == null || Functions.ALen(aAIDs) == 0)
            return null;
        ContextMenu oMenu = new DynamicMenu(new __Usual(oProject), 0);
        oMenu.Owner = this;
        foreach (__Usual uEntry in aAIDs)
        {
            __Array aEntry = __Usual.ToObject(uEntry) as __Array;
            if (aEntry == null)
                oMenu.AddSeperator();
            else
                oMenu.AddAID((int)aEntry.__GetElement(0), aEntry.__GetElement(1), Functions.ALen(aEntry) < 3 || (bool)aEntry.__GetElement(2));
        }
        return oMenu;
    }
}
