using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The room levels of the whole project with their area sums (level_sqm_sum), for the area page
	/// of the project's top item (RoomLevelAreaViewModel): as RoomLevelAreaFactory reads one level's
	/// branch, this reads every level of the project (parameter: the project number), parents first.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomLevelTopItemAreaFactory : RoomLevelAreaFactory
	{
		public RoomLevelTopItemAreaFactory(Project oProject) : base(oProject)
		{
		}

		public override string Query
		{
			get
			{
				return "SELECT s.*, full_room_level_no(id) as full_no, 0 as diagram_count, f.color FROM level_sqm_sum s JOIN room_function_structure f USING (id) WHERE s.project_id=? ORDER BY CASE WHEN f.parent IS NULL THEN 0 ELSE f.parent END, f.no";
			}
		}
	}
}
