using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleOrder : LogRecordManagerSimplePurchase
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleOrder(params __Usual[] aArgs) : base(aArgs)
        {
            // tender_order_log is written by the trigger of tender_order (the order's order_id,
            // agreement_id and tender_id), the table Order reads its last change from; the rows
            // carry the table name that BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_ORDER");
            cLogTable = "tender_order_log";
            cFields = "'tender_order_log' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, o.no as item_no";
            cFromClause = "FROM tender_order_log log JOIN tender_order o ON o.order_id = log.order_id LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "o.order_id";
            // the purchase rights (the purchase windows' menus' permission group)
            nEditLogRecordPermissionGroup = 4;
            lUseChangeList = true;
        }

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
