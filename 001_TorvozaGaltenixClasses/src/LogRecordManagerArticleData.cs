/*
 * Supplies the article log to the log view. GetLogQuery builds one select/from/where/parameter set
 * over log_article. BuildLogRecord then turns each result row tagged 'log_article' into a
 * LogRecordArticle whose editability follows the user's article permission. LimitToObject narrows
 * a search restriction to a single article, and the WindowCache override gives the base class the
 * flags it checks when filtering on dynamic flags.
 */
using System.Linq;
using Torvoza.Galtenix.Library;
using System.Runtime.InteropServices;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerArticleData : LogRecordManager
	{
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
		public LogRecordManagerArticleData(params __Usual[] aArgs) : base(aArgs)
		{
			cLogName = Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_LOG");
			cLogTable = "log_article";
		}

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
			// Only rows whose table name equals the constant that the select writes into its
			// tablename column are turned into records; rows of other logs are ignored.
			if (cLogTable != "log_article")
			{
				return;
			}

			// The parameter cLogTable shadows the field, so this.cLogTable is used to pass the
			// manager's own table to the record.
			var o_log_record = new LogRecordArticle((int)((cSQLSelect)oQuery).FieldGetByName("log_id"), oProject, this.cLogTable, Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_LOG"));
			if (o_log_record.Load(oQuery))
			{
				// Editability comes from the user's edit-or-create permission on articles, not
				// from anything in the row.
				o_log_record.Editable = this.oProject.User.HasPermission(PermissionEntryType.EARTICLE, global::Classes.Functions.ePerm_EditOrCreate);
				VulcanRTFuncs.Functions.AAdd(aRes, o_log_record);
			}
		}

		public override __Array GetLogQuery(SearchViewWindowResult oRestriction)
		{
			__Array a_query;

			var s_select	=	"";
			var s_from		=	"";
			var s_where		=	"";
			__Array a_param;

			var v_nkkn = "";
			// With an action, the field shows the action, plus ' - ' and the field when the field
			// is non-empty, e.g. 'update - price'. Without an action, it joins the non-empty flag,
			// group, element and field labels, each followed by ' - '. It then trims trailing
			// spaces and hyphens, so 'Flag - Group - ' becomes 'Flag - Group'.
			v_nkkn = "CASE WHEN action IS NOT NULL THEN log.action || CASE WHEN length(field) > 0 THEN ' - ' || field ELSE '' END " +
				"ELSE trim(trailing ' - ' from CASE WHEN length(flag.name) > 0 THEN flag.name || ' - ' ELSE '' END || " +
					"CASE WHEN length(group_rel.group_label) > 0 THEN group_rel.group_label || ' - ' ELSE '' END || " +
					"CASE WHEN length(element.group_element_label) > 0 THEN element.group_element_label || ' - ' ELSE '' END || " +
					"CASE WHEN length(FIELD.field_label) > 0 THEN FIELD.field_label || ' - ' ELSE '' END) END ";

			s_select =	"SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
							" , 'log_article' as tablename " +
							" , log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note ";
			s_select += ", log.change_list, cl.name as cl_name ";
			s_select += ", log.article_id, log.flag_no, log.group_no, log.group_element_no, log.field_no, " + v_nkkn + " as field, COALESCE(action, '') as action ";

			// The log table drives the query through left joins, so a log row still appears when
			// its article or label rows are missing, with nulls in those columns.
			s_from 	=	"FROM log_article log " +
						"LEFT JOIN article_all_view a USING (article_id) " +
						"LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
						"LEFT JOIN article_field FIELD USING (flag_no, group_no, group_element_no, field_no) " +
						"LEFT JOIN article_group_element element USING (flag_no, group_no, group_element_no) " +
						"LEFT JOIN article_group group_rel USING (flag_no, group_no) " +
						"LEFT JOIN article_flag flag USING (flag_no) ";

			s_from  +=	" LEFT JOIN change_list cl ON cl.ID = log.change_list ";

			a_param	=	new __Array(new __Usual[0]);

			// Restriction joins and their parameters are appended in the same order their
			// placeholders appear, from before where, so the positional '?' parameters line up.
			s_from	+=	oRestriction.FromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.FromParams);

			s_from	+=	oRestriction.LeftFromPart;
			global::Library.Functions.AAppend(a_param, oRestriction.LeftFromParams);

			// An empty restriction condition means no WHERE clause is added.
			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				s_where		+=    " WHERE " + oRestriction.WherePart;

				global::Library.Functions.AAppend(a_param, oRestriction.WhereParams);
			}

			// The result is a one-element array whose single entry is the four-part set of select,
			// from, where and parameters.
			a_query   = new __Array(new __Usual[] { new __Array(new __Usual[] { s_select, s_from, s_where, a_param }) });

			return a_query;
		}

		public override WindowCache WindowCache
		{
			get
			{
				// The base DynFlagsForLog reads its flags from this cache, and AppendLog uses them
				// when the dynamic-flag filter is set.
				var o_window_cache = oProject.ArticleTypeWindowCache;
				return o_window_cache;
			}
		}

		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			// The type test is made on the wrapped usual by class name, so only Article objects
			// limit this log.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oLimitToObject), "ARTICLE"))
			{
				// When an earlier manager already added the restriction, the condition is not
				// added again, but true is still returned so this log counts as limitable.
				if (!lRestrictionAdded)
				{
					var o_article = (Article)oLimitToObject;
					oRestriction.AddWhereCondition("AND", "a.article_id=?", new __Array(new __Usual[] { o_article.ID }), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_EQUALS"), o_article.ArticleNumber);
				}

				return true;
			}

			return false;
		}
	}
}
