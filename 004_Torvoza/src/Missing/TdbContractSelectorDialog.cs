using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the TIDA contracts of the project (table tdb_contract), by number; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class TdbContractSelectorDialog : ListSelectorDialog
{
    public TdbContractSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTRACT"))
    {
        _FillFromQuery(oProject, "SELECT no, name FROM tdb_contract WHERE project_id=? ORDER BY no", new __Usual(oProject.Number));
    }
}
