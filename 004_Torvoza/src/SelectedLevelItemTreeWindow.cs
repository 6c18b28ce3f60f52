/*
 * Keeps a tree of chosen level items. Adding an item also adds each of its ancestors that is not
 * yet shown, working from the top down. Removing an item also removes every parent that is left
 * with no children. SelectedLevels walks the tree from the TOPITEM node and returns only the
 * values of leaf nodes. While lReadOnly is set, neither Remove nor a double click removes
 * anything.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Classes;

public class SelectedLevelItemTreeWindow : LevelItemTreeWindow
{
    /// <summary>
    /// When true, Remove and the double-click handler leave the tree unchanged.
    /// </summary>
    protected bool lReadOnly;

    public override void AddLevelItem(LevelItem oLevelItem)
    {
        __Usual oAttributes;
        __Array aLIChain;
        LevelItem oParentLI;

        // A node is looked up by the item's StrId as a symbol; a non-empty result means the item
        // is already shown, so nothing is added.
        oAttributes = oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(oLevelItem.StrId));
        if (!VulcanRTFuncs.Functions.Empty(oAttributes))
        {
            // Item is already in the list
            return;
        }

        oParentLI = oLevelItem;
        // The chain starts with the item itself and gains ancestors nearest first. It stops at the
        // first ancestor already in the tree or at one whose Parent is empty.
        aLIChain = new __Array(new __Usual[] { new __Usual(oParentLI) });
        while (!VulcanRTFuncs.Functions.Empty(oParentLI.Parent))
        {
            oParentLI = oParentLI.Parent;
            oAttributes = oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(oParentLI.StrId));
            if (!VulcanRTFuncs.Functions.Empty(oAttributes))
            {
                // If parent is in list, no need to find grandparents
                break;
            }
            VulcanRTFuncs.Functions.AAdd(aLIChain, oParentLI);
        }

        // The chain is walked from its end so each parent is added before its child; for example,
        // [leaf, parent, grandparent] adds grandparent, then parent, then leaf. i is 1-based while
        // __GetElement is 0-based, hence i - 1.
        for (int i = (int)VulcanRTFuncs.Functions.ALen(aLIChain); i >= 1; i--)
        {
            base.AddLevelItem((LevelItem)__Usual.ToObject(aLIChain.__GetElement(i - 1)));
        }
    }

    public virtual __Array SelectedLevels
    {
        get
        {
            __Array aLI = new __Array(new __Usual[0]);
            GetChildren((TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(new __Symbol("TOPITEM"))), aLI);
            return aLI;
        }
    }

    /// <summary>
    /// Depth-first walk. A node with no first child counts as a leaf and its Value is appended;
    /// otherwise its children are walked. Its siblings are then walked too, so the leaves come out
    /// in tree order.
    /// </summary>
    public virtual void GetChildren(TreeViewItem oTreeViewItem, __Array a)
    {
        if (VulcanRTFuncs.Functions.Empty(oTreeViewItem))
        {
            return;
        }
        if (VulcanRTFuncs.Functions.Empty(oTreeViewItem.FirstChild))
        {
            VulcanRTFuncs.Functions.AAdd(a, oTreeViewItem.Value);
        }
        else
        {
            GetChildren((TreeViewItem)__Usual.ToObject(oTreeViewItem.FirstChild), a);
        }
        if (!VulcanRTFuncs.Functions.Empty(oTreeViewItem.NextSibling))
        {
            GetChildren((TreeViewItem)__Usual.ToObject(oTreeViewItem.NextSibling), a);
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Remove(params __Usual[] aArgs)
    {
        if (!VulcanRTFuncs.Functions.Empty(oTreeView.GetSelectedItem()) && !lReadOnly)
        {
            this.RemoveLevelItem((LevelItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeView.GetSelectedItem()), "Value")));
        }
    }

    public override void RemoveLevelItem(LevelItem oLI)
    {
        TreeViewItem oParentLIAttr;

        // An item with a null Parent is not removed.
        if (oLI.Parent == null)
        {
            return;
        }

        oTreeView.DeleteItem(VulcanRTFuncs.Functions.String2Symbol(oLI.StrId));

        // The climb stops below the parent whose StrId is "TopItem", so that node is never removed
        // this way.
        if (!VulcanRTFuncs.Functions.Empty(oLI.Parent) && oLI.Parent.StrId != "TopItem")
        {
            oParentLIAttr = (TreeViewItem)__Usual.ToObject(oTreeView.GetItemAttributes(VulcanRTFuncs.Functions.String2Symbol(oLI.Parent.StrId)));
            // The parent is checked only after its child has been deleted, so FirstChild is empty
            // exactly when that child was the last one; the removal can climb several levels.
            if (VulcanRTFuncs.Functions.Empty(oParentLIAttr.FirstChild))
            {
                // Recursivly remove empty parents
                this.RemoveLevelItem(oLI.Parent);
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] aArgs)
    {
        __Usual oEvent = default(__Usual);
        if (aArgs != null && aArgs.Length > 0)
        {
            oEvent = aArgs[0];
        }

        if (!VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")) && !lReadOnly)
        {
            this.RemoveLevelItem((LevelItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "TreeViewItem")), "Value")));
        }
        return __Usual._NIL;
    }
}
