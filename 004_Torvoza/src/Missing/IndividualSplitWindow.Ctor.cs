using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The lost constructor of IndividualSplitWindow (the purchase tab window's individuals page of an
/// agreement or an order): the item's occurrences per offered article with their individual count
/// above (AgreementAggregatedIndividualWindow / OrderAggregatedIndividualWindow: generate and
/// remove the individuals), the individuals of the selected one below (AgreementIndividualWindow /
/// IndividualWindow). (oOwner, oProject, oListType, lAgreement)
/// </summary>
public partial class IndividualSplitWindow
{
    public IndividualSplitWindow(Window oOwner, Project oProject, EquipmentListType oListType, bool lAgreement) : base(oOwner)
    {
        this.oProject = oProject;
        this.oRealOwner = oOwner;
        this.Layout = new Dimension(new __Usual[] { 1, 2 });
        if (lAgreement)
        {
            oArticleWin = new AgreementAggregatedIndividualWindow(new __Usual(this), new __Usual(oProject), oListType);
            oOccurrenceWin = new AgreementIndividualWindow(new __Usual(this), new __Usual(oProject), oListType);
        }
        else
        {
            oArticleWin = new OrderAggregatedIndividualWindow(new __Usual(this), new __Usual(oProject), oListType);
            oOccurrenceWin = new IndividualWindow(new __Usual(this), new __Usual(oProject), oListType);
        }
        oArticleWin.OccurrenceInItemWin = oOccurrenceWin;
        oOccurrenceWin.ArticleWin = oArticleWin;
        this.SetPaneClient(oArticleWin, 1);
        this.SetPaneClient(oOccurrenceWin, 2);
    }

    /// <summary>The occurrences with their individual count (upper pane).</summary>
    public virtual PurchaseArticleOccurrenceWindow ArticleWin
    {
        get { return oArticleWin; }
    }

    /// <summary>The individuals of the selected one (lower pane).</summary>
    public virtual PurchaseOccurrenceInRoomWindow OccurrenceWin
    {
        get { return oOccurrenceWin; }
    }
}
