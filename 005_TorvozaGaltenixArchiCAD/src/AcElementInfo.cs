/*
 * Describes one model element for COM callers. Guid and KeyParamName travel as inline character
 * buffers whose size includes the terminator, so they hold at most 36 and 31 characters. Name and
 * KeyParamValue travel as BSTRs.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    [Guid("8E02D963-2A92-4EBC-B3D0-AE9A52B541B3")]
    public struct AcElementInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 37)]
        public string Guid;
        [MarshalAs(UnmanagedType.BStr)]
        public string Name;
        [MarshalAs(UnmanagedType.BStr)]
        public string KeyParamValue;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string KeyParamName;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsKeyParamDefined;
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsEditable;
    }
}
