/*
 * Two link types between items that share TdbConnection's save logic and differ only in the table
 * and the two column names handed to _Save. Load reads nothing and returns false for both, so
 * these links are written but not read back by this code.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class TdbComponentConnection : TdbConnection
    {
		public TdbComponentConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(oRelated, oRelating, cRole, oProject) {
		}

        public override bool Save()
        {
            return _Save("tdb_component_relation", "component", "component");
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool lSuccess = false;
            return lSuccess;
        }

    }

    public class TdbComponentSystemConnection : TdbConnection
    {
		public TdbComponentSystemConnection(DBItem oRelated, DBItem oRelating, string cRole, Project oProject) : base(oRelated, oRelating, cRole, oProject) {
		}

        public override bool Save()
        {
            return _Save("tdb_component_system_relation", "system", "component");
        }

        public override bool Load(SQLQuery oQuery)
        {
            bool lSuccess = false;
            return lSuccess;
        }

    }

}
