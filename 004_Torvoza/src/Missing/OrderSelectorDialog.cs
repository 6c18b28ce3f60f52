using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the orders of the project's agreements; callers read the fields NO and ORDER_ID; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class OrderSelectorDialog : ListSelectorDialog
{
    public OrderSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_ORDER"))
    {
        _FillFromQuery(oProject, "SELECT o.order_id, o.no, o.name FROM tender_order o JOIN agreement a ON a.agreement_id = o.agreement_id JOIN tender t ON t.tender_id = a.tender_id WHERE t.project_id=? ORDER BY o.no", new __Usual(oProject.Number));
    }
}
