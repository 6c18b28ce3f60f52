using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The offered articles of one tender article from every supplier (TenderArticle.OfferedArticles,
/// cheapest first), in TenderArticleOfferedArticlesEvaluationWindow: a selected row goes to the
/// owner's AggregatedOccurrenceChanged, which shows its evaluation. The columns are those of the
/// offer's list (OfferedArticleListWindow) with the supplier in place of the tender article.
/// (oOwner, oProject)
/// </summary>
public class TenderOfferedArticleListWindow : PurchaseArticleOccurrenceWindow
{
    public TenderOfferedArticleListWindow(__Usual oOwner, __Usual oProject)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, null)
    {
        this.aListViewColumFields = new __Array("SupplierName", "ModelNo", "Name", "ModelName", "Fabricate",
                       "CurrencyCalculatedPrice", "CorrectedPrice", "LifeTimeCostPrice", "Comment");
        this.aListViewColumNames = new __Array(Language.GetLang("LANG_SUPPLIER") + ":",
                                               Language.GetLang("LANG_SUPPLIER_ARTICLE_NO") + ":",
                                               Language.GetLang("LANG_SUPPLIERS_MODEL_NAME") + ":",
                                               Language.GetLang("LANG_MODEL") + ":",
                                               Language.GetLang("LANG_MANUFACTURE") + ":",
                                               Language.GetLang("LANG_UNIT_PRICE") + " (" + this.oProject.AppData.DefaultCurrency + "):",
                                               Language.GetLang("LANG_CORRECTED_UNIT_PRICE") + ":",
                                               Language.GetLang("LANG_LIFETIME_COST") + ":",
                                               Language.GetLang("LANG_COMMENT") + ":");
        this.aListViewColumWidth = new __Array(16, 8, 16, 10, 8, 11, 11, 11, 10);
        this.aListViewColumType = new __Array("", "", "", "", "", "Price", "Price", "Price", "");
        this.BuildListView();
    }

    /// <summary>
    /// Lists them with the first (cheapest) selected: the owner makes its evaluation matrix after this
    /// load and gives it the selection itself (TenderArticleOfferedArticlesEvaluationWindow.Load), so
    /// this selection is not reported to it.
    /// </summary>
    public override bool Load(DBItem oItem, bool lForceReload)
    {
        bool lLoaded = base.Load(oItem, lForceReload);
        if (oListView.ItemCount > 0)
        {
            oLastChangedItem = _ItemOf(__Usual.ToObject(oListView.GetItemAttributes(1)) as ListViewItem) as DBRecord;
            oListView.SelectItem(1);
        }
        return lLoaded;
    }

    /// <summary>The tender article's offered articles.</summary>
    public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
    {
        TenderArticle oTenderArticle = oItem as TenderArticle;
        return oTenderArticle == null ? new __Array() : oTenderArticle.OfferedArticles;
    }
}
