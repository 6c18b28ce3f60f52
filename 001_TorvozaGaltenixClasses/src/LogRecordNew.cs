/*
 * Holds one row of a log table. Load fills the what, note, time, user, old and new values and, if
 * enabled, the change list from the current query row, then clears lHasChanged. The Comment and
 * ChangeList setters mark the record changed only when the value differs. Save then writes just
 * the note and change list back by id, and does nothing when there are no changes.
 */
using System;
using Torvoza.Galtenix.Library;

using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    public class LogRecordNew : DBRecord
    {
	    protected string cWhat = "";
	    protected string cComment = "";
	    protected string cUser = "";
	    protected string cOldValue = "";
	    protected string cNewValue = "";
	    protected string cLogName = "";
	    protected System.DateTime oWhen;
	    
	    /// <summary>
	    /// Zero means the record is not assigned to a change list.
	    /// </summary>
	    protected int nChangelistId;
	    protected string cChangelistName = "";
	    
    	protected string cTable = "";
    	/// <summary>
    	/// Decides whether Load reads change_list and cl_name and whether Save writes change_list;
    	/// the constructor sets it to true.
    	/// </summary>
    	protected bool lUseChangeList;
    	
    	public virtual Changelist ChangeList
    	{
    		set
    		{
				// An empty value clears the assignment, but only if there was one; clearing an
				// unassigned record leaves lHasChanged untouched.
				if (Functions.Empty(new __Usual(value)))
				{
					// Zuordnung soll geloescht werden
					if (!Functions.Empty((__Usual)nChangelistId))
					{
						lHasChanged = true;
						nChangelistId = 0;
						cChangelistName = "";
					}
				} else {
					// Eine Aenderung der Liste ist nur noetig, wenn sie sich wirklich geaendert hat.
		            if (nChangelistId != value.ID)
		            {
			            lHasChanged = true;
		            	// The name is copied along with the id, so ChangelistName matches without
		            	// reloading.
		            	nChangelistId = value.ID;
		            	cChangelistName = value.Name;
		            }
				}
    		}
    	}
    	
    	public virtual string ChangelistName
    	{
    		get
    		{
    		    string res;
    	
    		    res = cChangelistName;
    		    return res;
    		}
    	}
    
     
		public LogRecordNew(int nID, Project oProject, string cTableName, string cLogName) : base(nID, oProject) { 
			cTable = cTableName;
			this.cLogName = cLogName;
			this.lUseChangeList = true;  // standardmaessig true
		}

    	public virtual string LogName
    	{
    		get
    		{
    		    string res;
    	
    		    res = cLogName;
    		    return res;
    		}
    	}
    	
    	public virtual string NewValue
    	{
    		get
    		{
    		    string res;
    	
    		    res = cNewValue;
    		    return res;
    		}
    	}
    	
    	public virtual string Comment
    	{
    		get
    		{
    		    string res;
    	
    		    res = cComment;
    		    return res;
    		}
    		set
    		{
    			// nichts ausloesen wenn sich nichts geaendert hat
    			if (!global::Library.Functions.StrEquals(value, cComment))          
    			{
    				lHasChanged = true;
    				cComment = value;
    			}
    		}
    	}
    	
    
    	public virtual string What
    	{
    		get
    		{
    		    string res;
    	
    		    res = cWhat;
    		    return res;
    		}
    	}
    	override public bool Load(SQLQuery oQuery)
		{
			bool lReturn;
			
			// Column names follow the aliases in the managers' select lists; "field" may be a
			// field label from a joined definition table.
			cWhat = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("field"));
			cComment = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("note"));
			oWhen = ((cSQLSelect)oQuery).FieldGetDateTimeByName("time");
			cUser = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("username"));
			cOldValue = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("old_value"));
			cNewValue = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("new_value"));

			
			if (lUseChangeList)
			{
				// These columns are read only when change lists are used, so managers without them
				// must not rely on these values.
				nChangelistId = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("change_list"));
				cChangelistName = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("cl_name"));
			}

			// A freshly loaded record counts as unchanged, so an immediate Save issues no UPDATE.
			lHasChanged = false;
			lReturn = true;
			return lReturn;
		}

    	public virtual string OldValue
    	{
    		get
    		{
    		    string res;
    	
    		    res = cOldValue;
    		    return res;
    		}
    	}
		
		

		override public bool Save()
		{
			bool lReturn;
			SQLQuery oQuery;
			string cSQL;
			__Array aParams;
			__Array aUseQuotes;
						
			aParams = null;
			aUseQuotes = null;
			
			// A missing table or an id of zero cannot address a row; this is logged and reported
			// as failure.
			if (Functions.Empty((__Usual)cTable) || Functions.Empty((__Usual)nID))
			{
				global::Library.Functions.DebugOutput("ERROR - unable to save. Empty table or id", cTable, nID);
				lReturn = false;
			} else if (!lHasChanged) {
				// With nothing changed, Save reports success without touching the database.
				lReturn = true;
			} else {
				cSQL = "UPDATE " + cTable + " SET note=? ";
				aParams = new __Array(new __Usual[] { (__Usual)cComment });
				// aUseQuotes has one entry per parameter in final order: note, then change_list if
				// used, then the unquoted id.
				aUseQuotes = new __Array(new __Usual[] { (__Usual)true, (__Usual)false });

                // Wenn Aenderungliste verwendet wird, zu aktualisierendes Feld hinzufuegen:
                if (this.lUseChangeList)
                {
                    cSQL = cSQL + ", change_list=? ";
                    Functions.AAdd(aParams, (__Usual)nChangelistId);
                    // Example: with change lists the statement is "UPDATE t SET note=? ,
                    // change_list=?  WHERE id=?" with params {note, list id, id}.
                    aUseQuotes = new __Array(new __Usual[] { (__Usual)true, (__Usual)true, (__Usual)false });
                }

                // ID des zu aktualisierenden Datensatzes:
                cSQL = cSQL + " WHERE id=?";
                Functions.AAdd(aParams, (__Usual)nID);
                
            	oQuery = new SQLQuery(oProject.Connection, cSQL,
            		aParams, (__Usual)aUseQuotes);
				
				// The query is closed on both paths; only Success decides the result.
				if (!oQuery.Success)
				{
					((cSQLSelect)oQuery).Close();
					lReturn = false;
				} else  { // success
					((cSQLSelect)oQuery).Close();
					lReturn = true;
				}
			}
			return lReturn;
		}
		
		


    	public virtual string User
    	{
    		get
    		{
    		    string res;
    	
    		    res = cUser;
    		    return res;
    		}
    	}
    	
    	public virtual System.DateTime When
    	{
    		get
    		{
    		    System.DateTime res;
    	
    		    res = oWhen;
    		    return res;
    		}
    	}
    	
    	public virtual string WhenFormatted
    	{
    		get
    		{
    		    string res;
    	
    		    // "f" is the full date with short time pattern of the current culture.
    		    res = oWhen.ToString("f");
    		    return res;
    		}
    	}
    }
}
