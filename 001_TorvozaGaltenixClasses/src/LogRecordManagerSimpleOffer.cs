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
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleOffer(params __Usual[] aArgs) : base(aArgs)
        {
            // offer_log is written by the trigger of offer; the rows carry the table name that
            // BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_OFFER");
            cLogTable = "offer_log";
            cFields = "'offer_log' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, t.no::text as item_no";
            cFromClause = "FROM offer_log log JOIN offer t ON t.offer_id = log.offer_id LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "t.offer_id";
            // the purchase rights (the purchase windows' menus' permission group)
            nEditLogRecordPermissionGroup = 4;
            lUseChangeList = true;
        }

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
