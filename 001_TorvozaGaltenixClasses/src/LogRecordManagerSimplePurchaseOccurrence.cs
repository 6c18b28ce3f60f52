using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Limits purchase logs to one occurrence of an article in a room.
    /// </summary>
    public class LogRecordManagerSimplePurchaseOccurrence : LogRecordManagerSimpleLogs
    {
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
        	// Any item that is not a tender article is cast to OfferedArticle, so other item types
        	// would fail the cast.
        	if (Functions.IsInstanceOf(oItem, "TENDERARTICLE"))
        	{
        		oTenderArticle = (TenderArticle) oItem;
        		cDescription = Language.Language.GetLang("LANG_ARTICLE") + ": " + oTenderArticle.ArticleNumber + " " + Language.Language.GetLang("LANG_ROOM") + ": " + oOccurrence.Room.RoomFunctionNumber;
        	} else {
        		oOfferedArticle = (OfferedArticle) oItem;
        		cDescription = Language.Language.GetLang("LANG_ARTICLE") + ": " + oOfferedArticle.TenderArticleNumber + " " + Language.Language.GetLang("LANG_ROOM") + ": " + oOccurrence.Room.RoomFunctionNumber;
        	}



			// The empty label strings mean only the description text, article plus room function
			// number, identifies this restriction.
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
        	lReturn = false;
        }

    	return lReturn;
    }
	}
}
