using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The function program tree of a room level (FunctionProgramTopWindow's left pane): the top level,
/// flags, groups and the group elements the level has data for (GUICacheContainerLevel tree;
/// ChildrenNotAdded holds the rest, offered by the add menu). A selection tells the owner
/// (LevelItemChanged); an added element is moved with its parents into the tree, a removed one
/// back to the not-added lists; the edited node is shown bold. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FPFieldTreeSelectorWin : LevelItemTreeWindow
{
    protected bool lTreeIsExpanded;
    protected GUICacheContainerLevel oTopLevel;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public FPFieldTreeSelectorWin(params __Usual[] a) : base(a)
    {
    }

    public virtual bool TreeIsExpanded
    {
        get { return lTreeIsExpanded; }
    }

    /// <summary>Shows the tree under oTop (the top level expanded; everything with TreeIsExpanded).</summary>
    public virtual void ReBuildTree(GUICacheContainerLevel oTop)
    {
        oTopLevel = oTop;
        aTopLevelItems = new __Array();
        if (oTop != null)
            Functions.AAdd(aTopLevelItems, oTop);
        BuildTreeView();
        _ExpandTree();
    }

    protected virtual void _ExpandTree()
    {
        if (oTopLevel == null)
            return;
        if (lTreeIsExpanded)
            ((System.Windows.Forms.TreeView)oTreeView.Surface).ExpandAll();
        else
        {
            ((System.Windows.Forms.TreeView)oTreeView.Surface).CollapseAll();
            oTreeView.Expand(Functions.String2Symbol(oTopLevel.StrId));
        }
    }

    /// <summary>Expands the whole tree or folds it back to the top level; true.</summary>
    public virtual bool SwhichExpandTree()
    {
        lTreeIsExpanded = !lTreeIsExpanded;
        _ExpandTree();
        return true;
    }

    protected virtual bool _InTree(LevelItem oLevel)
    {
        return !oTreeView.GetItemAttributes(Functions.String2Symbol(oLevel.StrId)).IsNil;
    }

    /// <summary>
    /// Moves oLevel (a not-added element) and those of its parents that are not in the tree yet
    /// from their parents' not-added children into their children, and shows them in the tree.
    /// </summary>
    public virtual void AddLevelItemAndParents(LevelItem oLevel)
    {
        var aChain = new System.Collections.Generic.List<LevelItem>();
        for (LevelItem oItem = oLevel; oItem != null && oItem.Parent != null && !_InTree(oItem); oItem = oItem.Parent)
            aChain.Insert(0, oItem);
        foreach (LevelItem oItem in aChain)
        {
            LevelItem oParent = oItem.Parent;
            if (Functions.AScan(oParent.Children, oItem) == 0)
                oParent.AppendChild(oItem);
            if (Functions.ALen(oItem.ChildrenNotAdded) == 0 || oItem == oLevel)
                oParent.RemoveChildNotAdded(oItem);
            _AddLevelItem(oItem, Functions.String2Symbol(oParent.StrId));
            oTreeView.Expand(Functions.String2Symbol(oParent.StrId));
        }
        oTreeView.EnsureVisible(Functions.String2Symbol(oLevel.StrId));
    }

    /// <summary>
    /// Takes oLevel out of the tree and back into its parent's not-added children (the add menu
    /// offers it again); a parent left without children goes the same way (not the top level).
    /// </summary>
    public virtual void RemoveLevelItemAndParents(GUICacheContainerLevel oLevel)
    {
        LevelItem oItem = oLevel;
        while (oItem != null && oItem.Parent != null)
        {
            LevelItem oParent = oItem.Parent;
            uint nPos = Functions.AScan(oParent.Children, oItem);
            if (nPos != 0)
            {
                Functions.ADel(oParent.Children, nPos);
                Functions.ASize(oParent.Children, Functions.ALen(oParent.Children) - 1);
            }
            if (Functions.AScan(oParent.ChildrenNotAdded, oItem) == 0)
                oParent.AppendChildNotAdded(oItem);
            RemoveLevelItem(oItem);
            if (Functions.ALen(oParent.Children) != 0 || oParent.Parent == null)
                break;
            oItem = oParent;
        }
    }

    /// <summary>The tree's level of the window cache object oCache, or null.</summary>
    public virtual GUICacheContainerLevel GetLevelItemFromWindowCache(WindowCacheObject oCache)
    {
        return _Find(oTopLevel, oCache);
    }

    protected virtual GUICacheContainerLevel _Find(LevelItem oLevel, WindowCacheObject oCache)
    {
        if (oLevel == null)
            return null;
        if (oLevel is GUICacheContainerLevel && oLevel.GUICache == oCache)
            return (GUICacheContainerLevel)oLevel;
        foreach (__Usual u in oLevel.Children)
        {
            GUICacheContainerLevel oFound = _Find(__Usual.ToObject(u) as LevelItem, oCache);
            if (oFound != null)
                return oFound;
        }
        return null;
    }

    public virtual void ClearAllBold()
    {
        foreach (System.Windows.Forms.TreeNode oNode in _AllNodes(((System.Windows.Forms.TreeView)oTreeView.Surface).Nodes))
            ((TreeViewItem)oNode.Tag).Bold = false;
    }

    protected virtual System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode> _AllNodes(System.Windows.Forms.TreeNodeCollection aNodes)
    {
        foreach (System.Windows.Forms.TreeNode oNode in aNodes)
        {
            yield return oNode;
            foreach (System.Windows.Forms.TreeNode oChild in _AllNodes(oNode.Nodes))
                yield return oChild;
        }
    }

    /// <summary>Shows the node cStrId bold (or not); with lParents its parents too.</summary>
    public virtual void SetStrIdBold(string cStrId, bool lBold, bool lParents)
    {
        TreeViewItem oItem = __Usual.ToObject(oTreeView.GetItemAttributes(Functions.String2Symbol(cStrId))) as TreeViewItem;
        while (oItem != null)
        {
            oItem.Bold = lBold;
            oItem = lParents ? __Usual.ToObject(oItem.Parent) as TreeViewItem : null;
        }
    }

    /// <summary>A selected level goes to the owner (LevelItemChanged).</summary>
    [ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        TreeViewItem oItem = a != null && a.Length > 0 ? __Usual.ToObject(Functions.IVarGet(__Usual.ToObject(a[0]), "NewTreeViewItem")) as TreeViewItem : null;
        LevelItem oLevel = oItem == null ? null : __Usual.ToObject(oItem.Value) as LevelItem;
        if (oLevel != null && Functions.IsMethod(this.Owner, "LEVELITEMCHANGED"))
            Functions.Send(this.Owner, new __Symbol("LEVELITEMCHANGED"), new __Usual(oLevel));
        return __Usual._NIL;
    }
}

/// <summary>
/// The add drop-down of the function program window: the flags, groups and group elements of the
/// tree that the room level has no data for yet (ChildrenNotAdded of BuildAddMenuForItem), as sub
/// menus; an element is an item (id above 2048) whose hyper label #ADDFIELD carries the element's
/// level (the owner's MenuCommand adds it). Built again each time it opens (ClearMenu, BuildMenu).
/// (oProject, nPermissionGroup, oParentMenu)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FPAddItemDynMenu : _Menu
{
    protected const int FIRST_ITEM_ID = 2049;
    protected Menu oParentMenu;
    protected GUICacheContainerLevel oBuildAddMenuForItem;
    protected int nNextId;

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup", "oParentMenu" })]
    public FPAddItemDynMenu(params __Usual[] a) : base(a)
    {
        oParentMenu = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as Menu : null;
    }

    public FPAddItemDynMenu(Project oProject, int nPermissionGroup, Menu oParentMenu) : this(new __Usual(oProject), nPermissionGroup, new __Usual(oParentMenu))
    {
    }

    /// <summary>The tree (top level) whose not-added children the menu offers.</summary>
    public virtual GUICacheContainerLevel BuildAddMenuForItem
    {
        get { return oBuildAddMenuForItem; }
        set { oBuildAddMenuForItem = value; }
    }

    /// <summary>Fills the menu from oLevel's not-added children (null: the whole tree).</summary>
    public virtual void BuildMenu(LevelItem oLevel)
    {
        nNextId = FIRST_ITEM_ID;
        if (Owner.IsNil && oParentMenu != null)
            Owner = oParentMenu.Owner;
        _BuildMenu(this, oLevel ?? oBuildAddMenuForItem);
    }

    protected virtual void _BuildMenu(Menu oMenu, LevelItem oLevel)
    {
        if (oLevel == null)
            return;
        foreach (__Usual u in oLevel.ChildrenNotAdded)
        {
            LevelItem oChild = __Usual.ToObject(u) as LevelItem;
            if (oChild == null)
                continue;
            if (oChild is GroupElementCacheContainerLevel)
            {
                HyperLabelWithCargo oLabel = new HyperLabelWithCargo(new __Symbol("ADDFIELD"), oChild.Label);
                oLabel.Cargo = oChild;
                oMenu.AppendItem(nNextId++, new __Usual(oLabel));
            }
            else
            {
                Menu oSub = new Menu();
                oSub.Owner = Owner;
                _BuildMenu(oSub, oChild);
                oMenu.AppendItem(new __Usual(oSub), oChild.Label);
            }
        }
    }
}
