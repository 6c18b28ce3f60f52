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
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleTenderGroup(params __Usual[] aArgs) : base(aArgs)
        {
            // tender_group_log is written by the trigger of article_tender_structure (the group's
            // level_id); the rows carry the table name that BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_TENDER_GROUP");
            cLogTable = "tender_group_log";
            cFields = "'tender_group_log' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, t.no::text as item_no";
            cFromClause = "FROM tender_group_log log JOIN article_tender_structure t ON t.level_id = log.level_id LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "t.level_id";
            // the purchase rights (the purchase windows' menus' permission group)
            nEditLogRecordPermissionGroup = 4;
            lUseChangeList = true;
        }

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
