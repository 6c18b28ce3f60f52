/*
 * Describes a directed link between two database items with a role, and writes it to a relation
 * table that the subclass names. Saving inserts a new link or deletes a link marked deleted, and
 * matches the row by both item IDs and the role. Changes to an existing link are never written.
 */
namespace Torvoza.Galtenix.Classes {
    using Vulcan;


	public abstract class TdbConnection : DBRecord {
		/// <summary>The link from oRelating to oRelated with the role cRole; new until the caller says it is stored.</summary>
		public TdbConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(0, oProject) {
			this.oRelated = oRelated;
			this.oRelating = oRelating;
			this.cRole = cRole;
		}


		// ******** Start protected variables of TdbConnection
		protected string cRole;
		protected string cStatus;
		protected DBItem oRelated;
		protected DBItem oRelating;
		// ******** End   protected variables of TdbConnection

		//******** Start common methods ***********************************************************

		public virtual bool _Save(string cRelation, string cRelatedType, string cRelatingType) {
			bool result;
			SQLQuery oQuery;
			// Table and column names are built from the arguments. For example,
			// "tdb_system_relation" with "system" and "system" gives the columns related_system
			// and relating_system. The new flag is checked before the deleted flag, so a link that
			// is both new and deleted is inserted.
			if (this.lNew) {
				oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO "+cRelation+" (related_"+cRelatedType+", relating_"+cRelatingType+", role) VALUES (?,?,?)", new __Array(this.oRelated.ID, this.oRelating.ID, this.cRole), new __Array(false, false, true));
				if (oQuery.Success == false) {
					oQuery.Close();
					result = false;
				} else {
					// Clearing the new flag only after a successful insert makes a later Save a
					// no-op instead of a second insert. A failed insert can be retried.
					lNew = false;
					oQuery.Close();
					result = true;
				}
			} else if (this.lDeleted) {
				oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM "+cRelation+" WHERE related_"+cRelatedType+"=? AND relating_"+cRelatingType+"=? AND role=?", new __Array(this.oRelated.ID, this.oRelating.ID, this.cRole), new __Array(false, false, true));
				if (oQuery.Success == false) {
					oQuery.Close();
					result = false;
				} else {
					oQuery.Close();
					result = true;
				}
			} else {
				// An existing link that has changed is only reported to debug output. The method
				// still returns true, so callers cannot tell that nothing was stored.
				if (this.lHasChanged) {
					global::Library.Functions.DebugOutput("UPDATE NOT SUPPORTED");
				}
				result = true;
			}
			return result;
		}

		//******** End common methods *************************************************************

		//******** Start properties ***************************************************************
		public virtual DBItem Relating => this.oRelating;

		public virtual DBItem Related => this.oRelated;

		public virtual string Role => this.cRole;

		public virtual string Status {
			get => this.cStatus;

			set => this.cStatus = value;
		}
		//******** End properties *****************************************************************

	}

}
