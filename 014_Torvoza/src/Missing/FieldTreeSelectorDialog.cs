using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

// The dialogs that pick one dynamic field (lowest users: 014 TdbDialogs, 004
// TdbSearchDynDataAttribute): a tree of the window cache's flags, groups, group elements and
// fields; OK with a field chosen ends with Result 1 and SelectedFieldCache.

/// <summary>
/// (oOwner, oProject, oWindowCache, cPlacementType, cOnlyFlagNo): the flags of oWindowCache (only
/// those of cPlacementType, or only cOnlyFlagNo, when given) as a tree down to their fields.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DynamicFieldTreeSelectorDialog : DialogWindow
{
    protected Project oProject;
    protected WindowCache oWindowCache;
    protected string cPlacementType;
    protected string cOnlyFlagNo;
    protected System.Windows.Forms.TreeView oTree;
    protected FieldCache oSelectedFieldCache;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oWindowCache", "cPlacementType", "cOnlyFlagNo" })]
    public DynamicFieldTreeSelectorDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        a = a ?? new __Usual[0];
        oProject = a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oWindowCache = a.Length > 2 ? __Usual.ToObject(a[2]) as WindowCache : null;
        cPlacementType = a.Length > 3 && !a[3].IsNil ? Functions.AsString(a[3]) : "";
        cOnlyFlagNo = a.Length > 4 && !a[4].IsNil ? Functions.AsString(a[4]) : "";
        if (oWindowCache == null)
            oWindowCache = _DefaultWindowCache();
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE");
        this.Form.ClientSize = new System.Drawing.Size(420, 420);
        oTree = new System.Windows.Forms.TreeView { Left = 8, Top = 8, Width = 404, Height = 364, HideSelection = false };
        oTree.NodeMouseDoubleClick += (s, e) => { if (e.Node.Tag is FieldCache) OKButton(); };
        this.Form.Controls.Add(oTree);
        PushButton oOK = new PushButton(new __Usual[] { this, 1, new Point(new __Usual[] { 244, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        oOK.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("OKButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK") });
        PushButton oCancel = new PushButton(new __Usual[] { this, 2, new Point(new __Usual[] { 332, 8 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        oCancel.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CancelButton"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL") });
        _FillTree();
    }

    /// <summary>The cache shown when the caller passes none.</summary>
    protected virtual WindowCache _DefaultWindowCache()
    {
        return null;
    }

    /// <summary>The flags to show: of the placement type (all when empty; "spec_only", the TIDA search's technical data: the "spec" flags), or only cOnlyFlagNo.</summary>
    public virtual __Array GetFlags()
    {
        __Array aFlags = new __Array();
        if (oWindowCache == null)
            return aFlags;
        __Array aAll = Functions.Empty(cPlacementType) ? oWindowCache.Flags : oWindowCache.GetFlagsFromPlacement(cPlacementType == "spec_only" ? "spec" : cPlacementType);
        foreach (__Usual u in aAll ?? new __Array())
        {
            FlagCache oFlag = __Usual.ToObject(u) as FlagCache;
            if (oFlag != null && (Functions.Empty(cOnlyFlagNo) || oFlag.FlagNo == cOnlyFlagNo))
                Functions.AAdd(aFlags, oFlag);
        }
        return aFlags;
    }

    protected virtual void _FillTree()
    {
        oTree.Nodes.Clear();
        foreach (__Usual uFlag in GetFlags())
        {
            AddFlagNode(oTree.Nodes, (FlagCache)__Usual.ToObject(uFlag));
        }
    }

    /// <summary>A flag under oNodes with its groups, their elements and the elements' fields, each node tagged with its cache.</summary>
    public static void AddFlagNode(System.Windows.Forms.TreeNodeCollection oNodes, FlagCache oFlag)
    {
        System.Windows.Forms.TreeNode oFlagNode = oNodes.Add(oFlag.Label ?? oFlag.FlagNo);
        oFlagNode.Tag = oFlag;
        foreach (__Usual uGroup in oFlag.Groups ?? new __Array())
        {
            GroupCache oGroup = (GroupCache)__Usual.ToObject(uGroup);
            System.Windows.Forms.TreeNode oGroupNode = oFlagNode.Nodes.Add(oGroup.Label ?? oGroup.GroupNo);
            oGroupNode.Tag = oGroup;
            foreach (__Usual uElement in oGroup.Elements ?? new __Array())
            {
                GroupElementCache oElement = (GroupElementCache)__Usual.ToObject(uElement);
                System.Windows.Forms.TreeNode oElementNode = oGroupNode.Nodes.Add(oElement.Label ?? oElement.GroupElementNo);
                oElementNode.Tag = oElement;
                foreach (__Usual uField in oElement.Fields ?? new __Array())
                {
                    FieldCache oField = (FieldCache)__Usual.ToObject(uField);
                    oElementNode.Nodes.Add(new System.Windows.Forms.TreeNode(oField.Label ?? oField.No) { Tag = oField });
                }
            }
        }
    }

    /// <summary>The field chosen at OK (null before, or when none was chosen).</summary>
    public virtual FieldCache SelectedFieldCache
    {
        get { return oSelectedFieldCache; }
    }

    /// <summary>Ends with Result 1 when a field is selected; a flag, group or element does not end the dialog.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual OKButton(params __Usual[] a)
    {
        FieldCache oField = oTree.SelectedNode != null ? oTree.SelectedNode.Tag as FieldCache : null;
        if (oField == null)
            return __Usual._NIL;
        oSelectedFieldCache = oField;
        this.EndDialog(1);
        return __Usual._NIL;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Usual CancelButton(params __Usual[] a)
    {
        oSelectedFieldCache = null;
        this.EndDialog(0);
        return __Usual._NIL;
    }
}

/// <summary>The field selector over the TDB (Tida) window cache of the project.</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oWindowCache", "cPlacementType", "cOnlyFlagNo" })]
    public TdbFieldTreeSelectorDialog(params __Usual[] a) : base(a)
    {
    }

    protected override WindowCache _DefaultWindowCache()
    {
        return oProject != null ? oProject.TidaWindowCache : null;
    }
}
