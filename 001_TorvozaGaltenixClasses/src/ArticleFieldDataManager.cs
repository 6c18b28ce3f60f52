/*
 * Creates and loads the field values of one article. Both Create overloads wrap a query row or a
 * cache entry in an ArticleFieldData and pass it to _Append. Get builds a single SELECT over the
 * item's article_data rows that also returns every column the two Load methods read (tablename,
 * read_only, has_std_data, the std_* values and two origin article numbers), and hands it with the
 * article id to _Get.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleFieldDataManager : FieldDataManager
    {
		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			DynamicFieldData ftfd = _Append(new ArticleFieldData(oQuery, oProject, oItem));
			return ftfd;
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			DynamicFieldData ftfd = _Append(new ArticleFieldData(oFieldCache, oProject, oItem));
			return ftfd;
		}

		public override __Array Get(string cFlagNo)
		{
			string cSelect = "SELECT d.*, f.type, ";
			// Rows with inherited_from set are labelled inherited_data, others article_data; Load
			// compares this label with cDataTable to tell own values from inherited ones.
			cSelect += "CASE WHEN d.inherited_from IS NULL THEN 'article_data' ELSE 'inherited_data' END AS tablename, ";
			// has_std_data is true only for the article's own rows when the parent article has a
			// row with the same flag, group, element and field; that row's values arrive as std_*.
			cSelect += "f.read_only, parent_data.article_id IS NOT NULL AND d.inherited_from IS NULL AS has_std_data, parent_data.text_data AS std_text_data, parent_data.numeric_data AS std_numeric_data, parent_data.logical_data AS std_logical_data, parent_data.html_data AS std_html_data, ";
			cSelect += "inherited_from.article_func_no AS inherited_from_article_func_no, ";
			cSelect += "parent_data_from.article_func_no AS parent_data_from_article_func_no ";
			cSelect += "FROM article_data d NATURAL JOIN article_field f ";
			cSelect += "JOIN article a ON (a.article_id = d.article_id) ";
			cSelect += "LEFT JOIN article_data parent_data ON (parent_data.article_id = a.parent_id AND parent_data.flag_no = d.flag_no AND parent_data.group_no = d.group_no AND parent_data.group_element_no = d.group_element_no AND parent_data.field_no = d.field_no) ";
			cSelect += "LEFT JOIN article inherited_from ON (inherited_from.article_id = d.inherited_from) ";
			// The origin of the parent's value is the article the parent inherited it from, or the
			// parent itself when that row is its own.
			cSelect += "LEFT JOIN article parent_data_from ON (parent_data_from.article_id = COALESCE(parent_data.inherited_from, parent_data.article_id)) ";
			cSelect += "WHERE d.article_id=? ";
			cSelect += "ORDER BY flag_no, group_no, group_element_no, field_no";

			__Array aRes = _Get(cFlagNo, cSelect, new __Array(new __Usual[] { ((DBRecord)oItem).ID }));
			return aRes;
		}

		public ArticleFieldDataManager(Project oProject) : base(oProject)
		{
		}
	}
}
