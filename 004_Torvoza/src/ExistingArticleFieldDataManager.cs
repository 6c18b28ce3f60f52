using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public class ExistingArticleFieldDataManager : Torvoza.Galtenix.Classes.FieldDataManager
{
	public ExistingArticleFieldDataManager(Project oProject) : base(oProject)
	{
	}

	/// <summary>
	/// Create a fielddata from existing article
	/// </summary>
	public override DynamicFieldData Create(SQLQuery oQuery)
	{
		// Both overloads pass the new field data through _Append, so records built from a query or
		// from a cache are tracked the same way and tied to this manager's project and item.
		return _Append(new ExistingArticleFieldData(oQuery, oProject, oItem));
	}

	/// <summary>
	/// Create a new field data from an existing fielddata
	/// </summary>
	public override DynamicFieldData Create(Torvoza.Galtenix.Classes.FieldCache oFieldCache)
	{
		return _Append(new ExistingArticleFieldData(oFieldCache, oProject, oItem));
	}

	/// <summary>
	/// The the field data for an existing article
	/// </summary>
	public override Vulcan.__Array Get(string cFlagNo)
	{
		// The cast assumes this manager only ever serves existing articles; any other item type
		// throws here.
		ExistingArticle oEa = (ExistingArticle) oItem;
		
		// The ORDER BY keeps fields grouped by flag, group and element so callers can rely on that
		// sequence.
		return _Get(cFlagNo, "SELECT * FROM get_existing_article_data(?) d NATURAL JOIN article_field f " +
			"ORDER BY flag_no, group_no, group_element_no, field_no", new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oEa.ID }));
		
	}
}
