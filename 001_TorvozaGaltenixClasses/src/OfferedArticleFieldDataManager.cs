/*
 * Creates OfferedArticleFieldData for the current item, either from a query row or from a field
 * cache, and registers each through _Append. Get loads one flag's fields through
 * get_offered_article_data2 joined with article_field, ordered by flag, group, group element and
 * field.
 */
using Vulcan;
using VulcanRTFuncs;
using Npgsql;
using VulcanRT;

namespace Torvoza.Galtenix.Classes {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleFieldDataManager : FieldDataManager {
		public OfferedArticleFieldDataManager(Project oProject) : base(oProject) {


		}

		public override DynamicFieldData Create(SQLQuery oQuery) {
			return _Append(new OfferedArticleFieldData(oQuery, oProject, oItem));
		}

		public override DynamicFieldData Create(FieldCache oFieldCache) {
			return _Append(new OfferedArticleFieldData(oFieldCache, oProject, oItem));
		}

		public override __Array Get(string cFlagNo) {
			OfferedArticle item = (OfferedArticle)oItem;

			return _Get(cFlagNo, "SELECT * FROM get_offered_article_data2(?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array { item.ID });
		}
	}
}
