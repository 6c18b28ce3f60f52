using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// A tender's occurrences (the purchase tab window's occurrence page of a tender; the sibling of
/// OrderOccurrenceSplitWindow): the tender's accumulated occurrences per tender article
/// (TenderMainAOWin, Tender.Occurrences) above, the rooms of the selected one (TenderOIRWin, the tender
/// article's occurrences) below. (oOwner, oProject, oListType)
/// </summary>
public class TenderOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
    public TenderOccurrenceSplitWindow(Window oOwner, Project oProject, EquipmentListType oListType) : base(oOwner)
    {
        this.oProject = oProject;
        this.oRealOwner = oOwner;
        this.Layout = new Dimension(new __Usual[] { 1, 2 });
        oArticleWin = new TenderMainAOWin(new __Usual(this), new __Usual(oProject), oListType);
        oOccurrenceWin = new TenderOIRWin(new __Usual(this), new __Usual(oProject), oListType);
        oArticleWin.OccurrenceInItemWin = oOccurrenceWin;
        oOccurrenceWin.ArticleWin = oArticleWin;
        this.SetPaneClient(oArticleWin, 1);
        this.SetPaneClient(oOccurrenceWin, 2);
    }

    /// <summary>The tender's accumulated occurrences (upper pane).</summary>
    public virtual PurchaseArticleOccurrenceWindow ArticleWin
    {
        get { return oArticleWin; }
    }

    /// <summary>The rooms of the selected accumulated occurrence (lower pane).</summary>
    public virtual PurchaseOccurrenceInRoomWindow OccurrenceWin
    {
        get { return oOccurrenceWin; }
    }
}
