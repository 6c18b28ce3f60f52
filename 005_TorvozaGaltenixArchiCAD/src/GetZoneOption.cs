/*
 * Zone selection scope. It is numbered like GetObjectsOption but has no SameLibraryPart.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    public enum GetZoneOption { AllInProject = 1, CurrentFloor = 2, Selected = 3 }
}
