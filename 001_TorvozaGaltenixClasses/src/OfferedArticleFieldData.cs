/*
 * Field data for one offered article, stored in offered_article_data under the offered_article_id
 * key. The query-based constructor also hands the project's article type window cache to the base,
 * and the cache-based one does not. InitializeSettings sets the key and table only for items that
 * pass the OfferedArticle entity check. Revert does nothing.
 */
using Vulcan;
using VulcanRTFuncs;
using Npgsql;
using VulcanRT;

namespace Torvoza.Galtenix.Classes {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class OfferedArticleFieldData : DynamicDerivedFieldData {

		public OfferedArticleFieldData(SQLQuery oQuery,Project oProject, DBItem oItem) : base(oQuery,oProject,oItem, oProject.ArticleTypeWindowCache) {
			return;
		}

		public OfferedArticleFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem) {
			return;
		}

		const string fParamColumn = "offered_article_id";
		public override void InitializeSettings(DBItem oItem) {
			if (!_CheckItem(oItem, __ENTITY.OfferedArticle)) {
				return;
			}
			var article = (OfferedArticle)oItem;
			aIdParams = new __Array { fParamColumn };
			aIdValues = new __Array { article.ID };
			cDataTable = "offered_article_data";
			lIsDerived = true;
		}

		public override void Revert() {}
	}
}
