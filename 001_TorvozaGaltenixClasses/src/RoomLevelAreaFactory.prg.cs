/*
 * Supplies the query for room levels related to one level within one project: its tree ancestors
 * and descendants through the helper table, or the level itself.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;
using Vulcan;
using global::Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomLevelAreaFactory : RoomLevelItemFactory
	{
		public RoomLevelAreaFactory(Project oProject) : base(oProject)
		{
			LimitItemParamsBeforeExtraParams = false;
		}

		public override string Query
		{
			get
			{
				// Four placeholders, in order parent_id, child_id, s.id and project_id;
				// diagram_count is always 0 in these rows.
				string result = "SELECT s.*, full_room_level_no(id) as full_no, 0 as diagram_count, f.color FROM level_sqm_sum s JOIN room_function_structure f USING (id) WHERE (EXISTS (SELECT * FROM room_function_structure_tree_helper h WHERE (s.id=h.child_id AND h.parent_id=?) OR (s.id=h.parent_id AND h.child_id=?)) OR s.id=?) AND s.project_id=? ORDER BY no";
				return result;
			}
		}
	}
}
