using Vulcan;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The lost constructor of OfferedArticleEvaluationMatrixWindow (TenderArticleOfferedArticlesEvaluationWindow.Load):
/// the evaluation table of the tender article's criteria (TenderArticle.EvaluationMatrix) is drawn once,
/// a row of value / weight / comment per criterion; Load then fills the rows from an offered article's
/// own matrix, which has the same criteria in the same order. (oOwner, oProject, oTenderArticle)
/// </summary>
public partial class OfferedArticleEvaluationMatrixWindow
{
    public OfferedArticleEvaluationMatrixWindow(Vulcan.VO.Window oOwner, Project oProject, DBItem oTenderArticle)
        : base(new __Usual(oOwner), new __Usual(oProject))
    {
        CurrentTenderArticle = new __Usual(oTenderArticle);
        aControls = new __Array();
        TenderArticle oArticle = oTenderArticle as TenderArticle;
        aRecords = (oArticle == null ? null : oArticle.EvaluationMatrix) ?? new __Array();
        DrawEvaluationTable();
    }

    /// <summary>Closing with values typed and not saved asks first: Yes saves them, No drops them, Cancel keeps the window open.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        if (!lHasChanged)
            return true;
        int nAnswer = (int)new Vulcan.VO.TextBox(new __Usual[] { new __Usual(this), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CHANGES"), 3 + 32 }).Show();
        if (nAnswer == 7)
            lHasChanged = false;
        return nAnswer == 6 ? Save() : nAnswer == 7;
    }
}
