/*
 * Error categories reported to COM callers. Their values run 0, 1 and 2 in declaration order.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    public enum ErrorCode
    {
        AddOnException,
        GaltenixException,
        SystemException
    }
}
