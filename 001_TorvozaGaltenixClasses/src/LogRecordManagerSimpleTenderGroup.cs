using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Limits purchase logs to a tender group, matched on the tender's level id.
    /// </summary>
    public class LogRecordManagerSimpleTenderGroup : LogRecordManagerSimplePurchase
    {
        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "TENDERGROUP"/*String constant literal*/))
            {
				TenderGroup oTenderGroup = (TenderGroup)oLimitToObject;

				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"t.level_id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oTenderGroup.ID }),
					Language.Language.GetLang("LANG_TENDER_GROUP"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					oTenderGroup.Label);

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
