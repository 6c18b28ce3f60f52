using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// A tender group's occurrences (the purchase tab window's occurrence page of a tender group; the
/// sibling of TenderOccurrenceSplitWindow): the group's accumulated occurrences (TenderGroupAOWin)
/// above, the rooms of the selected article (TenderGroupOIRWin, which reads the group from the upper
/// pane's Item) below. (oOwner, oProject, oListType)
/// </summary>
public class TenderGroupOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
    public TenderGroupOccurrenceSplitWindow(Window oOwner, Project oProject, EquipmentListType oListType) : base(oOwner)
    {
        this.oProject = oProject;
        this.oRealOwner = oOwner;
        this.Layout = new Dimension(new __Usual[] { 1, 2 });
        oArticleWin = new TenderGroupAOWin(new __Usual(this), new __Usual(oProject), oListType);
        oOccurrenceWin = new TenderGroupOIRWin(new __Usual(this), new __Usual(oProject), oListType);
        oArticleWin.OccurrenceInItemWin = oOccurrenceWin;
        oOccurrenceWin.ArticleWin = oArticleWin;
        this.SetPaneClient(oArticleWin, 1);
        this.SetPaneClient(oOccurrenceWin, 2);
    }
}
