using System.Collections.Generic;
using Vulcan;

/// <summary>
/// Map from a numeric key (a database id) to any value. The capacity is only a hint; the map grows
/// as entries are put.
/// </summary>
public class HashMap
{
    protected Dictionary<uint, __Usual> oMap;

    public HashMap() : this(0u)
    {
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "nCapacity" })]
    public HashMap(params __Usual[] args) : this((args != null && args.Length > 0 && !args[0].IsNil) ? (uint)args[0] : 0u)
    {
    }

    public HashMap(int nCapacity) : this((uint)System.Math.Max(0, nCapacity))
    {
    }

    public HashMap(uint nCapacity)
    {
        oMap = new Dictionary<uint, __Usual>((int)nCapacity);
    }

    /// <summary>Stores uValue under nKey; a value already there is replaced.</summary>
    public virtual void Put(uint nKey, object uValue)
    {
        oMap[nKey] = new __Usual(uValue);
    }

    /// <summary>The value stored under nKey, or NIL when there is none.</summary>
    public virtual __Usual Get(uint nKey)
    {
        __Usual uValue;
        if (oMap.TryGetValue(nKey, out uValue))
        {
            return uValue;
        }
        return __Usual._NIL;
    }

    public virtual bool ContainsKey(uint nKey)
    {
        return oMap.ContainsKey(nKey);
    }

    public virtual bool IsEmpty()
    {
        return oMap.Count == 0;
    }

    /// <summary>The stored values in the order they were first put.</summary>
    public virtual __Array Values
    {
        get
        {
            __Array aValues = new __Array();
            foreach (__Usual uValue in oMap.Values)
            {
                VulcanRTFuncs.Functions.AAdd(aValues, uValue);
            }
            return aValues;
        }
    }
}
