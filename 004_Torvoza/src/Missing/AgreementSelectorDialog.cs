using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the agreements of the project's tenders; callers read the fields NO and AGREEMENT_ID; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class AgreementSelectorDialog : ListSelectorDialog
{
    public AgreementSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_AGREEMENT"))
    {
        _FillFromQuery(oProject, "SELECT a.agreement_id, a.no, a.name FROM agreement a JOIN tender t ON t.tender_id = a.tender_id WHERE t.project_id=? ORDER BY a.no", new __Usual(oProject.Number));
    }
}
