using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;

/// <summary>
/// A room's surface treatment (finishes) shown flat: the flags of the project's surface treatment
/// window cache, one under the other, with an optional picture panel at the foot. The owner
/// window gives it its menu (oOwnerMenu, items enabled/disabled by the kinds' Load), its info panel
/// (oInfoWindow: created/changed by/at, description) and its date picker. Kinds: RoomSurfaceFlatWindow,
/// StandardRoomSurfaceFlatWindow.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SurfaceTreatmentFlatWindow : FlatFlagWindow
{
    protected AbstractRoom oRoom;
    public _Menu oOwnerMenu;
    public InfoWindowDrawer oInfoWindow;
    protected bool lMarkElements;
    protected FlatPictureWindow oPictureWindow;

    public SurfaceTreatmentFlatWindow(Window oOwner, Project oProject) : base(oOwner, oProject)
    {
        oWindowCache = oProject.RoomSurfaceTreatmentWindowCache;
    }

    /// <summary>Elements whose data is not the room's own (derived from the standard, or history) are marked.</summary>
    public virtual bool MarkElements
    {
        get { return lMarkElements; }
        set { lMarkElements = value; }
    }

    /// <summary>Stacks the picture panel under the flags; it shows the pictures of the loaded room.</summary>
    public virtual void _AddPictureWindow(FlatPictureWindow oPicture)
    {
        oPictureWindow = oPicture;
        oPicture.DrawControls();
        VulcanRTFuncs.Functions.AAdd(aSubWindows, oPicture);
        oPicture.Show();
        ResizeAndMove((uint)VulcanRTFuncs.Functions.ALen(aSubWindows));
    }

    public override void DrawControls(int nLabelWidth)
    {
        base.DrawControls(nLabelWidth);
        // the flag panels are drawn anew and the kind adds a new picture panel: the one drawn before goes
        if (oPictureWindow != null)
            oPictureWindow.Form.Dispose();
    }

    public override bool Load(DBItem oItem, bool lSavingFirst)
    {
        if (!base.Load(oItem, lSavingFirst))
            return false;
        if (oPictureWindow != null)
        {
            oPictureWindow.SetReadOnly(lIsReadOnly);
            oPictureWindow.LoadFromItem(oItem, true);
        }
        return true;
    }

    /// <summary>Shows the room's surface treatment created/changed data in the info panel.</summary>
    public virtual void UpdateInfo(AbstractRoom oRoom)
    {
        if (oInfoWindow == null || oRoom == null)
            return;
        oInfoWindow.CreatedBy = oRoom.RoomSurfaceTreatmentCreatedBy;
        oInfoWindow.Created = oRoom.RoomSurfaceTreatmentCreated;
        oInfoWindow.ChangedBy = oRoom.RoomSurfaceTreatmentChangedBy;
        oInfoWindow.Changed = oRoom.RoomSurfaceTreatmentChanged;
        oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name;
    }
}
