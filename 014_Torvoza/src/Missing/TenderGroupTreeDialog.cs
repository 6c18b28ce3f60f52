using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Lets the user choose a tender group from the tender group tree (article_tender_structure, read
/// with TenderGroupLevelItemFactory): OK is enabled while a tender group is selected, Result 1
/// after OK (TenderGroup holds the choice). With Checkboxes(true) the tree has check boxes and
/// SelectedLevels gives the checked tender groups. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TenderGroupTreeDialog : ResizableDialog
{
    protected Project oProject;
    protected TenderGroupTreeWindow oTreeWindow;
    protected PushButton oOkButton;
    protected PushButton oCancelButton;
    protected TenderGroup oTGI;
    protected __Array aSelectedLevels = new __Array();

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderGroupTreeDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER_GROUP");
        this.Form.ClientSize = new System.Drawing.Size(420, 480);

        System.Windows.Forms.Panel oButtonPanel = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 36 };
        oOkButton = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 230, 6 }), new Dimension(new __Usual[] { 85, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"), 1 });
        oOkButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OK"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oCancelButton = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 325, 6 }), new Dimension(new __Usual[] { 85, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancelButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CANCEL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oButtonPanel.Controls.Add(oOkButton.Surface);
        oButtonPanel.Controls.Add(oCancelButton.Surface);
        oOkButton.Surface.Location = new System.Drawing.Point(230, 6);
        oCancelButton.Surface.Location = new System.Drawing.Point(325, 6);
        oOkButton.Surface.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
        oCancelButton.Surface.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;

        // The tree pane fills the dialog above the buttons.
        oTreeWindow = new TenderGroupTreeWindow(this);
        oTreeWindow.Form.Owner = null;
        oTreeWindow.Form.TopLevel = false;
        oTreeWindow.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        oTreeWindow.Form.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Form.Controls.Add(oTreeWindow.Form);
        this.Form.Controls.Add(oButtonPanel);
        oTreeWindow.Form.Visible = true;

        BuildTree();
        oOkButton.Disable();
    }

    public TenderGroupTreeDialog(Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    /// <summary>The chosen tender group (after OK); null when none was chosen.</summary>
    public virtual TenderGroup TenderGroup
    {
        get { return oTGI; }
    }

    /// <summary>The tender groups checked when OK was pressed (check box tree only).</summary>
    public virtual __Array SelectedLevels
    {
        get { return aSelectedLevels; }
    }

    /// <summary>Reads the tender group tree and shows it with its top groups expanded.</summary>
    public virtual void BuildTree()
    {
        oTreeWindow.TreeView.DeleteAll();
        if (oProject == null)
            return;
        TenderGroupLevelItemFactory oFactory = new TenderGroupLevelItemFactory();
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query, new __Array(new __Usual[0]));
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }
        __Array aLevels = new __Array();
        while (!oQuery.EOF)
        {
            LevelItem oLevel = oFactory.Create(oQuery, oProject);
            if (oLevel != null)
                Functions.AAdd(aLevels, oLevel);
            oQuery.Skip(1);
        }
        oQuery.Close();
        // Rows with parent -1 have no parent: they become the top items of the tree.
        LevelItem oRoot = new TenderGroup(new __Usual[] { 0, "", new __Usual(oProject) });
        LevelItem.BuildParentChildRelations(aLevels, oRoot);
        if (oRoot.Children == null)
            return;
        foreach (__Usual uTop in oRoot.Children)
        {
            LevelItem oTop = __Usual.ToObject(uTop) as LevelItem;
            if (oTop == null)
                continue;
            oTreeWindow.AddLevel(oTop, __Usual._NIL);
            oTreeWindow.TreeView.Expand(Functions.String2Symbol(oTop.StrId));
        }
    }

    /// <summary>Gives the tree check boxes (choose several tender groups).</summary>
    public virtual void Checkboxes(bool lCheckboxes)
    {
        ((System.Windows.Forms.TreeView)oTreeWindow.TreeView.Surface).CheckBoxes = lCheckboxes;
        if (lCheckboxes)
            oOkButton.Enable();
    }

    /// <summary>
    /// The selection moved to oLVI: a tender group becomes the choice and enables OK; any other
    /// item disables OK.
    /// </summary>
    public virtual void LevelItemChanged(LevelItem oLVI, TreeViewItem oOldTVI, TreeViewItem oNewTVI)
    {
        if (((System.Windows.Forms.TreeView)oTreeWindow.TreeView.Surface).CheckBoxes)
            return;
        if (oLVI is TenderGroup)
        {
            oTGI = (TenderGroup)oLVI;
            oOkButton.Enable();
        }
        else
        {
            oOkButton.Disable();
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void OK(params __Usual[] a)
    {
        aSelectedLevels = new __Array();
        if (((System.Windows.Forms.TreeView)oTreeWindow.TreeView.Surface).CheckBoxes)
            _AddChecked(((System.Windows.Forms.TreeView)oTreeWindow.TreeView.Surface).Nodes);
        this.EndDialog(1);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Cancel(params __Usual[] a)
    {
        this.EndDialog(0);
    }

    protected virtual void _AddChecked(System.Windows.Forms.TreeNodeCollection aNodes)
    {
        foreach (System.Windows.Forms.TreeNode oNode in aNodes)
        {
            TreeViewItem oItem = oNode.Tag as TreeViewItem;
            if (oNode.Checked && oItem != null && __Usual.ToObject(oItem.Value) is TenderGroup)
                Functions.AAdd(aSelectedLevels, oItem.Value);
            _AddChecked(oNode.Nodes);
        }
    }
}

/// <summary>The tree pane of TenderGroupTreeDialog: tender groups keyed by StrId; a new selection goes to the dialog's LevelItemChanged.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TenderGroupTreeWindow : ChildAppWindow
{
    protected TreeView oTreeView;
    protected TenderGroupTreeDialog oDialog;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public TenderGroupTreeWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oDialog = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TenderGroupTreeDialog : null;
        oTreeView = new TreeView(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 200, 300 }) });
        oTreeView.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
    }

    public virtual TreeView TreeView
    {
        get { return oTreeView; }
    }

    /// <summary>Adds oLevel under symParent (NIL: at the top) with all levels below it.</summary>
    public virtual void AddLevel(LevelItem oLevel, __Usual symParent)
    {
        TreeViewItem oItem = new TreeViewItem(new __Usual[] { Functions.String2Symbol(oLevel.StrId), oLevel.Label });
        oItem.Value = new __Usual(oLevel);
        oTreeView.AddItem(symParent, oItem);
        if (oLevel.Children == null)
            return;
        foreach (__Usual uChild in oLevel.Children)
        {
            LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
            if (oChild != null)
                AddLevel(oChild, Functions.String2Symbol(oLevel.StrId));
        }
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual TreeViewSelectionChanged(params __Usual[] a)
    {
        TreeViewSelectionEvent oEvent = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TreeViewSelectionEvent : null;
        if (oEvent != null && oDialog != null)
        {
            TreeViewItem oNew = __Usual.ToObject(oEvent.NewTreeViewItem) as TreeViewItem;
            TreeViewItem oOld = __Usual.ToObject(oEvent.OldTreeViewItem) as TreeViewItem;
            oDialog.LevelItemChanged(oNew == null ? null : __Usual.ToObject(oNew.Value) as LevelItem, oOld, oNew);
        }
        return __Usual._NIL;
    }
}
