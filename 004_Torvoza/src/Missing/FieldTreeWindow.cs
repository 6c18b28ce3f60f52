using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The fields of a window cache (the dynamic data of room specifications, articles, surface
/// treatments …) as a tree of flags, groups, group elements and fields, in a split window whose
/// pane nTreeWiewPaneIndex holds the tree (the kinds may give it more panes: SetCustomLayout).
/// BuildTreeView lists the fields IncludeThisField accepts that the view filter
/// (oDynamicCacheFilter) lets through; a field's tree item holds its FieldCache.
/// The kinds call BuildTreeView once their own fields are set.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FieldTreeWindow : TreeWindow
{
    protected Project oProject;
    protected WindowCache oWindowCache;
    protected DynamicCacheFilter oDynamicCacheFilter;
    protected Dimension oCustomLayout;
    protected int nTreeWiewPaneIndex = 1;
    protected bool lEnableHorizontalDrag = true;
    protected FieldTreePane oTreePane;
    protected TreeView oTreeView;

    public FieldTreeWindow(Window oOwner, Project oProject, Point oPoint, Dimension oDimension, WindowCache oWindowCache) : base(new __Usual[] { oOwner, oPoint, oDimension })
    {
        this.oProject = oProject;
        this.oWindowCache = oWindowCache;
        SetCustomLayout();
        this.Layout = oCustomLayout ?? new Dimension(1, 1);
        oTreePane = new FieldTreePane(this);
        oTreeView = oTreePane.TreeView;
        this.SetPaneClient(oTreePane, nTreeWiewPaneIndex);
    }

    /// <summary>The panes of the window (oCustomLayout) and the tree's pane; one pane by default.</summary>
    protected virtual void SetCustomLayout()
    {
        oCustomLayout = new Dimension(1, 1);
        nTreeWiewPaneIndex = 1;
    }

    public virtual TreeView TreeView
    {
        get { return oTreeView; }
    }

    public virtual WindowCache WindowCache
    {
        get { return oWindowCache; }
    }

    /// <summary>Shows only the fields of the room specification view filter cViewFilterName (the RFP tree).</summary>
    public virtual void SetRfpViewFilter(string cViewFilterName)
    {
    }

    /// <summary>Whether a field is listed: every field holding data (not the GUI-only ones).</summary>
    public virtual bool IncludeThisField(FieldCache oFiC)
    {
        return !oFiC.IsGui;
    }

    /// <summary>Items get check boxes (read back by CheckedFields).</summary>
    public virtual void EnableCheckBoxes()
    {
        ((System.Windows.Forms.TreeView)oTreeView.Surface).CheckBoxes = true;
    }

    /// <summary>Lists the flags, groups and elements of the window cache with the fields to show; empty branches are left out.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        if (oWindowCache == null)
            return;
        int nItem = 0;
        foreach (__Usual uFlag in oWindowCache.Flags)
            _AddBranch(__Usual.ToObject(uFlag) as WindowCacheObject, __Usual._NIL, ref nItem);
    }

    /// <summary>Adds oWC under symParent with its children; false (nothing added) when it holds no field to show.</summary>
    protected virtual bool _AddBranch(WindowCacheObject oWC, __Usual symParent, ref int nItem)
    {
        if (oWC == null || (oDynamicCacheFilter != null && !oDynamicCacheFilter.Include(oWC)))
            return false;
        FieldCache oField = oWC as FieldCache;
        if (oField != null && !IncludeThisField(oField))
            return false;
        nItem++;
        __Symbol symItem = Functions.String2Symbol("FIELDTREE" + nItem.ToString());
        TreeViewItem oItem = new TreeViewItem(new __Usual[] { symItem, oWC.Label });
        oItem.Value = new __Usual(oWC);
        oTreeView.AddItem(symParent, oItem);
        if (oField != null)
            return true;
        bool lAny = false;
        __Array aChildren = oWC.Children;
        if (aChildren != null)
        {
            foreach (__Usual uChild in aChildren)
                lAny = _AddBranch(__Usual.ToObject(uChild) as WindowCacheObject, symItem, ref nItem) || lAny;
        }
        if (!lAny)
            oTreeView.DeleteItem(symItem);
        return lAny;
    }

    /// <summary>The field of the selected item; null when a flag, group or element (or nothing) is selected.</summary>
    public virtual FieldCache SelectedField
    {
        get
        {
            TreeViewItem oItem = __Usual.ToObject(oTreeView.GetSelectedItem()) as TreeViewItem;
            return oItem == null ? null : __Usual.ToObject(oItem.Value) as FieldCache;
        }
    }

    /// <summary>The field of the selected item (SelectedField); NIL when none.</summary>
    public override __Usual GetSelectedValue()
    {
        FieldCache oField = SelectedField;
        return oField == null ? __Usual._NIL : new __Usual(oField);
    }

    /// <summary>The fields whose items are checked, in tree order.</summary>
    public virtual __Array CheckedFields
    {
        get
        {
            __Array aFields = new __Array();
            foreach (System.Windows.Forms.TreeNode oNode in ((System.Windows.Forms.TreeView)oTreeView.Surface).Nodes)
                _AddChecked(oNode, aFields);
            return aFields;
        }
    }

    protected virtual void _AddChecked(System.Windows.Forms.TreeNode oNode, __Array aFields)
    {
        TreeViewItem oItem = oNode.Tag as TreeViewItem;
        FieldCache oField = oItem == null ? null : __Usual.ToObject(oItem.Value) as FieldCache;
        if (oField != null && oNode.Checked)
            Functions.AAdd(aFields, new __Usual(oField));
        foreach (System.Windows.Forms.TreeNode oChild in oNode.Nodes)
            _AddChecked(oChild, aFields);
    }
}

/// <summary>The tree pane of a FieldTreeWindow: the tree fills it, its events go to the FieldTreeWindow.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FieldTreePane : ChildAppWindow
{
    protected TreeView oTreeView;

    public FieldTreePane(Window oOwner) : base(new __Usual[] { oOwner })
    {
        oTreeView = new TreeView(new __Usual[] { this, 100, new Point(0, 0), new Dimension(200, 200) });
        oTreeView.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
        // A checked item checks or unchecks the items below it.
        ((System.Windows.Forms.TreeView)oTreeView.Surface).AfterCheck += (s, e) =>
        {
            if (e.Action != System.Windows.Forms.TreeViewAction.Unknown)
                foreach (System.Windows.Forms.TreeNode oChild in e.Node.Nodes)
                    _Check(oChild, e.Node.Checked);
        };
    }

    private static void _Check(System.Windows.Forms.TreeNode oNode, bool lChecked)
    {
        oNode.Checked = lChecked;
        foreach (System.Windows.Forms.TreeNode oChild in oNode.Nodes)
            _Check(oChild, lChecked);
    }

    public virtual TreeView TreeView
    {
        get { return oTreeView; }
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a)
    {
        Window oOwner = __Usual.ToObject(this.Owner) as Window;
        return oOwner == null ? __Usual._NIL : oOwner.TreeViewMouseButtonDoubleClick(a);
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        Window oOwner = __Usual.ToObject(this.Owner) as Window;
        return oOwner == null ? __Usual._NIL : oOwner.TreeViewSelectionChanged(a);
    }
}

/// <summary>
/// Chooses room specification (RFP) fields (RoomManager: the part of a specification to copy): the
/// RFP field tree with check boxes; SelectedFields are the checked fields after OK (Result 1).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RFPDynFieldSelectorDialog : ResizableDialog
{
    protected Project oProject;
    protected RFPFieldTreeWindow oFieldTree;
    protected __Array aSelectedFields = new __Array();

    public RFPDynFieldSelectorDialog(Window oOwner, Project oProject) : base(new __Usual[] { oOwner })
    {
        this.oProject = oProject;
        this.Form.ClientSize = new System.Drawing.Size(420, 480);
        oFieldTree = new RFPFieldTreeWindow(this, oProject, new Point(8, 40), new Dimension(404, 432));
        oFieldTree.Form.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        oFieldTree.EnableCheckBoxes();
        oFieldTree.Show();
        PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(244, 8), new Dimension(80, 24), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(332, 8), new Dimension(80, 24), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
    }

    /// <summary>The checked fields (FieldCaches) when the dialog ended with OK.</summary>
    public virtual __Array SelectedFields
    {
        get { return aSelectedFields; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        aSelectedFields = oFieldTree.CheckedFields;
        this.EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        aSelectedFields = new __Array();
        this.EndDialog(0);
        return __Usual._NIL;
    }
}
