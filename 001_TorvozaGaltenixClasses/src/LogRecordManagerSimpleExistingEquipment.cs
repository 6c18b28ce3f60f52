using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Logs for existing equipment, shown through the article type window cache.
    /// </summary>
    public class LogRecordManagerSimpleExistingEquipment : LogRecordManagerSimpleLogs
    {
	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            oReturn = oProject.ArticleTypeWindowCache;
	            return oReturn;
	            
	        }
	    }
	    
	    

        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            bool lReturn;

            if (Functions.IsInstanceOf(oLimitToObject, "EXISTINGARTICLE"/*String constant literal*/))
            {
				ExistingArticle oArticleType = (ExistingArticle)oLimitToObject;

				// The label shows "registration number-name", or only the name when there is no
				// registration number.
				oRestriction.AddWhereCondition("AND"/*String constant literal*/,
					"a.id=?"/*String constant literal*/,
					new __Array(new __Usual[] { (__Usual)oArticleType.ID }),
					Language.Language.GetLang("LANG_EXISTING_EQUIPMENT"/*String constant literal*/),
					Language.Language.GetLang("LANG_SEARCH_EQUALS"),
					Functions.Empty((__Usual)oArticleType.RegistrationNo) ? oArticleType.Name : oArticleType.RegistrationNo  + "-" + oArticleType.Name);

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
