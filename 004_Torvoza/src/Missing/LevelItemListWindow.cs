using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

/// <summary>
/// A list of level items (the consignment module's orders and addition orders,
/// ConsignationOrderListWindow, which picks each row's image): a DBRecordListWindow of LevelItem
/// records. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LevelItemListWindow : DBRecordListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public LevelItemListWindow(params __Usual[] a) : base(a)
    {
    }
}
