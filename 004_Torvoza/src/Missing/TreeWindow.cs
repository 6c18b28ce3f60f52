using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A pane of a dialog that shows a window cache (flags, groups, group elements, fields) as a tree:
/// choosing a node sends symChosen to the owner (IntegretyRuleEditWindow's RFPFieldChoosen /
/// ArticleFieldChoosen), which reads the node's object with GetSelectedValue.
/// (oOwner, oWindowCache, symChosen, oPoint, oDimension)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TreeWindow : ChildAppWindow
{
    protected WindowCache oWindowCache;
    protected __Symbol symChosen;
    protected System.Windows.Forms.TreeView oTree;

    [ClipperCallingConvention(new string[] { "oOwner", "oWindowCache", "symChosen", "oPoint", "oDimension" })]
    public TreeWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        a = a ?? new __Usual[0];
        oWindowCache = a.Length > 1 ? __Usual.ToObject(a[1]) as WindowCache : null;
        symChosen = a.Length > 2 && !a[2].IsNil ? (__Symbol)a[2] : default(__Symbol);
        oTree = new System.Windows.Forms.TreeView { Dock = System.Windows.Forms.DockStyle.Fill, HideSelection = false };
        oTree.AfterSelect += (s, e) => _NodeChosen();
        this.Form.Controls.Add(oTree);
        Window oOwner = a.Length > 0 ? __Usual.ToObject(a[0]) as Window : null;
        if (oOwner != null)
        {
            // Sits in the owner's canvas as one of its controls, not as a window the owner owns (WinForms takes an
            // owned form out of its parent when the owner lets it go, as the owner closes).
            this.Form.Owner = null;
            this.Form.TopLevel = false;
            this.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Point oPoint = a.Length > 3 ? __Usual.ToObject(a[3]) as Point : null;
            Dimension oDim = a.Length > 4 ? __Usual.ToObject(a[4]) as Dimension : null;
            if (oDim != null)
                this.Form.Size = new System.Drawing.Size((int)oDim.Width, (int)oDim.Height);
            if (oPoint != null)
                this.Form.Location = new System.Drawing.Point((int)oPoint.X, oOwner.Form.ClientSize.Height - (int)oPoint.Y - this.Form.Height);
            oOwner.Form.Controls.Add(this.Form);
            this.Form.Show();
        }
        _FillTree();
    }

    protected virtual void _FillTree()
    {
        oTree.Nodes.Clear();
        if (oWindowCache == null || oWindowCache.Flags == null)
            return;
        foreach (__Usual uFlag in oWindowCache.Flags)
        {
            FlagCache oFlag = __Usual.ToObject(uFlag) as FlagCache;
            if (oFlag == null)
                continue;
            DynamicFieldTreeSelectorDialog.AddFlagNode(oTree.Nodes, oFlag);
        }
    }

    protected virtual void _NodeChosen()
    {
        Window oOwner = __Usual.ToObject(this.Owner) as Window;
        if (oOwner != null && symChosen.ToString().Length > 0 && Functions.IsMethod(oOwner, symChosen.ToString()))
            Functions.Send(new __Usual(oOwner), symChosen);
    }

    /// <summary>The field (FieldCache) of the chosen node; NIL when none or a flag, group or element node is chosen.</summary>
    public virtual __Usual GetSelectedValue()
    {
        object oValue = oTree.SelectedNode == null ? null : oTree.SelectedNode.Tag as FieldCache;
        return oValue == null ? __Usual._NIL : new __Usual(oValue);
    }
}
