/*
 * Command identifiers passed to EnqueueIdleCommand. SelectZone has the value 0.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    public enum IdleCommand
    {
        SelectZone
    }
}
