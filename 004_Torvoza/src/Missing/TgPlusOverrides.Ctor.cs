using Vulcan;
using Vulcan.Internal;

/// <summary>The data pages' constructors (oOwner, oProject): the SPEC page of a standard component's tab window.</summary>
public partial class TdbStandardComponentDataWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbStandardComponentDataWindow(params __Usual[] a) : base(a)
    {
    }
}

/// <summary>The SPEC page of a system's tab window. (oOwner, oProject)</summary>
public partial class TdbSystemDataWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbSystemDataWindow(params __Usual[] a) : base(a)
    {
    }
}
