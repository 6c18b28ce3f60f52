using Vulcan;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// A tender group's accumulated occurrences (TenderGroup.Occurrences: a row per article of the group,
/// or per offered article without one), the upper pane of TenderGroupOccurrenceSplitWindow; the
/// selected row's article goes to the owner, whose TenderGroupOIRWin lists its rooms. The article's
/// own values are read through the row's GetArticleAttribute, as TenderGroupOccurrenceAccumulated
/// gives them; the columns are those of the tender's list (TenderAOWin) with the gross and net
/// quantities the row holds. (oOwner, oProject, oListType)
/// </summary>
public class TenderGroupAOWin : PurchaseArticleOccurrenceWindow
{
    public TenderGroupAOWin(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, __Usual._NIL, __Usual._NIL, oListType)
    {
        this.aListViewColumFields = new __Array(new __Usual[] {
            "ArticleNumber", "Name",
            new __Array(new __Usual[] { 1, new __Symbol("GetArticleAttribute"), new __Symbol("_BimID") }),
            new __Array(new __Usual[] { 1, new __Symbol("GetArticleAttribute"), new __Symbol("Price") }),
            new __Array(new __Usual[] { 1, new __Symbol("GetArticleAttribute"), new __Symbol("BudgetGroup") }),
            new __Array(new __Usual[] { 1, new __Symbol("GetArticleAttribute"), new __Symbol("Responsibility") }),
            "GrossQuantity", "Quantity" });
        this.aListViewColumNames = new __Array(new __Usual[] {
            Language.GetLang("LANG_ARTICLE_NO") + ":",
            Language.GetLang("LANG_NAME") + ":",
            Language.GetLang("LANG_BIM_ID") + ":",
            Language.GetLang("LANG_BUDGET_PRICE") + ":",
            Language.GetLang("LANG_BUDGETGROUP") + ":",
            Language.GetLang("LANG_RESPONSIBILITY") + ":",
            Language.GetLang("LANG_GROSS") + ":",
            Language.GetLang("LANG_QUANTITY") + ":" });
        this.aListViewColumWidth = new __Array(new __Usual[] { 8, 20, 8, 10, 10, 8, 9, 9 });
        this.aListViewColumType = new __Array(new __Usual[] { "", "", "", "Price", "", "", "I", "I" });
        this.BuildListView();
    }
}
