/*
 * Turns rows of the tender table for one project into Tender level items: Query supplies the SQL,
 * whose single placeholder is the project ID, and Create maps each row into a Tender.
 */
using Vulcan ;

using Torvoza.Galtenix.Library ;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The TenderLevelItemFactory class.
	/// </summary>
	public class TenderLevelItemFactory : LevelItemFactory
	{
		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			if (oQuery == null)
			{
				return null;
			}

			// Argument order is id, name, parent structure, project, tender number; name and
			// tender number pass through FromDBToString.
			LevelItem oLevelItem = new Tender(new Vulcan.__Usual[] {
				oQuery.FieldGetByName("id"),
				global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
				oQuery.FieldGetByName("parent"),
				new Vulcan.__Usual(oProject),
				global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_no"))
			});

			return oLevelItem;
		}

		public override string Query
		{
			get
			{
				return "SELECT tender_id as id, tender_structure_id as parent, name, tender_no FROM tender WHERE project_id=? ORDER BY parent, tender_no, name";
			}
		}
	}
}
