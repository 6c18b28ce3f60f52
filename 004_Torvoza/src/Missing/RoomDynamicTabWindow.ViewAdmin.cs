using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The view options' administrator item (RfpViewFilterMenu): the RFP view types and their elements
/// (RfpViewAdminWindow), a child window of the shell as the zone types' RfpZoneAdminWindow.
/// </summary>
public partial class RoomDynamicTabWindow
{
    [ClipperCallingConvention(new string[] { })]
    public virtual void EditRfpViewTypes(params __Usual[] a)
    {
        new RfpViewAdminWindow(new __Usual(oProject.ShellWindow), new __Usual(oProject)).Show();
    }
}
