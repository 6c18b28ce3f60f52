// Օգտագործվող փաթեթները
using System.Windows.Forms;
using System.Runtime.InteropServices;
using global::Torvoza.Galtenix.Classes;
using global::Vulcan;
using global::Vulcan.VO;

// Դասը բաղկացած է արտադրանքի դաշտի արժեքները կարդալու տվյալների հետ աշխատելու մեթոդներցց, կատալոգի նախագծից (Article).
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ExistingArticleFieldData : DynamicDerivedFieldData
{
	// Դայնամիկ դաշտի արժեքի գործարքի չեղարկման մեթոդը
	public override void Revert()
	{
	}

	// Տվյալների տեղափոխումը տվյալների բազայի կարդալուց հետո մեթոդի կառուցողը
	public ExistingArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache)
	{
	}

	// Դայնամիկ դաշտի արժեքների ստեղծման դասի կառուցողը
	public ExistingArticleFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
	{
	}

	// Տվյալ տարրի համար տվյալների աղյուսակի և նույնականացման պարամետրերի սահմանումը
	public override void InitializeSettings(DBItem oItem)
	{
		ExistingArticle oItemTmp;
		// Settings are applied only to existing-article items; for any other item the table and id
		// parameters keep their prior values.
		if (this._CheckItem(oItem, new __Symbol("EXISTINGARTICLE")))
		{
			oItemTmp = (ExistingArticle)oItem;
			// Data rows are keyed by the single column existing_article_id, whose value is the
			// item's ID.
			this.aIdParams = new __Array(new __Usual[] { "existing_article_id" });
			this.aIdValues = new __Array(new __Usual[] { oItemTmp.ID });
			this.cDataTable = "existing_article_data";
			// The data is marked as derived so it is treated as dynamic derived data rather than
			// plain field data.
			this.lIsDerived = true;
		};
	}
}
