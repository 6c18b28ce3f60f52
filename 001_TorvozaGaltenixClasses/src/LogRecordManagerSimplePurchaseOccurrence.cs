/*
 * Reads the occurrence data log from log_occurrence_data. Fields are named by their article-field
 * labels and change lists are joined. LimitToObject accepts a PURCHASEOCCURRENCE, filters by its
 * occurrence id, and builds a description from the article number and the room's function number.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimplePurchaseOccurrence : LogRecordManagerSimpleLogs
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimplePurchaseOccurrence(params __Usual[] aArgs) : base(aArgs)
        {
            // The occurrence's values (article_room_quantity_data), logged by its trigger into
            // log_occurrence_data (occurrence_id = the row's quantity_id); the field is named by its label.
            cLogName = Language.Language.GetLang("LANG_OCCURRENCE_SPECIFICATION");
            cLogTable = "log_occurrence_data";
            // occurrence_id is cast to text as the item number, matching the text item_no of the
            // other managers.
            cFields = "'log_occurrence_data' as tablename, log.username, log.old_value, log.new_value, log.note, f.field_label as field, log.action, log.change_list, cl.name as cl_name, log.occurrence_id::text as item_no";
            // Both joins are LEFT JOINs, so a row with no matching field definition or change list
            // is still listed, with nulls in those columns.
            cFromClause = "FROM log_occurrence_data log LEFT JOIN article_field f ON (f.flag_no = log.flag_no AND f.group_no = log.group_no AND f.group_element_no = log.group_element_no AND f.field_no = log.field_no) LEFT JOIN change_list cl ON cl.id = log.change_list ";
            // Used when the restriction contains REPLACE_WITH_OLD_FIELD_ID; it refers to the log's
            // own column, so no item table is joined.
            cItemNoAttr = "log.occurrence_id";
            nEditLogRecordPermissionGroup = PermissionEntryType.EEQUIPMENTINROOM;
            lUseChangeList = true;
        }

    public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
    {
		bool lReturn;
		PurchaseOccurrence oOccurrence; 
		DBItem oItem;
		OfferedArticle oOfferedArticle;
		TenderArticle oTenderArticle;
		string cDescription;
		
		cDescription = "";

        if (Functions.IsInstanceOf(oLimitToObject, "PURCHASEOCCURRENCE"/*String constant literal*/))
        {
        	oOccurrence = (PurchaseOccurrence)oLimitToObject;
        	oItem = oOccurrence.Item;
        	// The article number comes from the tender article when the item is a TENDERARTICLE,
        	// otherwise from the offered article's tender article number.
        	if (Functions.IsInstanceOf(oItem, "TENDERARTICLE"))
        	{
        		oTenderArticle = (TenderArticle) oItem;
        		cDescription = Language.Language.GetLang("LANG_ARTICLE") + ": " + oTenderArticle.ArticleNumber + " " + Language.Language.GetLang("LANG_ROOM") + ": " + oOccurrence.Room.RoomFunctionNumber;
        	} else {
        		oOfferedArticle = (OfferedArticle) oItem;
        		cDescription = Language.Language.GetLang("LANG_ARTICLE") + ": " + oOfferedArticle.TenderArticleNumber + " " + Language.Language.GetLang("LANG_ROOM") + ": " + oOccurrence.Room.RoomFunctionNumber;
        	}



			// The label and operator texts are empty, so the restriction is shown only by
			// cDescription, e.g. "<LANG_ARTICLE>: A-10 <LANG_ROOM>: 2.014".
			oRestriction.AddWhereCondition("AND"/*String constant literal*/,
				"log.occurrence_id=?"/*String constant literal*/,
				new __Array(new __Usual[] { (__Usual)oOccurrence.OccurrenceId }),
				""/*String constant literal*/,
				""/*String constant literal*/,
				cDescription);

            lReturn = true;
        }
        else
        {
        	// The restriction stays unchanged for any other object.
        	lReturn = false;
        }

    	return lReturn;
    }
	}
}
