using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A TIDA list whose rows stand for systems and components (also through other records, e.g. maintenance connections:
/// __GetTdbItem gives the system or component of a row); the rows of systems are drawn bold. Load lists an item's rows, AddMenuCommand
/// is the kind's "add" command. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class AbstractTdbListWindowWithBoldSystems : AbstractTdbListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public AbstractTdbListWindowWithBoldSystems(params __Usual[] a) : base(a)
    {
    }

    /// <summary>The system or component the row stands for (the row's record by default).</summary>
    public virtual DBRecord __GetTdbItem(ListViewItem oLVI)
    {
        return GetDBRecord(oLVI);
    }

    /// <summary>The columns show the row's system or component.</summary>
    protected override DBRecord _ColumnRecord(ListViewItem oLVI)
    {
        return __GetTdbItem(oLVI);
    }

    protected override void _FillRow(ListViewItem oLVI, ListItemDesc oLID)
    {
        base._FillRow(oLVI, oLID);
        oLVI.Bold = __GetTdbItem(oLVI) is TdbSystem;
    }

    /// <summary>Lists the rows of oItem (none here; the kinds read them). lSavingFirst: the caller saved first.</summary>
    public virtual bool Load(DBItem oItem, bool lSavingFirst)
    {
        Items = new __Array();
        return oItem == null;
    }

    /// <summary>Adds a row (the kinds choose what to add).</summary>
    public virtual void AddMenuCommand()
    {
    }
}
