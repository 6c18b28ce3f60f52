using System.Collections.Generic;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// Map from a numeric key (e.g. a symbol's number) to a numeric value, set up with a size before
/// use. FindValue gives 0 for a key that was not added.
/// </summary>
public class HashTable
{
    protected Dictionary<uint, uint> oTable = new Dictionary<uint, uint>();

    /// <summary>Prepares the table for about nSize entries; nType is the kind of key, numbers here.</summary>
    public virtual void Setup(uint nSize, uint nType)
    {
        oTable = new Dictionary<uint, uint>((int)nSize);
    }

    /// <summary>Adds nValue under nKey; a value already there is replaced.</summary>
    public virtual void AddKeyValuePair(uint nKey, uint nValue)
    {
        oTable[nKey] = nValue;
    }

    public virtual uint FindValue(uint nKey)
    {
        uint nValue;
        return oTable.TryGetValue(nKey, out nValue) ? nValue : 0u;
    }
}

/// <summary>
/// What a tree filler is told about a tree row: its type (the number given when it is made, e.g.
/// 1 for a level and 2 for an item).
/// </summary>
public class TreeItemDesc
{
    protected int nType;

    [ClipperCallingConvention(new string[] { "nType" })]
    public TreeItemDesc(params __Usual[] args)
    {
        nType = (args != null && args.Length > 0 && !args[0].IsNil) ? (int)args[0] : 0;
    }

    public virtual int Type
    {
        get
        {
            return nType;
        }
    }
}
