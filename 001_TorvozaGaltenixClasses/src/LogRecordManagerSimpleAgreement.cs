using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Limits purchase logs to a single agreement.
    /// </summary>
    public class LogRecordManagerSimpleAgreement : LogRecordManagerSimplePurchase
    {
        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "AGREEMENT"/*String constant literal*/))
            {
				Agreement oAgreement = (Agreement)oLimitToObject;

				// Both the tender id and the agreement id are needed to identify an agreement.
				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"a.tender_id=? AND a.agreement_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oAgreement.TenderId, (__Usual)oAgreement.ID }),
					Language.Language.GetLang("LANG_AGREEMENT"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oAgreement.Label);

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
