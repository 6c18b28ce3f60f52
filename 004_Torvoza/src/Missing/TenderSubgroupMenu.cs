using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The "only sub group" sub menu of the tender's article list and the offer's article list
/// (TenderMainAOWin, OfferedArticleListWindow): one item per sub group of the tender
/// (Tender.GetSubgroups), named FILTERINSUBGROUP and carrying its tender group, which the list's
/// MenuCommand sets as the tender's SubGroupFilter (or clears, when it is the one set).
/// RebuildFromArray refills it from the tender each time the menu opens, as the siblings
/// AgreementOIRAlternativeMenu and ArticleQuantityMenuExistingEquipment do. (oProject, nPermissionGroup)
/// </summary>
public class TenderSubgroupMenu : _Menu
{
    protected __Array aIds = new __Array();

    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public TenderSubgroupMenu(params __Usual[] a) : base(a)
    {
    }

    public virtual void RebuildFromArray(Tender oTender)
    {
        // The items of the previous build are removed first.
        foreach (__Usual uId in aIds)
            DeleteItem(uId);
        aIds = new __Array();
        foreach (__Usual uGroup in oTender.GetSubgroups())
        {
            TenderGroup oGroup = (TenderGroup)__Usual.ToObject(uGroup);
            VulcanRTFuncs.Functions.AAdd(aIds, AppendItemFor(new __Symbol("FILTERINSUBGROUP"), oGroup.No + " - " + oGroup.Name, oGroup, true, 3));
        }
    }
}
