using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// A new agreement occurrence (AgreementArticleAggregatedOccurrenceWindow.AddOccurrence): an offered
    /// article of the agreement's offer in a room, with its quantity, option quantity and owner. OK
    /// saves it (agreement_occurrence) and ends with 1. (oOwner, oProject, oAgreement, oOfferedArticle)
    /// </summary>
    public class NewAgreementOccurrenceDialog : NewPurchaseOccurrenceDialog
    {
        protected GUIElementNumeric oGEQuantityOption;

        public NewAgreementOccurrenceDialog(Vulcan.VO.Window oOwner, Project oProject, Agreement oAgreement, OfferedArticle oOfferedArticle)
            : base(oOwner, oProject, oAgreement, oOfferedArticle)
        {
        }

        /// <summary>The quantity and the option quantity.</summary>
        public override void AddQuantityElements(DynamicGUIDrawer oDrawer)
        {
            oGEQuantity = new GUIElementNumeric(10, 0);
            oDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_QUANTITY"), new __Usual(oGEQuantity) });
            oGEQuantityOption = new GUIElementNumeric(10, 0);
            oDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_QUANTITY_OPTION"), new __Usual(oGEQuantityOption) });
        }

        /// <summary>The agreement's offer: the offered articles to choose from.</summary>
        public override Offer Offer
        {
            get { return ((Agreement)oItem).Offer; }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Ok(params __Usual[] a)
        {
            if (!ValidateData())
                return;
            AgreementOccurrence oOccurrence = new AgreementOccurrence(new __Usual(oOAContainer.Item), new __Usual(new Room(nRoomId, oProject)), new __Usual(oProject), __Usual._NIL, null);
            oOccurrence.AgreementId = ((DBRecord)oItem).ID;
            oOccurrence.Quantity = (int)oGEQuantity.Value;
            oOccurrence.QuantityOption = (int)oGEQuantityOption.Value;
            oOccurrence.Owner = (string)oGEOwner.Value;
            if (!oOccurrence.Save())
                return;
            oNewOccurrence = oOccurrence;
            EndDialog(1);
        }
    }
}
