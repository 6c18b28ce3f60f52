using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using SWF = System.Windows.Forms;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// A dialog to choose levels of a tree (room levels, article levels, TIDA system
/// classifications): the kind reads its levels (_BuildLevels) under a top item; SelectedLevels are
/// the checked levels (Checkboxes(true)) or the selected one; OK ends with 1, Cancel with 0.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class LevelItemTreeDialog : DialogWindow
{
    protected Project oProject;
    protected LevelItemTreeWindow oTreeWindow;
    protected PushButton oOkButton;
    protected LevelItem oTopItem;
    protected __Array aChosenLevels;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    protected LevelItemTreeDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        Form.ClientSize = new System.Drawing.Size(360, 440);
        oTreeWindow = new LevelItemTreeWindow(new __Usual[] { this, new __Usual(oProject) });
        oTreeWindow.Form.TopLevel = false;
        oTreeWindow.Form.FormBorderStyle = SWF.FormBorderStyle.None;
        oTreeWindow.Form.SetBounds(8, 8, 344, 384);
        Form.Controls.Add(oTreeWindow.Form);
        oTreeWindow.Form.Show();
        oOkButton = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 184, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_OK") });
        oOkButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Lang.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 272, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Lang.GetLang("LANG_CANCEL") });
        __Array aLevels = new __Array();
        oTopItem = _BuildLevels(aLevels);
        LevelItem.BuildParentChildRelations(aLevels, oTopItem);
        oTreeWindow.AddTopItemWithChilds(oTopItem);
    }

    /// <summary>Puts the kind's levels in aLevels (parents linked by BuildParentChildRelations); returns the top item.</summary>
    protected abstract LevelItem _BuildLevels(__Array aLevels);

    /// <summary>Levels of a factory's query (with its parameters).</summary>
    protected virtual void _ReadLevels(LevelItemFactory oFactory, __Array aLevels, params __Usual[] aParams)
    {
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query, new __Array(aParams));
        while (oQuery.Success && !oQuery.EOF)
        {
            Functions.AAdd(aLevels, oFactory.Create(oQuery, oProject));
            oQuery.Skip(1);
        }
        oQuery.Close();
    }

    public virtual LevelItemTreeWindow TreeWindow
    {
        get { return oTreeWindow; }
    }

    /// <summary>Check boxes on the tree's items: then the checked levels are the choice.</summary>
    public virtual void Checkboxes(bool lOn)
    {
        ((SWF.TreeView)oTreeWindow.TreeView.Surface).CheckBoxes = lOn;
    }

    /// <summary>The chosen levels: the checked ones with check boxes, else the selected one (empty when none).</summary>
    public virtual __Array SelectedLevels
    {
        get
        {
            if (aChosenLevels != null)
                return aChosenLevels;
            __Array aLevels = new __Array();
            SWF.TreeView oTree = (SWF.TreeView)oTreeWindow.TreeView.Surface;
            if (oTree.CheckBoxes)
                _AddChecked(oTree.Nodes, aLevels);
            else if (oTreeWindow.GetSelectedLevelItem() != null)
                Functions.AAdd(aLevels, oTreeWindow.GetSelectedLevelItem());
            return aLevels;
        }
    }

    private static void _AddChecked(SWF.TreeNodeCollection aNodes, __Array aLevels)
    {
        foreach (SWF.TreeNode oNode in aNodes)
        {
            TreeViewItem oItem = oNode.Tag as TreeViewItem;
            if (oNode.Checked && oItem != null && __Usual.ToObject(oItem.Value) is LevelItem)
                Functions.AAdd(aLevels, oItem.Value);
            _AddChecked(oNode.Nodes, aLevels);
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        aChosenLevels = SelectedLevels;
        EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        EndDialog(0);
        return __Usual._NIL;
    }
}

/// <summary>The project's room levels (function structure) under the project's top item. (oOwner, oProject[, lMultiple])</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomTreeDialog : LevelItemTreeDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "lMultiple" })]
    public RoomTreeDialog(params __Usual[] a) : base(a)
    {
        if (a != null && a.Length > 2 && Functions.IsLogic(a[2]) && (bool)a[2])
            Checkboxes(true);
    }

    public RoomTreeDialog(Window oOwner, Project oProject) : this(new __Usual[] { oOwner, new __Usual(oProject) })
    {
    }

    protected override LevelItem _BuildLevels(__Array aLevels)
    {
        _ReadLevels(new RoomLevelItemSimpleFactory(oProject), aLevels, oProject.Number);
        return new RoomLevelTopItem(0, oProject.Name, oProject);
    }
}

/// <summary>The article levels (article function structure). (oOwner, oProject)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleTreeDialog : LevelItemTreeDialog
{
    public ArticleTreeDialog(Window oOwner, Project oProject) : base(new __Usual[] { oOwner, new __Usual(oProject) })
    {
    }

    protected override LevelItem _BuildLevels(__Array aLevels)
    {
        _ReadLevels(new ArticleLevelItemFactory(new __Usual(oProject)), aLevels);
        return new ArticleLevelTopItem(new __Usual[] { 0, Lang.GetLang("LANG_ARTICLES"), new __Usual(oProject) });
    }
}

/// <summary>The TIDA system classifications (systems of the project counted). (oOwner, oProject)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSystemClassificationTreeDialog : LevelItemTreeDialog
{
    public TdbSystemClassificationTreeDialog(Window oOwner, Project oProject) : base(new __Usual[] { oOwner, new __Usual(oProject) })
    {
    }

    protected override LevelItem _BuildLevels(__Array aLevels)
    {
        _ReadLevels(new TdbSystemClassificationLevelItemFactory(), aLevels, oProject.Number);
        return new TdbSystemTopItem(new __Usual[] { 0, Lang.GetLang("LANG_SYSTEM_CLASSIFICATION"), new __Usual(oProject) });
    }
}
