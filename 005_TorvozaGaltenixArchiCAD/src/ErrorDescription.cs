/*
 * Carries an error category, a BSTR message and a call stack. The call stack is held in an inline
 * buffer of 1024 characters that includes its terminator.
 */
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    [Guid("60FCD976-D81E-4AEF-9318-29C4D16B0DDA")]
    public struct ErrorDescription
    {
        public ErrorCode ErrCode;

        [MarshalAs(UnmanagedType.BStr)]
        public string Message;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string CallStack;
    }
}
