using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A field tree of the flags of one placement of a window cache (the purchase kinds, the TIDA
/// placements): only the flags whose Placement is one of aPlacements are listed.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PlacementFieldTreeWindow : FieldTreeWindow
{
    protected string[] aPlacements;

    public PlacementFieldTreeWindow(Window oOwner, Project oProject, Point oPoint, Dimension oDimension, WindowCache oWindowCache, params string[] aPlacements) : base(oOwner, oProject, oPoint, oDimension, oWindowCache)
    {
        this.aPlacements = aPlacements;
    }

    [ClipperCallingConvention(new string[] { })]
    public override void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        if (oWindowCache == null)
            return;
        int nItem = 0;
        foreach (string cPlacement in aPlacements)
        {
            if (string.IsNullOrEmpty(cPlacement))
                continue;
            foreach (__Usual uFlag in oWindowCache.GetFlagsFromPlacement(cPlacement))
                _AddBranch(__Usual.ToObject(uFlag) as WindowCacheObject, __Usual._NIL, ref nItem);
        }
    }
}

/// <summary>The purchase fields (tender window cache) of the purchase kind cType as a tree. (oOwner, oProject, oPoint, oDimension, cType)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PurchaseFieldTreeWindow : PlacementFieldTreeWindow
{
    public PurchaseFieldTreeWindow(Window oOwner, Project oProject, Point oPoint, Dimension oDimension, string cType) : base(oOwner, oProject, oPoint, oDimension, oProject.TenderWindowCache, cType)
    {
        this.BuildTreeView();
    }
}

/// <summary>
/// The TIDA fields of the placement cPlacementType (and of cOtherPlacement, when given) as a
/// tree. (oOwner, oProject, oPoint, oDimension, cPlacementType, cOtherPlacement)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TidaFieldTreeWindow : PlacementFieldTreeWindow
{
    public TidaFieldTreeWindow(Window oOwner, Project oProject, Point oPoint, Dimension oDimension, string cPlacementType, string cOtherPlacement) : base(oOwner, oProject, oPoint, oDimension, oProject.TidaWindowCache, cPlacementType, cOtherPlacement)
    {
        this.BuildTreeView();
    }
}
