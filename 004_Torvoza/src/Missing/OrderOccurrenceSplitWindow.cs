using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.PurchaseArticleOccurrenceChooser;

/// <summary>
/// An order's occurrences (the sibling of AgreementArticleSplitWindow): the accumulated
/// occurrences per offered article (OrderAOWin) above, the rooms of the selected one (OrderOIRWin)
/// below. Load gives the room list the order before the lists load, as
/// AdditionOrderArticleSplitWindow does for an addition order.
/// (oOwner, oProject, oListType)
/// </summary>
public class OrderOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
    public OrderOccurrenceSplitWindow(Window oOwner, Project oProject, EquipmentListType oListType) : base(oOwner)
    {
        this.oProject = oProject;
        this.oRealOwner = oOwner;
        this.Layout = new Dimension(new __Usual[] { 1, 2 });
        // An addition order's page holds the lists' addition order kinds (their new occurrence, 1206).
        bool lAddition = this is Torvoza.Galtenix.AdditionOrderArticleSplitWindow;
        oArticleWin = lAddition ? new Torvoza.Galtenix.AdditionOrderAOWin(new __Usual(this), new __Usual(oProject), oListType) : new OrderAOWin(new __Usual(this), new __Usual(oProject), oListType);
        oOccurrenceWin = lAddition ? new Torvoza.Galtenix.AdditionOrderOIRWin(new __Usual(this), new __Usual(oProject), oListType) : new OrderOIRWin(new __Usual(this), new __Usual(oProject), oListType);
        oArticleWin.OccurrenceInItemWin = oOccurrenceWin;
        oOccurrenceWin.ArticleWin = oArticleWin;
        this.SetPaneClient(oArticleWin, 1);
        this.SetPaneClient(oOccurrenceWin, 2);
    }

    public override bool Load(LevelItem oLI, bool lForceReload)
    {
        ((OrderOIRWin)oOccurrenceWin).Order = (Order)oLI;
        return base.Load(oLI, lForceReload);
    }
}
