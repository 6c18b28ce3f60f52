/*
 * Reads the log of existing equipment from log_existing_article. The constructor fills the
 * single-table settings that LogRecordManagerSimpleLogs turns into a query, including a project
 * filter. LimitToObject narrows the search to one EXISTINGARTICLE by id and labels the restriction
 * with the registration number and name.
 */
using System;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleExistingEquipment : LogRecordManagerSimpleLogs
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public LogRecordManagerSimpleExistingEquipment(params __Usual[] aArgs) : base(aArgs)
        {
            // log_existing_article is written by the trigger of article_existing_equipment
            // (existing_article = the equipment's id); the rows carry the table name that
            // BuildLogRecord compares with.
            cLogName = Language.Language.GetLang("LANG_EXISTING_EQUIPMENT");
            cLogTable = "log_existing_article";
            cFields = "'log_existing_article' as tablename, log.username, log.old_value, log.new_value, log.note, log.field, log.action, log.change_list, cl.name as cl_name, a.registration_no as item_no";
            // a.id is cast to text so that it can be compared with log.existing_article.
            cFromClause = "FROM log_existing_article log JOIN article_existing_equipment a ON a.id::text = log.existing_article LEFT JOIN change_list cl ON cl.id = log.change_list ";
            cItemNoAttr = "a.id";
            // Turns on the project filter in GetLogQuery, which keeps rows of the current project
            // and rows whose project_id is null.
            cLimitLogToProjectAttrib = "a.project_id";
            nEditLogRecordPermissionGroup = PermissionEntryType.EARTICLE;
            lUseChangeList = true;
        }

	    public override WindowCache WindowCache
	    {
	        get
	        {
	        	WindowCache oReturn;
	
	            // Records open through the article-type cache, not a separate cache for existing
	            // equipment.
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

				// The label is just the name when RegistrationNo is empty, otherwise
				// RegistrationNo, a dash and the name, e.g. "R12-Pump"; the + binds before the ?:
				// operator.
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
                // Any object that is not an EXISTINGARTICLE leaves the restriction unchanged.
                lReturn = false;
            }

        	return lReturn;
        }
    }
}
