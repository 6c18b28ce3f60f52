using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The lost constructor of RfpViewAdminWindow, as RfpZoneAdminWindow's: the view filter admin window over the RFP
/// window cache, the elements of a view type in rfp_view, the types in rfp_view_type (chosen, made and edited in its
/// RFPViewFilterAdminDetailWindow). (oOwner, oProject)
/// </summary>
public partial class RfpViewAdminWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public RfpViewAdminWindow(params __Usual[] a) : base(new __Usual[]
    {
        a != null && a.Length > 0 ? a[0] : __Usual._NIL,
        a != null && a.Length > 1 ? a[1] : __Usual._NIL,
        a != null && a.Length > 1 && __Usual.ToObject(a[1]) is Project ? new __Usual(((Project)__Usual.ToObject(a[1])).RFPWindowCache) : __Usual._NIL,
        "rfp_view",
        "rfp_view_type"
    })
    {
    }

    protected override DynamicViewFilterAdminDetailWindow _CreateDetailWindow(string cTypeTable)
    {
        return new RFPViewFilterAdminDetailWindow(new __Usual(this), new __Usual(oProject), cTypeTable);
    }
}

/// <summary>The lost constructor of RFPViewFilterAdminDetailWindow. (oViewWin, oProject, cTypeTable)</summary>
public partial class RFPViewFilterAdminDetailWindow
{
    [ClipperCallingConvention(new string[] { "oViewWin", "oProject", "cTypeTable" })]
    public RFPViewFilterAdminDetailWindow(params __Usual[] a) : base(a)
    {
    }
}
