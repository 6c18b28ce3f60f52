using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Choosing a TIDA maintenance routine to connect to a system or component: the rows of the caller's query (id,
/// routine) are listed (FillListView); GetSelectedId is the id of the chosen routine. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SelectMaintenanceDialog : ListSelectorDialog
{
    protected Project oProject;

    public SelectMaintenanceDialog(Window oOwner, Project oProject) : base(new __Usual(oOwner), Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_MAINTENANCE"))
    {
        this.oProject = oProject;
    }

    /// <summary>The id (first field) of the chosen row; 0 when none is chosen.</summary>
    public virtual int GetSelectedId()
    {
        ListViewItem oRow = GetSelectedItem;
        __Array aRow = oRow == null ? null : __Usual.ToObject(oRow.Value) as __Array;
        return aRow == null || Functions.ALen(aRow) == 0 ? 0 : Library.Functions.FromDBToInt(aRow.__GetElement(0));
    }
}
