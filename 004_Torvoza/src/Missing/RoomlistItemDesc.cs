using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The row of a room in a room list (the room list, the rooms of an article's occurrences, model
/// spaces): its room (none for a space without one), the room number as text, and what the room
/// has, as the next/previous windows ask it through IncludeItem(nType): 1 a requirement
/// specification (RFPWindow), 2 equipment lists, 4 a surface treatment (RoomSurfaceTreatmentWindow);
/// any kind needs a stored room (nID &gt; 0), 0 takes every row. A row marked
/// SkipChecksOnValidity is taken for every kind.
/// (oRoom, cRoomFunctionNumber, nRFPType, nEquipmentType, nRoomSurfaceTreatmentType, nID[, lSkipChecksOnValidity])
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomlistItemDesc : DBRecordListItemDesc
{
    protected int nRFPType;
    protected int nEquipmentType;
    protected int nRoomSurfaceTreatmentType;
    protected int nID;
    protected bool lSkipChecksOnValidity;

    [ClipperCallingConvention(new string[] { "oRoom", "cRoomFunctionNumber", "nRFPType", "nEquipmentType", "nRoomSurfaceTreatmentType", "nID", "lSkipChecksOnValidity" })]
    public RoomlistItemDesc(params __Usual[] a)
        : this(a != null && a.Length > 0 ? __Usual.ToObject(a[0]) : null, _Arg(a, 1), _Arg(a, 2), _Arg(a, 3), _Arg(a, 4), _Arg(a, 5), a != null && a.Length > 6 && !a[6].IsNil && (bool)a[6])
    {
    }

    public RoomlistItemDesc(object oRoom, __Usual cRoomFunctionNumber, __Usual nRFPType, __Usual nEquipmentType, __Usual nRoomSurfaceTreatmentType, __Usual nID, bool lSkipChecksOnValidity = false)
        : base(cRoomFunctionNumber.IsNil ? "" : Functions.AsString(cRoomFunctionNumber), oRoom as DBRecord)
    {
        this.nRFPType = _Int(nRFPType);
        this.nEquipmentType = _Int(nEquipmentType);
        this.nRoomSurfaceTreatmentType = _Int(nRoomSurfaceTreatmentType);
        this.nID = _Int(nID);
        this.lSkipChecksOnValidity = lSkipChecksOnValidity;
    }

    private static __Usual _Arg(__Usual[] a, int n)
    {
        return a != null && a.Length > n ? a[n] : __Usual._NIL;
    }

    private static int _Int(__Usual u)
    {
        return u.IsNil ? 0 : (int)Functions.Val(Functions.AsString(u));
    }

    /// <summary>The room of the row; null for a model space without a room.</summary>
    public virtual Room Room
    {
        get { return this.Item as Room; }
    }

    public virtual bool SkipChecksOnValidity
    {
        get { return lSkipChecksOnValidity; }
    }

    public override bool IncludeItem(int nType)
    {
        if (lSkipChecksOnValidity || nType == 0)
            return true;
        if (nID <= 0)
            return false;
        switch (nType)
        {
            case 1:
                return nRFPType > 0;
            case 2:
                return nEquipmentType > 0;
            case 4:
                return nRoomSurfaceTreatmentType > 0;
            default:
                return true;
        }
    }
}
