using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// A dynamic-field page of a TIDA item's tab window: one flag of the TIDA window cache whose placement the tab window
/// shows besides its fixed pages (TdbTabWindow.AppendDynamicTabs), drawn and saved as any dynamic flag page.
/// (oOwner, oProject, oFlag)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbExtraDynamicFlagWindow : DynamicFlagWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oFlag" })]
    public TdbExtraDynamicFlagWindow(params __Usual[] a) : base(a)
    {
    }
}
