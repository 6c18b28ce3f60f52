using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderGroupValueDetailWindow (the purchase tab window's budget page of a
/// tender): the tender's budget and option budget (Tender.BudgetPrice / BudgetPriceOption, which
/// Tender.Save writes) and their sum, which EditChange keeps as each of the two is shown or typed.
/// (oOwner, oProject)
/// </summary>
public partial class TenderGroupValueDetailWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderGroupValueDetailWindow(params __Usual[] a) : base(a)
    {
        oGUIElementBudget = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec());
        oDrawer.Add(Language.GetLang("LANG_BUDGET_PRICE"), oContainer.bind(oGUIElementBudget, new __Symbol("VALUE"), new __Symbol("BUDGETPRICE")));
        oGUIElementBudgetOption = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec());
        oDrawer.Add(Language.GetLang("LANG_OPTION"), oContainer.bind(oGUIElementBudgetOption, new __Symbol("VALUE"), new __Symbol("BUDGETPRICEOPTION")));
        oGUIElementBudgetSum = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec());
        oGUIElementBudgetSum.SetReadOnly(true);
        oDrawer.Add(Language.GetLang("LANG_SUM"), oGUIElementBudgetSum);
    }
}
