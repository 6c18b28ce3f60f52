using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A tree of LevelItems (room levels, article levels, reports): each tree item is named by the
/// level's StrId and holds the level as its value; a level's children hang under it.
/// AddTopItemWithChilds adds a top level with all its children, the selection is a LevelItem.
/// The subclasses build their trees (BuildTreeView) and give the editing commands.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract partial class AbstractLevelItemTreeWindow : ChildAppWindow
{
    protected TreeView oTreeView;
    protected Project oProject;
    protected __Array aTopLevelItems = new __Array();
    protected bool lUseEditMode;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    protected AbstractLevelItemTreeWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        if (a != null && a.Length > 1)
            oProject = __Usual.ToObject(a[1]) as Project;
        oTreeView = new TreeView(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 200, 300 }) });
        oTreeView.Surface.Dock = System.Windows.Forms.DockStyle.Fill;
    }

    public virtual TreeView TreeView
    {
        get { return oTreeView; }
    }

    /// <summary>The top levels the tree shows.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Array GetLevelItems(params __Usual[] a)
    {
        return aTopLevelItems;
    }

    /// <summary>Shows the top levels again, each with its children.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        __Array aTop = aTopLevelItems;
        aTopLevelItems = new __Array();
        foreach (__Usual uLevel in aTop)
        {
            LevelItem oLevel = __Usual.ToObject(uLevel) as LevelItem;
            if (oLevel != null)
                AddTopItemWithChilds(oLevel);
        }
    }

    /// <summary>Adds oLevel at the top of the tree with all levels below it.</summary>
    public virtual void AddTopItemWithChilds(LevelItem oLevel)
    {
        if (oLevel == null)
            return;
        if (Functions.AScan(aTopLevelItems, oLevel) == 0)
            Functions.AAdd(aTopLevelItems, oLevel);
        _AddLevelItem(oLevel, __Usual._NIL);
        _AddChildren(oLevel);
    }

    protected virtual void _AddChildren(LevelItem oLevel)
    {
        __Array aChildren = oLevel.Children;
        if (aChildren == null)
            return;
        foreach (__Usual uChild in aChildren)
        {
            LevelItem oChild = __Usual.ToObject(uChild) as LevelItem;
            if (oChild == null)
                continue;
            _AddLevelItem(oChild, Functions.String2Symbol(oLevel.StrId));
            _AddChildren(oChild);
        }
    }

    protected virtual TreeViewItem _NewTreeViewItem(LevelItem oLevel)
    {
        TreeViewItem oItem = new TreeViewItem(new __Usual[] { Functions.String2Symbol(oLevel.StrId), oLevel.Label });
        oItem.NameSym = Functions.String2Symbol(oLevel.StrId);
        oItem.TextValue = oLevel.Label;
        oItem.Value = new __Usual(oLevel);
        return oItem;
    }

    /// <summary>Adds the tree item of oLevel under symParent (NIL: at the top).</summary>
    public virtual TreeViewItem _AddLevelItem(LevelItem oLevel, __Usual symParent)
    {
        TreeViewItem oItem = _NewTreeViewItem(oLevel);
        oTreeView.AddItem(symParent, oItem);
        return oItem;
    }

    /// <summary>Adds oLevel under its parent level (without one, under the node its ParentStrId names, e.g. a report copy's level or a
    /// new model container, whose level then takes it as a child, as a rebuild shows it; at the top when there is none) and selects it.</summary>
    public virtual void AddLevelItem(LevelItem oLevel)
    {
        if (oLevel == null)
            return;
        string cParent = oLevel.Parent == null ? oLevel.ParentStrId : oLevel.Parent.StrId;
        __Usual symParent = Functions.Empty(cParent) ? __Usual._NIL : (__Usual)Functions.String2Symbol(cParent);
        TreeViewItem oParentItem = symParent.IsNil || oLevel.Parent != null ? null : __Usual.ToObject(oTreeView.GetItemAttributes(symParent)) as TreeViewItem;
        if (oParentItem != null && __Usual.ToObject(oParentItem.Value) is LevelItem)
            ((LevelItem)__Usual.ToObject(oParentItem.Value)).AppendChild(oLevel);
        _AddLevelItem(oLevel, symParent);
        _AddChildren(oLevel);
        if (!symParent.IsNil)
            oTreeView.Expand(symParent);
        oTreeView.EnsureVisible(Functions.String2Symbol(oLevel.StrId));
        oTreeView.SelectItem(Functions.String2Symbol(oLevel.StrId));
    }

    /// <summary>Shows oLevel's label again.</summary>
    public virtual void UpdateLevelItem(LevelItem oLevel)
    {
        if (oLevel == null)
            return;
        TreeViewItem oItem = __Usual.ToObject(oTreeView.GetItemAttributes(Functions.String2Symbol(oLevel.StrId))) as TreeViewItem;
        if (oItem == null)
            return;
        oItem.TextValue = oLevel.Label;
        oTreeView.SetItemAttributes(oItem);
    }

    /// <summary>Takes oLevel's tree item (and those below it) out of the tree.</summary>
    public virtual void RemoveLevelItem(LevelItem oLevel)
    {
        if (oLevel != null)
            oTreeView.DeleteItem(Functions.String2Symbol(oLevel.StrId));
    }

    public virtual void _DeleteLevelItem(TreeViewItem oItem)
    {
        if (oItem != null)
            oTreeView.DeleteItem(oItem.NameSym);
    }

    /// <summary>The level of the selected tree item; null when none is selected.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual LevelItem GetSelectedLevelItem(params __Usual[] a)
    {
        TreeViewItem oItem = __Usual.ToObject(oTreeView.GetSelectedItem()) as TreeViewItem;
        return oItem == null ? null : __Usual.ToObject(oItem.Value) as LevelItem;
    }

    /// <summary>The id of the selected level; 0 when none is selected.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual int GetSelectedLevelID(params __Usual[] a)
    {
        LevelItem oLevel = GetSelectedLevelItem();
        return oLevel == null ? 0 : oLevel.ID;
    }

    /// <summary>
    /// Adds a child to the selected level (the level's factory makes it; the tree kind completes
    /// it, _CompleteNewLevel) under that level and selects it.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void AddLevel(params __Usual[] a)
    {
        LevelItem oParent = GetSelectedLevelItem();
        if (oParent == null || oParent.Factory == null)
            return;
        LevelItem oChild = oParent.Factory.CreateChild(new __Usual[] { new __Usual(oParent), new __Usual(oProject) });
        if (oChild == null || !_CompleteNewLevel(oChild))
            return;
        if (oChild.Parent == null)
            oParent.AppendChild(oChild);
        AddLevelItem(oChild);
    }

    /// <summary>Completes a new child before it is shown (the room and article trees ask its number and name, Properties, and save it); false drops it.</summary>
    protected virtual bool _CompleteNewLevel(LevelItem oChild)
    {
        return true;
    }

    /// <summary>
    /// The properties of the level oLevel (a room or article level): number and name. OK takes them into the level
    /// and, with lSave, saves it (the tree shows it again); false when cancelled, the number is empty or the save fails.
    /// </summary>
    public virtual bool Properties(LevelItem oLevel, bool lSave)
    {
        DynamicGUIDialog oDialog = new DynamicGUIDialog(this, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_PROPERTIES"),
            new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") }),
            new __Array(new __Usual[] { "C", "C" }), new __Array(new __Usual[] { Functions.IVarGet(oLevel, "Number"), oLevel.Name }), true, new __Array(new __Usual[] { 250, 250 }));
        oDialog.Show(3);
        if (oDialog.Result != (__Usual)1)
            return false;
        __Array aValues = oDialog.Values;
        string cNumber = Functions.AllTrim(Functions.AsString(aValues.__GetElement(0)));
        if (cNumber == "")
            return false;
        Functions.IVarPut(oLevel, "Number", cNumber);
        oLevel.Name = Functions.AllTrim(Functions.AsString(aValues.__GetElement(1)));
        oLevel.HasChanged = true;
        if (!lSave)
            return true;
        if (!oLevel.Save())
            return false;
        UpdateLevelItem(oLevel);
        return true;
    }

    /// <summary>Deletes the selected level (LevelItem.Remove) and its tree item.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteLevel(params __Usual[] a)
    {
        LevelItem oLevel = GetSelectedLevelItem();
        if (oLevel != null && oLevel.Remove())
            _DeleteLevelItem(__Usual.ToObject(oTreeView.GetSelectedItem()) as TreeViewItem);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteLevelItem(params __Usual[] a)
    {
        DeleteLevel(a);
    }

    /// <summary>Lets the user edit the selected level's node text in the tree; the edited text is saved with the level (_SaveLabel).
    /// An empty text, or one the save refuses, cancels the edit: the node and the level keep the old name.
    /// Returns when the edit has ended (the tree's events are handled until then), so the rename is done.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void RenameLevel(params __Usual[] a)
    {
        System.Windows.Forms.TreeView oTree = (System.Windows.Forms.TreeView)oTreeView.Surface;
        System.Windows.Forms.TreeNode oNode = oTree.SelectedNode;
        if (oNode == null || GetSelectedLevelItem() == null)
            return;
        oTree.LabelEdit = true;
        System.Windows.Forms.NodeLabelEditEventHandler oHandler = (s, e) =>
        {
            LevelItem oLevel = __Usual.ToObject(((TreeViewItem)e.Node.Tag).Value) as LevelItem;
            if (e.Label != null && oLevel != null && (string.IsNullOrWhiteSpace(e.Label) || !_SaveLabel(oLevel, e.Label)))
                e.CancelEdit = true;
        };
        oTree.AfterLabelEdit += oHandler;
        oNode.BeginEdit();
        while (oNode.IsEditing && !oTree.IsDisposed)
        {
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
        oTree.AfterLabelEdit -= oHandler;
    }

    /// <summary>Saves the edited node text cLabel, without the count of members its label shows (PostGetLabel), as oLevel's name,
    /// and tells the owner; false (the old name kept) when the save refuses it.</summary>
    protected virtual bool _SaveLabel(LevelItem oLevel, string cLabel)
    {
        string cOldName = oLevel.Name, cCount = oLevel.PostGetLabel("");
        oLevel.Name = cCount != "" && cLabel.EndsWith(cCount) ? cLabel.Remove(cLabel.Length - cCount.Length) : cLabel;
        if (oLevel.Save())
        {
            // the owner shows the renamed level again (ROOMTREETAB, ReportViewWindow: LevelItemUpdated)
            if (Functions.IsMethod(__Usual.ToObject(Owner), "LevelItemUpdated"))
                Functions.Send(Owner, new __Symbol("LevelItemUpdated"), new __Usual(oLevel));
            return true;
        }
        oLevel.Name = cOldName;
        return false;
    }

    /// <summary>The tree of the IFC model's levels; only the room tree has one.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowIFCLevels(params __Usual[] a)
    {
        lShowIfcLevels = true;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void HideIFCLevels(params __Usual[] a)
    {
        lShowIfcLevels = false;
    }

    /// <summary>The tree saves each change at once, so there is nothing left to save.</summary>
    public virtual bool Save()
    {
        return true;
    }

    /// <summary>The selected node (its Value is the LevelItem); null when none is selected.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual TreeViewItem GetSelectedItem(params __Usual[] a)
    {
        return __Usual.ToObject(oTreeView.GetSelectedItem()) as TreeViewItem;
    }

    /// <summary>Whether the IFC model's levels are shown in the tree (ShowIFCLevels/HideIFCLevels).</summary>
    protected bool lShowIfcLevels;
}

/// <summary>A tree of levels the caller fills with AddTopItemWithChilds (reports, a selection of levels).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LevelItemTreeWindow : AbstractLevelItemTreeWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public LevelItemTreeWindow(params __Usual[] a) : base(a)
    {
    }
}
