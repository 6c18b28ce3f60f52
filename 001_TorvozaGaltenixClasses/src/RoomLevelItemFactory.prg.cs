/*
 * Builds RoomLevel items for a project's level tree. Query lists every level with its area sums,
 * room count, diagram count and full number. Create turns one result row into a loaded RoomLevel,
 * and CreateChild makes an empty level under a given parent.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using Vulcan.Internal;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomLevelItemFactory : LevelItemFactory
	{
		public RoomLevelItemFactory(Project oProject) : base(oProject)
		{
			LimitItemParamsBeforeExtraParams = true;
		}

		[ClipperCallingConvention(new string[] { "oParent","oProject","nType" })]
		public override LevelItem CreateChild(params __Usual[] p)
		{
			LevelItem result;
			__Usual _oParent = default(__Usual);
			__Usual _oProject = default(__Usual);

			// Arguments are positional; a missing oProject stays at the default value, and the
			// third argument, nType, is not read.
			if (p != null && p.Length > 0)
			{
				_oParent = p[0];
				if (p.Length > 1)
				{
					_oProject = p[1];
				}
			}
			// The new level gets id 0 and an empty name and number, with its parent id read from
			// the parent's ID instance variable.
			result = new RoomLevel(0, "", (Project)__Usual.ToObject(_oProject), "", (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(_oParent), "ID"));
			return result;
		}

		public override string Query
		{
			get
			{
				string result;
				string query = "";
				query = "SELECT s.*, f.color, (SELECT count(*) FROM room r WHERE r.level=f.id ";
				// cExtraWhere narrows only the room-count subquery, not which levels are returned.
				if (!VulcanRTFuncs.Functions.Empty(cExtraWhere))
				{
					query += " AND " + cExtraWhere;
				}
				// Sorting by parent with NULL treated as 0 puts root levels first, then children
				// grouped by parent id, each group ordered by no.
				query += ") as no_rooms, (SELECT count(*) FROM diagram WHERE level_id=f.id) as diagram_count, full_room_level_no(id) as full_no FROM room_function_structure f JOIN level_sqm_sum s USING (id) WHERE f.project_id=? ORDER BY CASE WHEN f.parent IS NULL THEN 0 ELSE f.parent END, f.no ";
				result = query;
				return result;
			}
		}

		public virtual string QuerySingle
		{
			get
			{
				string result = "SELECT s.*, color, full_room_level_no(id) as full_no, (SELECT count(*) FROM diagram WHERE level_id=f.id) AS diagram_count FROM level_sqm_sum s JOIN room_function_structure f USING (id) WHERE id=?";
				return result;
			}
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			LevelItem result;
			if (VulcanRTFuncs.Functions.Empty((object)oQuery))
			{
				result = null;
			}
			else
			{
				RoomLevel o = new RoomLevel(oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name"), oProject, oQuery.FieldGetStringByName("no"), oQuery.FieldGetIntByName("parent"));
				o.Load(oQuery);
				result = o;
			}
			return result;
		}
	}
}
