using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the tenders of the project; callers read the fields TENDER_NO and TENDER_ID; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class TenderSelectorDialog : ListSelectorDialog
{
    public TenderSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_TENDER"))
    {
        _FillFromQuery(oProject, "SELECT tender_id, tender_no, name FROM tender WHERE project_id=? ORDER BY tender_no", new __Usual(oProject.Number));
    }
}
