using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The "Search" node of a tree (TIDA system tree, room tree): it stands for the last search, whose hits the list shows;
/// it has no row in the database and cannot be moved or dropped on. (nId, cName, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchLevelItem : LevelItem
{
    [ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
    public SearchLevelItem(params __Usual[] a) : base(a)
    {
    }

    public override string StrId
    {
        get { return "SEARCH"; }
    }

    public override bool Save()
    {
        return false;
    }

    public override bool Load(SQLQuery oQuery)
    {
        return false;
    }

    public override bool MoveTo(DBRecord oDBRecord)
    {
        return false;
    }
}
