/*
 * Maps one row of the change_list table to an object holding a name, description, creation text
 * and creator, plus a log note that Load and Save never touch. Load either reads from a query
 * already positioned on a row or, when given none, runs its own SELECT by nID and closes it
 * afterwards. Save inserts with an id drawn from change_list_id_seq and then reloads the row.
 * Otherwise it deletes the row, or updates it only when lHasChanged is set. The created and
 * created_by values are only read here, never written.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;

using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Changelist : DBRecord
    {
    	
        public Changelist(int nId, Project oProject) : base(nId, oProject)
        {
            
        }
        
        public virtual string Description
        {
        	
            get
            {
                string result = this.cDescription;
                return result;
            }
            set
            {
            	
                // Only a real change of text marks the record, which makes Save issue an UPDATE.
                if ((global::Library.Functions.StrEquals(this.cDescription, value) == false))
                {
                	
                    this.lHasChanged = true;
                    this.cDescription = value;
                }
            }
        }
        public virtual string Created
        {
        	
	    get
            {
                string result = this.cCreated;
                return result;
            }

        }
        public virtual string CreatedBy
        {
            
            get
            {
                string result = this.cCreatedBy;
                return result;
            }
        }
        public override bool Load(global::SQLQuery oQuery)
        {
            
            // Records whether this method opened the query itself, so it closes only its own query
            // and leaves a caller's query open for further use.
            bool lSelectOpen;
            lSelectOpen = false;
            if (VulcanRTFuncs.Functions.Empty(oQuery) != false)
            {
                
                oQuery = new global::SQLQuery(this.oProject.Connection, "SELECT * FROM change_list WHERE id = ?", new __Array(new __Usual[] {
                    this.nID
                }));
                if (oQuery.Success == false)
                {
                    oQuery.Close();
                    return false;
                }
                lSelectOpen = true;
            }
            this.nID = (int)oQuery.FieldGetByName("id");
            this.cName = (string)oQuery.FieldGetByName("name");
            this.cDescription = (string)oQuery.FieldGetByName("description");
            this.cCreated = (string)oQuery.FieldGetByName("created");
            this.cCreatedBy = (string)oQuery.FieldGetByName("created_by");
            if (lSelectOpen != false)
            {
                oQuery.Close();
            }
            return true;
        }
        protected string cCreatedBy = "";
        protected string cCreated = "";
        protected string cDescription = "";
        protected string cLogNote = "";
        public virtual string LogNote
        {
            get
            {
                string result = this.cLogNote;
                return result;
            }
            set
            {
                // Setting LogNote does not raise lHasChanged, and Save does not write the value.
                this.cLogNote = value;
            }
        }
        public override bool Save()
        {
        	
            global::SQLQuery query;
            if (this.lNew != false)
            {
                // The id comes from the sequence before the INSERT, so the new row and nID agree
                // without a read-back of the key.
                query = new global::SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] {
                    new __Usual("change_list_id_seq")
                }));
                if (query.Success == false)
                {
                    query.Close();
                    return false;
                }
                this.nID = (int)query.FieldGet(1);
                query.Close();
                query = new global::SQLQuery(this.oProject.Connection, "INSERT INTO change_list(id, name, description) "+
                                         "VALUES (?,?,?)", new __Array(new __Usual[] {
                    this.nID,
                    this.cName,
                    this.cDescription
                }), new __Array(new __Usual[] {
                    new __Usual(true),
                    new __Usual(true),
                    new __Usual(true)
                }));
                if (query.Success == false)
                {
                    query.Close();
                    return false;
                }
                query.Close();
                // The reload reads back created and created_by, which the INSERT does not supply;
                // lNew is cleared only after this call.
                Load(null);
                this.lNew = false;
            }
            else
            {
                if (this.lDeleted != false)
                {
                    query = new global::SQLQuery(this.oProject.Connection, "DELETE FROM change_list "+
                                             "WHERE id = ?", new __Array(new __Usual[] {
                        this.nID
                    }), new __Array(new __Usual[] {
                        new __Usual(false)
                    }));
                    if (query.Success == false)
                    {
                        query.Close();
                        return false;
                    }
                    query.Close();
                    // After a delete the object is a non-new, non-deleted, unchanged record, so a
                    // further Save finds nothing to do and returns true.
                    this.lDeleted = false;
                    this.lHasChanged = false;
                }
                else if (this.lHasChanged != false)
                {
                    // Only the name and description are written; a failed UPDATE leaves
                    // lHasChanged set so that a later Save tries again.
                    query = new global::SQLQuery(this.oProject.Connection, "UPDATE change_list SET "+
                                             "name=?, description=? WHERE id=?", new __Array(new __Usual[] {
                        this.cName,
                        this.cDescription,
                        this.nID
                    }), new __Array(new __Usual[] {
                        new __Usual(false),
                        new __Usual(false),
                        new __Usual(true)
                    }));
                    if (query.Success == false)
                    {
                        query.Close();
                        return false;
                    }
                    query.Close();
                    this.lHasChanged = false;
                }
            }
            // Success is also reported when nothing needed saving.
            return true;
        }
    }
}
