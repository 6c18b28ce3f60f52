/*
 * Includes a list record only when it is an ExistingArticle with its Article set; the nType
 * argument is ignored.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class ExistingArticleListItemDesc : Torvoza.Galtenix.Classes.DBRecordListItemDesc
{
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "cText", "oRecord" })]
	public ExistingArticleListItemDesc(params Vulcan.__Usual[] a) : base(a)
	{
	}

	public override bool IncludeItem(int nType)
	{
		if (!(oItem is ExistingArticle))
			return false;

		// An equipment record without an Article is left out, like any record of another type.
		if (((ExistingArticle)oItem).Article == null)
			return false;

		return true;
	}
}
