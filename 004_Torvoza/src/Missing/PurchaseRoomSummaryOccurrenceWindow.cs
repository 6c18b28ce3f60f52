using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The purchase summary of a room (oOwner, oProject): a window listing the purchase occurrences of
/// the item where they occur (Load(oRoom, lForceReload): the room's Occurrences through a
/// PurchaseOccurrenceWindow), with the room's number and name in the caption. Opened from the room
/// list and from the purchase occurrence list of a room.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class PurchaseRoomSummaryOccurrenceWindow : FixedSplitWindow
{
    protected Project oProject;
    protected PurchaseOccurrenceWindow oOccurrenceWindow;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public PurchaseRoomSummaryOccurrenceWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Layout = new Dimension(new __Usual[] { 1, 1 });
        oOccurrenceWindow = new PurchaseOccurrenceWindow(this, new __Usual(oProject));
        this.SetPaneClient(oOccurrenceWindow, 1);
    }

    public PurchaseRoomSummaryOccurrenceWindow(Window oOwner, Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    /// <summary>The occurrence list of the window.</summary>
    public virtual PurchaseOccurrenceWindow OccurrenceWindow
    {
        get { return oOccurrenceWindow; }
    }

    /// <summary>Lists the purchase occurrences of oItem (a room); the caption names it.</summary>
    public virtual bool Load(DBItem oItem, bool lForceReload)
    {
        string cTitle = Torvoza.Galtenix.Language.Language.GetLang("LANG_PURCHASE");
        if (oItem is AbstractRoom)
            cTitle += ": " + ((AbstractRoom)oItem).RoomFunctionNumber + " - " + oItem.Name;
        else if (oItem != null)
            cTitle += ": " + oItem.Name;
        this.Caption = cTitle;
        return oOccurrenceWindow.Load(oItem, lForceReload);
    }
}
