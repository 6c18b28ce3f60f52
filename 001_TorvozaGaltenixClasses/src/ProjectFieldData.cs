/*
 * Project-level field data. When the item passes the ROOMLEVELTOPITEM check, it is stored in
 * function_program_data_project, keyed by project_no set to the item's Number; otherwise its
 * settings are left unchanged.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes
{
	public class ProjectFieldData : DynamicFieldDataNoDeleteOnEmpty
	{
        public ProjectFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.FunctionProgramWindowCache)
		{

		}

		public ProjectFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
		{

		}

		public override void InitializeSettings(DBItem oItem)
		{

			if (!_CheckItem(oItem, new Vulcan.__Symbol("ROOMLEVELTOPITEM"))) return;
			aIdParams = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"project_no" });
			aIdValues = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((RoomLevelTopItem)oItem).Number });
			cDataTable = "function_program_data_project";
		}
	}
}
