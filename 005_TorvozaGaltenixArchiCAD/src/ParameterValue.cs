/*
 * COM-visible struct that pairs a parameter name with its value and two flags. It is laid out with
 * fixed-size inline character buffers so it can be copied into unmanaged memory as one block, as
 * WcfService does with StructureToPtr.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("F63DE230-EAD8-41BC-8A96-685B49C3727E")]
    public struct ParameterValue
    {
        /// <summary>
        /// ByValTStr reserves SizeConst characters including the terminator, so at most 31
        /// characters of the name and 255 of the value survive marshalling.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        public string ParamName;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 256)]
        public string Value;

        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL, not a 1-byte bool.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
        public bool IsDefined;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
        public bool IsEditable;

        /// <summary>
        /// Values built here start with both flags false.
        /// </summary>
        public ParameterValue(string paramName, string value)
        {
            ParamName = paramName;
            Value = value;
            IsDefined = false;
            IsEditable = false;
        }
    }
}
