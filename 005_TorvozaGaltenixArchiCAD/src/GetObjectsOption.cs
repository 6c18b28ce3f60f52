/*
 * Scope for choosing objects. Numbering starts at 1, so 0 names no option.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    public enum GetObjectsOption
    {
        AllInProject = 1,
        CurrentFloor = 2,
        Selected = 3,
        SameLibraryPart = 4
    }
}
