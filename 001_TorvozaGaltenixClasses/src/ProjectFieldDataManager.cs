/*
 * Loads project-level field data. Get filters function_program_data_project, joined to
 * function_program_field, by the project number and, when a group-element limit is set, also by
 * that element's flag, group and element numbers, then passes the query to _Get. Create wraps each
 * row or field cache in a ProjectFieldData tied to a RoomLevelTopItem made from 0 and the project
 * name.
 */
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes {
	public class ProjectFieldDataManager : FieldDataManagerWithGroupElementLimit	{
		public ProjectFieldDataManager(Project oProject) : base(oProject) { }


		public override DynamicFieldData Create(SQLQuery oQuery) {
			return _Append(new ProjectFieldData(oQuery, oProject, new RoomLevelTopItem(0, oProject.Name, oProject)));
		}

		public override DynamicFieldData Create(FieldCache oFieldCache) {
			return _Append(new ProjectFieldData(oFieldCache, oProject, new RoomLevelTopItem(0, oProject.Name, oProject)));
		}

		public override Vulcan.__Array Get(string cFlagNo) {
			string cQuery = "";
			Project oProject;
			Vulcan.__Array aParams;

			oProject = this.oProject;
			cQuery = "SELECT d.*, f.type FROM function_program_data_project d NATURAL JOIN function_program_field f WHERE project_no=? ";

			if (!Empty((object)oLimitToElement)) { 
				cQuery += " AND flag_no=? AND group_no=? AND group_element_no=? ";
				// The parameter order follows the placeholder order: project, flag, group,
				// element.
				aParams = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)oLimitToElement.Group.Flag.FlagNo, (Vulcan.__Usual)oLimitToElement.Group.GroupNo, (Vulcan.__Usual)oLimitToElement.GroupElementNo });
			} else {
				aParams = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oProject.Number });
			}
			// Both WHERE pieces end in a space, so the ORDER BY joins onto either one cleanly.
			cQuery += "ORDER BY flag_no, group_no, group_element_no, field_no";
	
			Vulcan.__Array aRet;
			aRet = _Get(cFlagNo, cQuery, aParams);
			return aRet;
		}
	}
}
