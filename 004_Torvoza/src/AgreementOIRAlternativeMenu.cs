/*
 * A menu listing the alternatives of one offered article. RebuildFromArray removes the items whose
 * ids are recorded in aIds, then appends one item per alternative. Each item has a label of tender
 * article number and name and carries the alternative object as cargo. nMenuIDCount only grows, so
 * every appended item gets a fresh id.
 */
using Torvoza.Galtenix.Classes;
using System;
using Vulcan;
using Vulcan.VO;

public class AgreementOIRAlternativeMenu : _Menu {

    protected Vulcan.__Array aIds;
    protected int nMenuIDCount;
    public virtual void RebuildFromArray(OfferedArticle oOfferedArticle) {
        {
            // Counts from one to the array length, while element access is zero-based, hence i -
            // 1.
            for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(this.aIds); i = (i + 1)) {
                ((Vulcan.VO.Menu)this).DeleteItem(this.aIds.__GetElement(i - 1));
            }
            Vulcan.__Array aAlternatives = oOfferedArticle.Alternatives;
            for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aAlternatives); i = (i + 1)) {
                OfferedArticle oA = (OfferedArticle)Vulcan.__Usual.ToObject(aAlternatives.__GetElement(i - 1));
                // Example: with the counter at 3 and two alternatives, the new items get ids 4 and
                // 5, and both ids are recorded in aIds.
                this.nMenuIDCount = (this.nMenuIDCount + 1);
                HyperLabelWithCargo oHLWC =
                  new HyperLabelWithCargo((Vulcan.__Usual)new Vulcan.__Symbol("OAALTERNATIVES"),
                    (oA.TenderArticleNumber + " - " + ((DBRecord)oA).Name), Vulcan.__Usual._NIL, oA.TenderArticleNumber);
                // The label keeps the alternative object as Cargo, next to the tender article
                // number passed as its last constructor argument.
                oHLWC.Cargo = oA;
                Torvoza.Galtenix.Classes.Action oA1 = new Torvoza.Galtenix.Classes.Action(this.nMenuIDCount, 132, 0, "", 3, 4, oHLWC);
                this.AppendItem(oA1);
                ((Vulcan.VO.Menu)this).EnableItem(this.nMenuIDCount);
                VulcanRTFuncs.Functions.AAdd(this.aIds, this.nMenuIDCount);
            }
        }
    }
}
