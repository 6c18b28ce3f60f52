using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The IfcProject of the model as the room tree holds it: in a container of its own (a top node
    /// of the tree), with the containers of its sites (and theirs of the buildings and storeys) below.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcProject : IfcSpatialStructureElement
    {
        public IfcProject(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }
    }
}
