/*
 * Base for managers that read one log table. Subclass constructors set the select list, FROM
 * clause, item attribute, optional project attribute, permission group and change-list use.
 * GetLogQuery turns a search restriction into select, FROM, WHERE and parameters. BuildLogRecord
 * turns each result row of this manager's table into a LogRecordSimple, with its Editable flag set
 * from the user's permission, and adds it to the result.
 */
using System;
using Torvoza.Galtenix.Library;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordManagerSimpleLogs : LogRecordManager
    {
	    /// <summary>
	    /// Select list without the log_name, log_id and time columns that GetLogQuery appends; it
	    /// must alias the columns that LogRecordNew.Load reads.
	    /// </summary>
	    protected string cFields;
	    protected string cFromClause;
	    /// <summary>
	    /// Column that replaces REPLACE_WITH_OLD_FIELD_ID in the restriction's WHERE text.
	    /// </summary>
	    protected string cItemNoAttr;
	    protected int nEditLogRecordPermissionGroup;
	    /// <summary>
	    /// Passed to each LogRecordSimple; when true, the select list must also provide change_list
	    /// and cl_name.
	    /// </summary>
	    protected bool lUseChangeList;
	    
	    protected string cLimitLogToProjectAttrib;		// ggf. Attribut, um Logs auf das aktuelle Projekt einzugrenzen

	    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
	    public LogRecordManagerSimpleLogs(params __Usual[] aArgs) : base(aArgs)
	    {
	    }
    	
    public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
    {
    	// The join with the change list is sorted on time, not on id, so the log table name indicates if we are finished.
    	if (cLogTable != LogTableUnique)
		{
    	} else {
            LogRecordSimple oNew;

            // The record's id comes from the log_id alias added in GetLogQuery; it is built with
            // this manager's own table and name fields, not with the parameter.
            oNew = new LogRecordSimple((int)((cSQLSelect)oQuery).FieldGetByName("log_id"), oProject, this.cLogTable, this.cLogName, lUseChangeList);
                    
            if (oNew.Load(oQuery) == true)
            {   	
            	// Editable is decided per record from the current user's permission in
            	// nEditLogRecordPermissionGroup.
            	oNew.Editable = oProject.User.HasPermission(nEditLogRecordPermissionGroup, 2);
            	
            	Functions.AAdd(aRes, new __Usual(oNew));
           	}
    	}

    }
    
    public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
    {
    	__Array aRes;
    	string cQuery;
    	string cFrom;
    	string cWhere;
        __Array aParams;
    	
    	cQuery = "";
    	cFrom = "";
    	cWhere = "";
    	
		// cLogName goes into the text as a quoted literal, so every row carries the manager's
		// display name as log_name.
		cQuery = "SELECT " + cFields + ", '" + cLogName + "' as log_name, log.id as log_id, log.time ";
    	
		cFrom = cFromClause;
		
		aParams = new __Array(new __Usual[0]);
		
		// Parameters are appended in the same order as the text they belong to (FROM, LEFT FROM,
		// project filter, restriction WHERE), so the ? placeholders line up.
		cFrom = cFrom + oRestriction.FromPart;
		global::Library.Functions.AAppend(aParams, oRestriction.FromParams);
		
		cFrom = cFrom + oRestriction.LeftFromPart;
		global::Library.Functions.AAppend(aParams, oRestriction.LeftFromParams);	


		cWhere = "";
		// Logs auf das aktuelle Projekt einschraenken?		
		if (!Functions.Empty((__Usual)cLimitLogToProjectAttrib))
		{
			// Example: with s.project_id and a restriction of "s.id=?", WHERE becomes "WHERE
			// (s.project_id=? OR s.project_id IS NULL) AND s.id=?", with the project number placed
			// before the room id in aParams.
			cWhere = "WHERE (" + cLimitLogToProjectAttrib + "=? OR " + cLimitLogToProjectAttrib + " IS NULL)";
			Functions.AAdd(aParams, (__Usual)oProject.Number);
		}
		
        if (!Functions.Empty((__Usual)oRestriction.WherePart))
        {
        	cWhere = cWhere + (!Functions.Empty((__Usual)cWhere) ? " AND "/*String constant literal*/ : "WHERE "/*String constant literal*/) + oRestriction.WherePart;
        	// The placeholder lets a shared restriction name the item column without knowing which
        	// alias this manager's FROM clause uses.
        	if (Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", cWhere))
        	{
        		cWhere = Functions.StrTran(cWhere, "REPLACE_WITH_OLD_FIELD_ID", cItemNoAttr);
        	}
        	global::Library.Functions.AAppend(aParams, oRestriction.WhereParams);	
        }
        
        aRes= new __Array(new __Usual[0]);
    	// The result is an array holding one entry: select text, FROM text, WHERE text and the
    	// parameter array, in that order.
    	Functions.AAdd(aRes, (__Usual)new __Array(new __Usual[] { (__Usual)cQuery, (__Usual)cFrom, (__Usual)cWhere, (__Usual)aParams }));
    	
    	return aRes;
    }

	}
}
