/*
 * COM-visible value type that carries a room's integer id, name, number and geo number across the
 * interop boundary, with every string marshalled as a BSTR.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("C2388AF9-71C6-4AB6-A36E-10ADEAE9C4C4")]
    public struct LinkedRoomInfo
    {
        public Int32 Id;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public String Name;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public String Number;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public String GeoNumber;

        public LinkedRoomInfo(int id, string name, string number, string geoNumber)
        {
            Id = id;
            // Each null string argument is replaced with an empty string, so none of the three
            // BSTR fields is null when set through this constructor.
            Name = name ?? String.Empty;
            Number = number ?? String.Empty;
            GeoNumber = geoNumber ?? String.Empty;
        }

    }
}
