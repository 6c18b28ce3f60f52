using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The lost constructor of OfferedArticleChooseDialog (NewPurchaseOccurrenceDialog.ChooseOfferedArticle):
/// the offer's offered articles in an OfferedArticleListWindow in dialog use (no context menu, a
/// double click opens nothing), OK and Cancel. (oOwner, oProject, oOffer)
/// </summary>
public partial class OfferedArticleChooseDialog
{
    public OfferedArticleChooseDialog(__Usual oOwner, __Usual oProject, __Usual oOffer)
        : base(oOwner, "IDD_DEFDLG", true)
    {
        this.oProject = (Project)__Usual.ToObject(oProject);
        Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_OFFERED_ARTICLES");
        Size = new Dimension(new __Usual[] { 800, 450 });
        oListWin = new OfferedArticleListWindow(new __Usual(this), oProject, true, null);
        oListWin.Origin = new Point(new __Usual[] { 0, 40 });
        oListWin.Size = new Dimension(new __Usual[] { (int)CanvasArea.Width, (int)CanvasArea.Height - 40 });
        oListWin.Show();
        if (!oOffer.IsNil)
            oListWin.Load((DBItem)__Usual.ToObject(oOffer), false);
        oBD = new OKCancelButtonDrawer(this, __Usual._NIL, (int)CanvasArea.Width, 8);
    }
}
