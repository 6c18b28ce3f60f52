/*
 * Supplies the item list for one IFC comparison level by handing the current project to a room
 * reader and returning the array from its GetSpacesWithNoRooms call.
 */
using System.Runtime.InteropServices;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Library;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.DUOSViewer;

namespace Torvoza.Galtenix.Modules.IFC
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class SpacesInModelNotInDb : IfcCompareLevelItem
    {
        public override __Array Items
        {
            get
            {
                // A fresh reader is built on every read of Items, so nothing is cached between
                // reads.
                IfcRoomReader oReader = new IfcRoomReader(new __Usual(this.oProject));
                return oReader.GetSpacesWithNoRooms();
            }
        }
    }
}
