/*
 * Describes one parameter for COM callers. Id is an inline buffer of 32 characters including the
 * terminator. ReadOnly, lacking MarshalAs, marshals as the default four-byte Boolean.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    [Guid("5B18E5C3-0527-4DEB-BF5B-3E52FD67E5D2")]
    public struct ExternalParameter
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string Id;

        public bool ReadOnly;

        [MarshalAs(UnmanagedType.BStr)]
        public string Description;

        [MarshalAs(UnmanagedType.BStr)]
        public string Group;
    }
}
