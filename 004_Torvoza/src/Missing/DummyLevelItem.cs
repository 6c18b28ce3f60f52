using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The placeholder node under a tree item whose children are not read yet (TdbTreeWindow reads them when the item is
/// selected and replaces the placeholder); it has no row in the database. (nId, cName, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DummyLevelItem : LevelItem
{
    [ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
    public DummyLevelItem(params __Usual[] a) : base(a)
    {
    }

    public override bool Save()
    {
        return false;
    }

    public override bool Load(SQLQuery oQuery)
    {
        return false;
    }
}
