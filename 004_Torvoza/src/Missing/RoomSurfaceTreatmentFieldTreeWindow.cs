using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

/// <summary>
/// The fields of the room surface treatments (the project's surface treatment window cache) as a
/// tree; lWithCheckBoxes gives the items check boxes. (oOwner, oProject, oPoint, oDimension, lWithCheckBoxes)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomSurfaceTreatmentFieldTreeWindow : FieldTreeWindow
{
    public RoomSurfaceTreatmentFieldTreeWindow(Window oOwner, Project oProject, Point oPoint, Dimension oDimension, bool lWithCheckBoxes) : base(oOwner, oProject, oPoint, oDimension, oProject.RoomSurfaceTreatmentWindowCache)
    {
        if (lWithCheckBoxes)
            this.EnableCheckBoxes();
        this.BuildTreeView();
    }
}
