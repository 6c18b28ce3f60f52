using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An object of the model's spatial structure (site, building, storey) as the room module shows
    /// it: the model spaces (IfcSpace) it holds (Spaces), which the room list lists when the object
    /// is chosen in the tree.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcObject : IfcRoot
    {
        protected __Array aSpaces = new __Array();

        /// <summary>The object nId (its instance id in the model) of oProject's model.</summary>
        public IfcObject(int nId, Project oProject) : base(nId, oProject)
        {
        }

        /// <summary>The model spaces of the object (empty when none were read).</summary>
        public virtual __Array Spaces
        {
            get { return aSpaces; }
            set { aSpaces = value ?? new __Array(); }
        }
    }
}
