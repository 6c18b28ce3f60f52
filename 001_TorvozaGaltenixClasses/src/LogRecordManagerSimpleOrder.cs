using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleOrder : LogRecordManagerSimplePurchase
    {
        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            // Addition orders are included and cast to Order, so this works only while
            // ADDITIONORDER stays castable to Order.
            if (Functions.IsInstanceOf(oLimitToObject, "ORDER"/*String constant literal*/)
                || Functions.IsInstanceOf(oLimitToObject, "ADDITIONORDER"))
            {
				Order oOrder = (Order)oLimitToObject;

				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"o.tender_id=? AND o.agreement_id=? AND o.order_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oOrder.TenderId, (__Usual)oOrder.AgreementId, (__Usual)oOrder.ID }),
					Language.Language.GetLang("LANG_ORDER"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oOrder.Label);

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
