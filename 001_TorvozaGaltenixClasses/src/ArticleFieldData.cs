/*
 * Binds a field value to one article's rows in article_data and adds handling for values inherited
 * from a parent article. InitializeSettings, given an Article, sets the key columns, the key
 * values and the table name. Load adds to the mark and tooltip state that the base class computes,
 * naming the article the value came from. Revert calls the database function
 * delete_overwritten_article_data with the field's full key.
 */
using System;
using Vulcan;

using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleFieldData : DynamicDerivedFieldData
    {
		public ArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
			: base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache)
		{ }

		public ArticleFieldData(FieldCache oFC, Project oProject, DBItem oItem)
			: base(oFC, oProject, oItem)
		{ }

		public override void InitializeSettings(DBItem oItem)
		{
			// Returns without setting anything when _CheckItem rejects the item, so the key fields
			// keep their previous contents.
			if (!this._CheckItem(oItem, new __Symbol("ARTICLE")))
			{
				return;
			}
			Article oa = (Article)oItem;

			aIdParams = new __Array(new __Usual[] { "article_id" });
			aIdValues = new __Array(new __Usual[] { ((DBRecord)oa).ID });
			cDataTable = "article_data";
			// An article with a parent is treated as derived, which turns on the inheritance
			// branches in Load and in the save logic of DynamicDerivedFieldData.
			if (oa.ParentArticle != null)
			{
				lIsDerived = true;
			}
			// With this false, GetSaveDelete on a derived field deletes only when the standard
			// value is empty; a value that merely equals a non-empty standard is saved by update
			// instead.
			lDoDeleteIfDataEqualsStdData = false;
		}

		public override bool Load(SQLQuery oQuery)
		{
			if (!base.Load(oQuery))
			{
				return false;
			}
			
			if (lIsDerived)
			{
				// NONE here covers rows the base Load did not mark red, such as inherited rows;
				// the tooltip gets the number of the article named in inherited_from.
				if (nMarkType == MarkType.NONE)
				{
					cToolTipText += String.Format("{0} {1}", Language.Language.GetLang("LANG_FROM"), oQuery.FieldGetStringByName("inherited_from_article_func_no"));
				}
				else if (nMarkType == MarkType.RED)
				{
					// Red means the article holds its own value; the article the parent's value
					// came from, when known, is appended in parentheses after the original-value
					// text.
					string cdata_origin = oQuery.FieldGetStringByName("parent_data_from_article_func_no");
					lOverwritten = true;
					if (!VulcanRTFuncs.Functions.Empty(cdata_origin))
					{
						cToolTipText += String.Format(" ({0} {1})", Language.Language.GetLang("LANG_FROM"), cdata_origin);
					}
				}
				
				// Cleared for every derived field, including rows the base marked as taken from
				// the standard, so the save methods never switch to an insert for articles.
				lDataIsFromStandard = false;
			}

			return true;
		}

        public override void Revert()
        {
            // Parameters follow the placeholder order of the database call: article id, flag,
            // group, group element, field.
            var cParams = new __Array(new __Usual[0]);
            VulcanRTFuncs.Functions.AAdd(cParams, aIdValues[0]);
            VulcanRTFuncs.Functions.AAdd(cParams, FlagNo);
            VulcanRTFuncs.Functions.AAdd(cParams, GroupNo);
            VulcanRTFuncs.Functions.AAdd(cParams, GroupElementNo);
            VulcanRTFuncs.Functions.AAdd(cParams, FieldNo);


            var oQuery = new SQLQuery(
                oProject.Connection,
                "select delete_overwritten_article_data(?,?,?,?,?)",
                cParams,
                default,
                false);
            // The query runs only for its side effect and is closed at once; its result is not
            // checked.
            oQuery.Close();
        }
    }
}
