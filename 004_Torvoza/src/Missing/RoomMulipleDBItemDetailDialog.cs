using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The detail dialog kind of the room tab windows (RoomCoreDialog): a MultipleDBItemDetailDialog that is made either for
/// one room or for several rooms at once (lMultiple: the rows get check boxes, see MultipleDBItemDetailDialog), and may be
/// made read-only (lReadOnly). (oOwner, oProject, lMultiple, lReadOnly)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomMulipleDBItemDetailDialog : MultipleDBItemDetailDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "lMultiple", "lReadOnly" })]
    public RoomMulipleDBItemDetailDialog(params __Usual[] a) : base(a)
    {
        lWithCheckBoxes = a != null && a.Length > 2 && VulcanRTFuncs.Functions.IsLogic(a[2]) && (bool)a[2];
        lIsReadOnly = a != null && a.Length > 3 && VulcanRTFuncs.Functions.IsLogic(a[3]) && (bool)a[3];
        // The room page's rows exist once it is made: its Load fills their lists (names,
        // descriptions) before the base Load.
        _DrawOnce();
    }

    /// <summary>The room loaded (the first one when several are).</summary>
    public virtual DBRecord Item => oItem;

    /// <summary>The rooms loaded.</summary>
    public virtual __Array Items => aItems;
}
