using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// What the room lists with a room tab window (RoomItemListWindow) take from their base: the
/// constructor (oOwner, oProject), whether the list shows the IFC data view (model spaces beside
/// the rooms, read when the list loads; ShowIfcData, set by the owner view as it switches the view)
/// and the list's key hook OnKeyDown(oControl, wKeyCode).
/// </summary>
public abstract partial class RoomListAndTabWindow
{
    protected bool lShowIfcDataView;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    protected RoomListAndTabWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Whether the list shows the IFC data view.</summary>
    public virtual bool ShowIfcDataView
    {
        get { return lShowIfcDataView; }
    }

    /// <summary>Turns the IFC data view on or off; the list is read again when it changes.</summary>
    public virtual bool ShowIfcData
    {
        get { return lShowIfcDataView; }
        set
        {
            if (lShowIfcDataView == value)
                return;
            lShowIfcDataView = value;
            RefreshListView();
        }
    }

    /// <summary>A key pressed in the list (the kinds handle theirs: shortcuts, F3 …).</summary>
    [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
    public virtual void OnKeyDown(params __Usual[] a)
    {
    }
}
