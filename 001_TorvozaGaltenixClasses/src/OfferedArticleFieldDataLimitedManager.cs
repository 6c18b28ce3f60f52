/*
 * A variant of OfferedArticleFieldDataManager whose Get reads through get_offered_article_data
 * instead of get_offered_article_data2, and which inherits creation unchanged. The current item
 * must be an OfferedArticle, or the cast throws.
 */
using Vulcan;
using VulcanRTFuncs;
using Npgsql;
using VulcanRT;
namespace Torvoza.Galtenix.Classes {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleFieldDataLimitedManager : OfferedArticleFieldDataManager {
		public OfferedArticleFieldDataLimitedManager(Project oProject) : base(oProject) {

    }

		public override __Array Get(string cFlagNo) {
			var item = (OfferedArticle)oItem;
			return _Get(cFlagNo, "SELECT * FROM get_offered_article_data(?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array { item.ID });
		}

	}
}
