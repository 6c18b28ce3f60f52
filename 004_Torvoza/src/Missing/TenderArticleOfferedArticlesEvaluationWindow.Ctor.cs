using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The lost constructor of TenderArticleOfferedArticlesEvaluationWindow (the purchase tab window's
/// evaluation page of a tender article): the tender article's offered articles
/// (TenderOfferedArticleListWindow) above; Load puts the evaluation matrix of the selected one
/// (OfferedArticleEvaluationMatrixWindow) below. (oOwner, oProject)
/// </summary>
public partial class TenderArticleOfferedArticlesEvaluationWindow
{
    public TenderArticleOfferedArticlesEvaluationWindow(Window oOwner, Project oProject) : base(oOwner)
    {
        this.oProject = oProject;
        this.Layout = new Dimension(new __Usual[] { 1, 2 });
        oOfferedArticleWindow = new TenderOfferedArticleListWindow(new __Usual(this), new __Usual(oProject));
        this.SetPaneClient(oOfferedArticleWindow, 1);
    }

    /// <summary>The tender article's offered articles (upper pane).</summary>
    public virtual TenderOfferedArticleListWindow OfferedArticleWindow
    {
        get { return oOfferedArticleWindow; }
    }

    /// <summary>The evaluation matrix of the selected offered article (lower pane; null before Load).</summary>
    public virtual DBItemDetailWindow EvaluationWindow
    {
        get { return oEvaluationWindow; }
    }
}
