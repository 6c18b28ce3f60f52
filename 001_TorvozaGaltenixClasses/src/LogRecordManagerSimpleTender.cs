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
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleTender(params __Usual[] aArgs) : base(aArgs)
        {
            // tender_log is written by the trigger of tender; the rows carry the table name that
            // BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_TENDER");
            cLogTable = "tender_log";
            cFields = "'tender_log' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, t.tender_no as item_no";
            cFromClause = "FROM tender_log log JOIN tender t ON t.tender_id = log.tender_id LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "t.tender_id";
            // the purchase rights (the purchase windows' menus' permission group)
            nEditLogRecordPermissionGroup = 4;
            lUseChangeList = true;
        }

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
