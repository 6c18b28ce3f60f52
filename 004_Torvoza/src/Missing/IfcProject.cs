using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The IfcProject of the model as a top item of the room tree: its children are the containers
    /// of its sites (and theirs of the buildings and storeys). ContainerCounter is the id the next
    /// container made in the tree takes (the reader numbers the ones it made from 1).
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcProject : IfcSpatialStructureElement
    {
        protected int nContainerCounter = 1;

        public IfcProject(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }

        public virtual int ContainerCounter
        {
            get { return nContainerCounter; }
            set { nContainerCounter = value; }
        }
    }
}
