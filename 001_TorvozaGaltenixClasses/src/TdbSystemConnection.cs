/*
 * Links one system to another through the tdb_system_relation table, whose columns are
 * related_system and relating_system. Loading from a query is not supported and returns false.
 */
namespace Torvoza.Galtenix.Classes {
	public class TdbSystemConnection : TdbConnection {
		public TdbSystemConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(oRelated, oRelating, cRole, oProject) {
		}


		//******** Start common methods ***********************************************************
		public override bool Save() {
			return base._Save("tdb_system_relation", "system", "system");
		}

		public override bool Load(SQLQuery oQuery) {
			bool result = false;
			return result;
		}

		//******** End common methods *************************************************************

	}

}
