using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderArticleDetailWindow (the purchase tab window's details page of a
/// tender article): its button opens the tender article's evaluation matrix
/// (ChangeEvaluationMatrix: ChangeEvaluationMatrixDialog). (oOwner, oProject)
/// </summary>
public partial class TenderArticleDetailWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderArticleDetailWindow(params __Usual[] a) : base(a)
    {
        oDrawer.Add("", new GUIElementButton(new __Usual[] { "ChangeEvaluationMatrix", 0, Language.GetLang("LANG_EVALUATION_TABLE"), "", new Dimension(new __Usual[] { 160, 22 }) }));
    }
}
