/*
 * Exposes to COM one method, SelectRoomToLink, which takes a native callback pointer as an IntPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    [Guid("CEFFEC85-186B-4EDA-B348-DA497C75D9B7")]
    public interface IRoomProvider
    {
        void SelectRoomToLink(IntPtr callBackPtr);
    }
}
