using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>An IfcBuildingStorey of the model's spatial structure as the room tree holds it.</summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcBuildingStorey : IfcSpatialStructureElement
    {
        public IfcBuildingStorey(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }
    }
}
