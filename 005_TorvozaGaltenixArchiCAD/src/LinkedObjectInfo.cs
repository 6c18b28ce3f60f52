/*
 * COM-visible value type that carries an object's integer id, name and number across the interop
 * boundary, with both strings marshalled as BSTRs.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("15C2775A-80A1-4D22-A896-952463111460")]
    public struct LinkedObjectInfo
    {
        public Int32 Id;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public String Name;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public String Number;

        public LinkedObjectInfo(int id, string name, string number)
        {
            Id = id;
            // Null name or number become empty strings, so a value built through this constructor
            // never hands a null BSTR to the other side.
            Name = name ?? String.Empty;
            Number = number ?? String.Empty;
        }

    }
}
