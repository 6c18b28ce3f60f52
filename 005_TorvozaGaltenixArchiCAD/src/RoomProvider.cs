/*
 * Handles a room-link request by turning the unmanaged function pointer it receives into a
 * LinkZoneToRoomId delegate and calling it once with a fixed room number.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RoomProvider : IRoomProvider
    {
        public void SelectRoomToLink(IntPtr callBackPtr)
        {
            LinkZoneToRoomId roomIdCallBack = (LinkZoneToRoomId)Marshal.GetDelegateForFunctionPointer(callBackPtr, typeof(LinkZoneToRoomId));
            roomIdCallBack.DynamicInvoke("01.001");
        }
    }
}
