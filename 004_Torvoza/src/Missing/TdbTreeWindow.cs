using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A tree of TIDA level items in the navigation pane of TdbViewWindow (systems, document folders). The tree is read one
/// level at a time: an item with children gets a DummyLevelItem node until it is selected or opened, then its children
/// are read (_ReadChildren) and shown. A new selection is told to the owner (LevelItemChanged). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbTreeWindow : LevelItemTreeWindow
{
    protected TdbViewWindow oTdbViewWindow;
    protected TreeViewItem oLastTVI;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbTreeWindow(params __Usual[] a) : base(a)
    {
        // opening a node (by the user or by Expand) reads its children too
        ((System.Windows.Forms.TreeView)oTreeView.Surface).BeforeExpand += (s, e) =>
        {
            TreeViewItem oTVI = e.Node == null ? null : e.Node.Tag as TreeViewItem;
            if (oTVI != null)
                _ExpandItem(oTVI);
        };
    }

    /// <summary>The TIDA window the tree belongs to.</summary>
    public virtual TdbViewWindow TdbViewWindow
    {
        get { return oTdbViewWindow; }
        set { oTdbViewWindow = value; }
    }

    /// <summary>Reads the levels of oFactory (query parameters aParams) below oTopItem and shows them, the top item opened.</summary>
    protected virtual void _ShowLevels(LevelItem oTopItem, LevelItemFactory oFactory, __Array aParams)
    {
        __Array aLevels = new __Array();
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query, aParams, false);
        if (oQuery.Success)
        {
            while (!oQuery.EOF)
            {
                LevelItem oLevel = oFactory.Create(oQuery, oProject);
                if (oLevel != null)
                    Functions.AAdd(aLevels, new __Usual(oLevel));
                oQuery.Skip(1);
            }
        }
        oQuery.Close();
        LevelItem.BuildParentChildRelations(aLevels, oTopItem);
        AddTopItemWithChilds(oTopItem);
        oTreeView.Expand(Functions.String2Symbol(oTopItem.StrId));
    }

    public override void AddTopItemWithChilds(LevelItem oLevel)
    {
        if (Functions.AScan(aTopLevelItems, oLevel) == 0)
            Functions.AAdd(aTopLevelItems, oLevel);
        _AddLevelItem(oLevel, __Usual._NIL);
        _AddChildren(oLevel);
    }

    /// <summary>Children of oLevel not read yet (the kinds read them from the database); the item's own children by default.</summary>
    protected virtual void _ReadChildren(LevelItem oLevel)
    {
    }

    /// <summary>Whether oLevel has children to show (also those not read yet).</summary>
    protected virtual bool _HasChildren(LevelItem oLevel)
    {
        return oLevel.HasChildren;
    }

    protected override void _AddChildren(LevelItem oLevel)
    {
        foreach (__Usual uChild in oLevel.Children)
        {
            LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
            if (oChild == null)
                continue;
            _AddLevelItem(oChild, Functions.String2Symbol(oLevel.StrId));
            if (_HasChildren(oChild))
            {
                DummyLevelItem oDummy = new DummyLevelItem(0, "", new __Usual(oProject));
                TreeViewItem oItem = new TreeViewItem(new __Usual[] { Functions.String2Symbol("DUMMY_" + oChild.StrId), "" });
                oItem.Value = new __Usual(oDummy);
                oTreeView.AddItem(Functions.String2Symbol(oChild.StrId), oItem);
            }
        }
    }

    /// <summary>Shows the children of the item of oTVI in place of its placeholder node (once).</summary>
    protected virtual void _ExpandItem(TreeViewItem oTVI)
    {
        LevelItem oLevel = __Usual.ToObject(oTVI.Value) as LevelItem;
        if (oLevel == null)
            return;
        __Symbol symDummy = Functions.String2Symbol("DUMMY_" + oLevel.StrId);
        if (__Usual.ToObject(oTreeView.GetItemAttributes(symDummy)) == null)
            return;
        oTreeView.DeleteItem(symDummy);
        _ReadChildren(oLevel);
        _AddChildren(oLevel);
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        base.TreeViewSelectionChanged(a);
        TreeViewItem oNew = a != null && a.Length > 0 ? __Usual.ToObject(Functions.IVarGet(__Usual.ToObject(a[0]), "NewTreeViewItem")) as TreeViewItem : null;
        if (oNew == null)
            return __Usual._NIL;
        _ExpandItem(oNew);
        TreeViewItem oOld = oLastTVI;
        oLastTVI = oNew;
        LevelItem oLevel = __Usual.ToObject(oNew.Value) as LevelItem;
        if (oLevel != null && Functions.IsMethod(__Usual.ToObject(Owner), "LEVELITEMCHANGED"))
            Functions.Send(Owner, new __Symbol("LEVELITEMCHANGED"), new __Usual(oLevel), new __Usual(oOld), new __Usual(oNew));
        return __Usual._NIL;
    }

    /// <summary>The item of the selected node (null when none).</summary>
    public virtual object GetSelectedValue()
    {
        TreeViewItem oItem = GetSelectedItem();
        return oItem == null ? null : __Usual.ToObject(oItem.Value);
    }

    /// <summary>Shows the node's item again (its label).</summary>
    public virtual void UpdateTreeViewItem(TreeViewItem oTVI)
    {
        LevelItem oLevel = oTVI == null ? null : __Usual.ToObject(oTVI.Value) as LevelItem;
        if (oLevel != null)
            UpdateLevelItem(oLevel);
    }
}
