/*
 * Lets the user pick specification fields from the project's TIDA window cache. _FillTree builds a
 * four-level check-box tree of flag, group, element and field for three placements, and ticking a
 * node with the mouse or keyboard ticks or clears everything beneath it. OKButton walks the whole
 * tree, gathers the FieldCache of every checked leaf into aSelectedFields and ends the dialog with
 * 1. CancelButton leaves the selection empty and ends with 0, so SelectedFields only holds
 * something after OK.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using SWF = System.Windows.Forms;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// Choosing specification fields of TIDA components (copying part of a component's specification): the TIDA window
/// cache's specification flags ("spec", "component", "comp_and_sys") as a tree down to the fields, each with a check box;
/// checking a flag, group or element checks the fields under it. OK gives SelectedFields (FieldCaches). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbDynFieldSelectorDialog : ResizableDialog
{
    protected Project oProject;
    protected SWF.TreeView oTree;
    /// <summary>
    /// Emptied again by both buttons before the dialog ends, so a second OK cannot duplicate
    /// entries.
    /// </summary>
    protected __Array aSelectedFields = new __Array();

    public TdbDynFieldSelectorDialog(Window oOwner, Project oProject) : base(new __Usual[] { new __Usual(oOwner) })
    {
        this.oProject = oProject;
        Form.ClientSize = new System.Drawing.Size(420, 460);
        // The top of 40 leaves room for the OK and Cancel buttons at y 8; the anchors let the tree
        // grow with the dialog.
        oTree = new SWF.TreeView { Left = 8, Top = 40, Width = 404, Height = 412, CheckBoxes = true, HideSelection = false };
        oTree.Anchor = SWF.AnchorStyles.Top | SWF.AnchorStyles.Bottom | SWF.AnchorStyles.Left | SWF.AnchorStyles.Right;
        // Only user actions cascade; the Checked changes made in _CheckChildren raise AfterCheck
        // with action Unknown, so the handler does not re-enter itself.
        oTree.AfterCheck += (s, e) => { if (e.Action != SWF.TreeViewAction.Unknown) _CheckChildren(e.Node, e.Node.Checked); };
        Form.Controls.Add(oTree);
        PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 244, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Lang.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 332, 8 }), new Dimension(new __Usual[] { 80, 24 }), Lang.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Lang.GetLang("LANG_CANCEL") });
        _FillTree();
    }

    protected virtual void _FillTree()
    {
        // With no project or no cache the tree stays empty, and OK then returns no fields.
        WindowCache oCache = oProject == null ? null : oProject.TidaWindowCache;
        if (oCache == null)
            return;
        // The order of this list sets the order of the top-level flag nodes.
        foreach (string cPlacement in new string[] { "spec", "component", "comp_and_sys" })
        {
            foreach (__Usual uFlag in oCache.GetFlagsFromPlacement(cPlacement) ?? new __Array())
            {
                FlagCache oFlag = __Usual.ToObject(uFlag) as FlagCache;
                if (oFlag == null)
                    continue;
                // Each level shows its label and falls back to its number when the label is null.
                SWF.TreeNode oFlagNode = oTree.Nodes.Add(oFlag.Label ?? oFlag.FlagNo);
                foreach (__Usual uGroup in oFlag.Groups ?? new __Array())
                {
                    GroupCache oGroup = (GroupCache)__Usual.ToObject(uGroup);
                    SWF.TreeNode oGroupNode = oFlagNode.Nodes.Add(oGroup.Label ?? oGroup.GroupNo);
                    foreach (__Usual uElement in oGroup.Elements ?? new __Array())
                    {
                        GroupElementCache oElement = (GroupElementCache)__Usual.ToObject(uElement);
                        SWF.TreeNode oElementNode = oGroupNode.Nodes.Add(oElement.Label ?? oElement.GroupElementNo);
                        foreach (__Usual uField in oElement.Fields ?? new __Array())
                        {
                            FieldCache oField = (FieldCache)__Usual.ToObject(uField);
                            // Only field nodes carry a Tag; _CollectChecked uses it to tell fields
                            // apart from the flag, group and element nodes above them.
                            oElementNode.Nodes.Add(new SWF.TreeNode(oField.Label ?? oField.No) { Tag = oField });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recurses to the leaves, so ticking a flag ticks every group, element and field under it;
    /// parent nodes are never updated from their children.
    /// </summary>
    protected virtual void _CheckChildren(SWF.TreeNode oNode, bool lChecked)
    {
        foreach (SWF.TreeNode oChild in oNode.Nodes)
        {
            oChild.Checked = lChecked;
            _CheckChildren(oChild, lChecked);
        }
    }

    /// <summary>
    /// Depth-first and in tree order; it also descends into unchecked nodes, so a field checked on
    /// its own under an unchecked element is still collected.
    /// </summary>
    protected virtual void _CollectChecked(SWF.TreeNodeCollection aNodes)
    {
        foreach (SWF.TreeNode oNode in aNodes)
        {
            if (oNode.Checked && oNode.Tag is FieldCache)
                Functions.AAdd(aSelectedFields, new __Usual(oNode.Tag));
            _CollectChecked(oNode.Nodes);
        }
    }

    /// <summary>The checked fields (after OK).</summary>
    public virtual __Array SelectedFields
    {
        get { return aSelectedFields; }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        aSelectedFields = new __Array();
        _CollectChecked(oTree.Nodes);
        EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        aSelectedFields = new __Array();
        EndDialog(0);
        return __Usual._NIL;
    }
}
