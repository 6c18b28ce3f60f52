/*
 * Builds tender group level items for an admin view, each carrying whether the group is mapped to
 * the current user. Query selects the levels and flags each one, and Create turns each resulting
 * row into a TenderGroupWithInclude.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderGroupAdminLevelItemFactory : LevelItemFactory
	{
        /// <summary>
        /// An empty query yields null. Otherwise the row's id, trimmed name and the project go to
        /// the constructor before Load reads the rest of the row.
        /// </summary>
        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
			LevelItem result;
			if (VulcanRTFuncs.Functions.Empty(oQuery))
			{
				result = null;
				return result;
			}
            TenderGroupWithInclude TenderGroupWithInclude = new TenderGroupWithInclude(new Vulcan.__Usual[]
			{
				oQuery.FieldGetByName("id"),
				VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("name"))),
				new Vulcan.__Usual(oProject)
			});
			((TenderGroup)TenderGroupWithInclude).Load(oQuery);
            TenderGroupWithInclude.Include = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("include"));
			result = TenderGroupWithInclude;
			return result;
		}

        public override string Query
        {
            get
            {
                // Takes two parameters: the project number, then the user name. Include is true
                // when tendergroup_user_map has a row for the level that has no user name or the
                // given one. Only levels of type T or M are listed.
                return "SELECT s.level_id as id, coalesce(parent, -1) as parent, no, name, tender_demands, tender_structure_level_depth(s.level_id) AS depth, ? AS projectno, \ttendergroup_no(s.level_id) AS full_no, type, CASE WHEN m.level_id IS NULL THEN FALSE ELSE TRUE END as include FROM article_tender_structure s LEFT JOIN tendergroup_user_map m ON (m.level_id=s.level_id AND (username IS NULL OR username = ?)) WHERE (type = 'T' OR type = 'M') ORDER BY depth, parent, no";
            }
        }
	}
}
