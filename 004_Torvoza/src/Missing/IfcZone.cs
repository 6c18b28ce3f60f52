using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A zone (IfcZone) of the model. The IFC writers make one per room level, named by the level's
    /// full number, so the room tree gives a level the zone of its number as its IfcObject.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcZone : IfcObject, global::Library.Interface.il_IfcObject
    {
        public IfcZone(int nId, string cName, Project oProject) : base(nId, oProject)
        {
            this.cName = cName ?? "";
        }
    }
}
