using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// Report option picker (ReportOptionWindow): lists the article flags (tabs of the article data, table article_flag), by flag number; the selected rows are the choice
/// (GetSelectedItemsString: their first column, comma separated).
/// </summary>
public class ArticleFlagSelectorDialog : ListSelectorDialog
{
    public ArticleFlagSelectorDialog(Window oOwner, Project oProject) : base(oOwner, Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_FLAG"))
    {
        _FillFromQuery(oProject, "SELECT flag_no, name FROM article_flag ORDER BY flag_position, flag_no");
    }
}
