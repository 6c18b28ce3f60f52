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
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleAgreement(params __Usual[] aArgs) : base(aArgs)
        {
            // agreement_log is written by the trigger of agreement; the rows carry the table name that
            // BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_AGREEMENT");
            cLogTable = "agreement_log";
            cFields = "'agreement_log' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, a.no as item_no";
            cFromClause = "FROM agreement_log log JOIN agreement a ON a.agreement_id = log.agreement_id LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "a.agreement_id";
            // the purchase rights (the purchase windows' menus' permission group)
            nEditLogRecordPermissionGroup = 4;
            lUseChangeList = true;
        }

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
