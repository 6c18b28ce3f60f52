using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Limits purchase logs to one supplier's offer on one tender.
    /// </summary>
    public class LogRecordManagerSimpleOffer : LogRecordManagerSimplePurchase
    {
        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "OFFER"/*String constant literal*/))
            {
				Offer oOffer = (Offer)oLimitToObject;

				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"t.tender_id=? AND t.supplier_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oOffer.TenderID, (__Usual)oOffer.SupplierID }),
					Language.Language.GetLang("LANG_OFFER"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oOffer.Label);

                lReturn = true;
            }
            else
            {
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
