using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Modules.Purchase
{
    /// <summary>
    /// The lost constructor of AgreementArticleSplitWindow (the purchase tab window's occurrence page
    /// of an agreement): the agreement's occurrences per offered article
    /// (AgreementArticleAggregatedOccurrenceWindow) above, the rooms of the selected one
    /// (AgreementOIRWin) below. (oOwner, oProject, oListType)
    /// </summary>
    public partial class AgreementArticleSplitWindow
    {
        public AgreementArticleSplitWindow(Window oOwner, Project oProject, EquipmentListType oListType) : base(oOwner)
        {
            this.oProject = oProject;
            this.oRealOwner = oOwner;
            this.Layout = new Dimension(new __Usual[] { 1, 2 });
            oArticleWin = new AgreementArticleAggregatedOccurrenceWindow(new __Usual(this), new __Usual(oProject), oListType);
            oOccurrenceWin = new AgreementOIRWin(new __Usual(this), new __Usual(oProject), oListType);
            oArticleWin.OccurrenceInItemWin = oOccurrenceWin;
            oOccurrenceWin.ArticleWin = oArticleWin;
            this.SetPaneClient(oArticleWin, 1);
            this.SetPaneClient(oOccurrenceWin, 2);
        }

        /// <summary>The agreement's occurrences per offered article (upper pane).</summary>
        public virtual PurchaseArticleOccurrenceWindow ArticleWin
        {
            get { return oArticleWin; }
        }

        /// <summary>The rooms of the selected one (lower pane).</summary>
        public virtual PurchaseOccurrenceInRoomWindow OccurrenceWin
        {
            get { return oOccurrenceWin; }
        }
    }
}
