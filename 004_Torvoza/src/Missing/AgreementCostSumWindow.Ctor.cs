using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of AgreementCostSumWindow (the purchase tab window's cost page of an
/// agreement): the agreed cost of the purchase and of the option (Agreement.SumPurchase / SumOption,
/// which Agreement.Save writes and Tender.LoadValues adds up) and their sum, which EditChange keeps.
/// (oOwner, oProject)
/// </summary>
public partial class AgreementCostSumWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public AgreementCostSumWindow(params __Usual[] a) : base(a)
    {
        oValueBuy = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec());
        oDrawer.Add(Language.GetLang("LANG_PURCHASE"), oContainer.bind(oValueBuy, new __Symbol("VALUE"), new __Symbol("SUMPURCHASE")));
        oValueOption = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec());
        oDrawer.Add(Language.GetLang("LANG_OPTION"), oContainer.bind(oValueOption, new __Symbol("VALUE"), new __Symbol("SUMOPTION")));
        oValueSum = new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec());
        oValueSum.SetReadOnly(true);
        oDrawer.Add(Language.GetLang("LANG_SUM"), oValueSum);
    }
}
