using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// A new addition order occurrence (AdditionOrderAOWin / AdditionOrderOIRWin.AddOccurrence): an
    /// offered article of the order's agreement's offer in a room, with its quantity and owner. OK
    /// saves it (addition_order_occurrence, with the order and its agreement) and ends with 1.
    /// (oOwner, oProject, oOrder, oOfferedArticle)
    /// </summary>
    public class NewAdditionOrderOccurrenceDialog : NewPurchaseOccurrenceDialog
    {
        public NewAdditionOrderOccurrenceDialog(Vulcan.VO.Window oOwner, Project oProject, Order oOrder, OfferedArticle oOfferedArticle)
            : base(oOwner, oProject, oOrder, oOfferedArticle)
        {
        }

        /// <summary>The quantity.</summary>
        public override void AddQuantityElements(DynamicGUIDrawer oDrawer)
        {
            oGEQuantity = new GUIElementNumeric(10, 0);
            oDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_QUANTITY"), new __Usual(oGEQuantity) });
        }

        /// <summary>The offer of the order's agreement: the offered articles to choose from.</summary>
        public override Offer Offer
        {
            get { return ((Order)oItem).Agreement.Offer; }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void Ok(params __Usual[] a)
        {
            if (!ValidateData())
                return;
            Order oOrder = (Order)oItem;
            AdditionOrderOccurrence oOccurrence = new AdditionOrderOccurrence(oOAContainer.Item as DBItem, new Room(nRoomId, oProject), oProject, null);
            oOccurrence.OrderId = ((DBRecord)oOrder).ID;
            oOccurrence.AgreementId = oOrder.AgreementId;
            oOccurrence.Quantity = (int)oGEQuantity.Value;
            oOccurrence.Owner = (string)oGEOwner.Value;
            if (!oOccurrence.Save())
                return;
            oNewOccurrence = oOccurrence;
            EndDialog(1);
        }
    }
}
