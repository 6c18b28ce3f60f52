/*
 * Lists room levels from room_function_structure alone, without the area-sum join, and fills each
 * RoomLevel straight from its row.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomLevelItemSimpleFactory : RoomLevelItemFactory
	{
		public RoomLevelItemSimpleFactory(Project oProject) : base(oProject)
		{
			LimitItemParamsBeforeExtraParams = true;
		}

		public override string Query
		{
			get
			{
				string result;
				string query = "";
				query = "SELECT f.*, (SELECT count(*) FROM room r WHERE r.level=f.id ";
				// As in the parent factory, cExtraWhere filters only the rooms being counted.
				if (!VulcanRTFuncs.Functions.Empty(cExtraWhere))
				{
					query += " AND " + cExtraWhere;
				}
				query += ") as no_rooms, (SELECT count(*) FROM diagram WHERE level_id=f.id) as diagram_count, full_room_level_no(id) as full_no FROM room_function_structure f WHERE f.project_id=? ORDER BY CASE WHEN f.parent IS NULL THEN 0 ELSE f.parent END, f.no ";
				result = query;
				return result;
			}
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			LevelItem result;
			// An empty query yields null rather than a level.
			if (VulcanRTFuncs.Functions.Empty((object)oQuery))
			{
				result = null;
			}
			else
			{
				// Sets the count, full number, color and diagram count from the named columns
				// instead of calling Load; color comes from f.* here, since no other table is
				// joined.
				RoomLevel oLevel = new RoomLevel(oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name"), oProject, oQuery.FieldGetStringByName("no"), oQuery.FieldGetIntByName("parent"));
				oLevel.NoMembers = oQuery.FieldGetIntByName("no_rooms");
				oLevel.FullNo = oQuery.FieldGetStringByName("full_no");
				oLevel.Color = oQuery.FieldGetStringByName("color");
				oLevel.DiagramCount = oQuery.FieldGetIntByName("diagram_count");
				result = oLevel;
			}
			return result;
		}
	}
}
