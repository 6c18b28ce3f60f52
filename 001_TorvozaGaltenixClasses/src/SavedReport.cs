/*
 * Keeps one row of the report_saved table in memory and writes it back. Load copies the named
 * columns of the current query row into protected fields. The setters, except ReportId's, set
 * lHasChanged. Save then picks one statement by flag priority: delete when lDeleted, insert when
 * lNew, update when lHasChanged, otherwise nothing. The insert first takes a fresh id from the
 * report_saved_id_seq sequence.
 */
using Vulcan;

using Library;

namespace Torvoza.Galtenix.Classes
{	/// <summary>
	/// The SavedReport class.
	/// </summary>
	public class SavedReport : DBItem
	{	/// <exclude/>
		/// <summary>
		/// Each field holds one column of report_saved and is written back by Save's insert or
		/// update.
		/// </summary>
		protected string cUsername = "";
		/// <exclude/>
		protected string cQueryText = "";
		/// <exclude/>
		protected string cQuery = "";
		/// <exclude/>
		protected string cType = "";
		/// <exclude/>
		protected string cDescription = "";
		/// <exclude/>
		protected string cReportId = "";
        /// <summary>
        /// Initializes a new instance of the <see cref="SavedReport"/> class.
        /// </summary>
        /// <param name="nId">The id.</param>
        /// <param name="oProject">The o project.</param>
        public SavedReport(int nId, Project oProject) : base(nId, oProject)
        {
        }
        public virtual string ReportId {set {cReportId = (value);} }
		public virtual string Description {get {return cDescription;}
			set {lHasChanged = true; cDescription = value;}}

        /// <summary>
        /// Returns false only for a null query; otherwise reads the current row and leaves
        /// lHasChanged as it was.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            if (oQuery == null)
            {
                return false;
            }
            this.cName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
            this.cReportId = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("report_id"));
            this.cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
            this.cUsername = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("username"));

            this.cQueryText = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("query_text"));
            this.cQuery = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("query"));
            this.cType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
            return true;
        }
		public virtual string Username {get {return cUsername;}
			set {lHasChanged = true; cUsername = value;}}
		public virtual string Query {get {return cQuery;}
			set {lHasChanged = true; cQuery = value;}}
		public virtual string QueryText {get {return cQueryText;}
			set {lHasChanged = true; cQueryText = value;}}
		/// <summary>
		/// Setting TYPE fills the type column, and that column is otherwise filled only by Load.
		/// </summary>
		public virtual string TYPE {set {lHasChanged = true; cType = value;} }

        /// <summary>
        /// The branches are exclusive and checked in order. A record flagged both deleted and new
        /// is deleted, not inserted.
        /// </summary>
        public override bool Save()
        {
            SQLQuery oQuery = null;

            if (lDeleted)
            {
                //Delete
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM report_saved WHERE id=?", new __Array(new __Usual[] { this.nID }), false);
            }
            else if (lNew)
            {
                //Insert
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "report_saved_id_seq" }), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                this.nID = (int)oQuery.FieldGet(1);
                oQuery.Close();


                oQuery = new SQLQuery(this.oProject.Connection,
                    "INSERT INTO report_saved(id, report_id, name, description, type, username, query_text, query) " +
                    "VALUES (?,?,?,?,?,?,?,?)",
                    new __Array(new __Usual[] { this.nID, this.cReportId, this.cName, this.cDescription, 
                                        this.cType, this.cUsername, this.cQueryText, this.cQuery }), true);

                // Cleared as soon as the insert is issued, so a later Save takes the update or
                // no-op branch.
                this.lNew = false;
            }
            else if (lHasChanged)
            {
                //Update
                oQuery = new SQLQuery(this.oProject.Connection,
                    "UPDATE report_saved " + 
                    "SET report_id=?, name=?, description=?, type=?, username=?, query_text=?, query=? " +
                    "WHERE id=?",
                    new __Array(new __Usual[] { this.cReportId, this.cName, this.cDescription, 
                                        this.cType, this.cUsername, this.cQueryText, this.cQuery, this.nID }), true);

                this.lHasChanged = false;
            }
            // No flag was set, so there was nothing to write, and that counts as success.
            if (oQuery == null)
            {
                return true;
            }
            // Success is read before Close, and the same result is returned for delete, insert and
            // update.
            bool lSuccess = oQuery.Success;
            oQuery.Close();

            return lSuccess;
        }
	}
}
