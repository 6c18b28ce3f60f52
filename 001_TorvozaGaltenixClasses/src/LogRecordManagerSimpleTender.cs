using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Limits purchase logs to a single tender.
    /// </summary>
    public class LogRecordManagerSimpleTender : LogRecordManagerSimplePurchase
    {
        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "TENDER"/*String constant literal*/))
            {
				Tender oTender = (Tender)oLimitToObject;

				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"t.tender_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oTender.ID }),
					Language.Language.GetLang("LANG_TENDER"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oTender.Label);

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
