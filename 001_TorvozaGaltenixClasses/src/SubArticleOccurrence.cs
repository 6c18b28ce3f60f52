/*
 * Keeps one article_sub_article row linking a parent article, held in oOccursIn, to a sub-article.
 * The row is keyed by parent_id and sub_id and also stores a quantity and a quantity_calculate
 * flag. Save writes pending changes from the lNew, lDeleted and lHasChanged state, and
 * UpdateArticle moves the link to another sub-article right away. Load always returns false.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public class SubArticleOccurrence : ArticleOccurrence
	{
        protected bool lQuantityCalculate;
        protected string cQuantityCalculate = "";

		public SubArticleOccurrence(DBItem oItem, Article oOccursIn, EquipmentListType oListType, Project oProject) : base(oItem, oOccursIn, oListType, oProject)
		{
		}

		/// <summary>
		/// Rewrites sub_id at once, outside Save, using the IDs the link holds now. The in-memory
		/// Article is not replaced, so later Save calls still key on the old sub_id.
		/// </summary>
		public virtual bool UpdateArticle(Article oArticle) {
			bool a;
			global::SQLQuery c;

			c = new global::SQLQuery(oItem.Project.Connection, "UPDATE article_sub_article SET sub_id = ? WHERE parent_id = ? AND sub_id = ?", new __Array(new __Usual[] {
							oArticle.ID,
			this.ParentArticle.ID,
			this.Article.ID}), false);
			if ( ! ( c.Success ) )
			{
				c.Close();
				a = false;
			}
			else {
				c.Close();
				a = true;
			}
			return a;
		}

		public virtual Article ParentArticle {
			get {
				Article a;
				a = (Article) this.oOccursIn;
				return a;
			}
		}

		public virtual bool QuantityCalculate {
			get {
				bool a;
				a = this.lQuantityCalculate;
				return a;
			}
			// lHasChanged is set only when the value really changes, so assigning the same value
			// leaves Save with nothing to update.
			set {
				if ( value != this.lQuantityCalculate )
				{
					this.lQuantityCalculate = value;
					this.lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Returns the localized yes or no text for the flag.
		/// </summary>
		public virtual string QuantityCalculateString {
			get {
				string a;
				if ( this.lQuantityCalculate )
				{
					a = Torvoza.Galtenix.Language.Language.GetLang("LANG_YES");
				}
				else {
					a = Torvoza.Galtenix.Language.Language.GetLang("LANG_ANSWER_NO");
				}
				return a;
			}
		}

		public override bool Save() {
			global::SQLQuery c;

			if ( this.lNew )
			{
				// USE A INSERT INTO
				c = new global::SQLQuery(oItem.Project.Connection, "INSERT INTO article_sub_article(parent_id, sub_id, quantity, quantity_calculate) VALUES (?,?,?,?)", new __Array(new __Usual[] {
								this.ParentArticle.ID,
				this.Article.ID,
				this.nQuantity, lQuantityCalculate}), false);
				if ( ! ( c.Success ) )
				{
					c.Close();
					return false;
				}
				c.Close();
			}
			else {
				if ( this.lDeleted )
				{
					c = new global::SQLQuery(this.oItem.Project.Connection, "DELETE FROM article_sub_article WHERE parent_id=? AND sub_id=?", new __Array(new __Usual[] {
									this.ParentArticle.ID,
					this.Article.ID, lQuantityCalculate}), false);
					if ( ! ( c.Success ) )
					{
						c.Close();
						return false;
					}
					c.Close();
				}
				else {
					// With no pending change the method writes nothing and still returns true.
					if ( this.lHasChanged )
					{
						c = new global::SQLQuery(oItem.Project.Connection, "UPDATE article_sub_article SET quantity=?, quantity_calculate=? WHERE parent_id=? AND sub_id=?", new __Array(new __Usual[] {
										this.nQuantity, lQuantityCalculate,
										this.ParentArticle.ID,
										this.Article.ID}), false);
						if ( ! ( c.Success ) )
						{
							c.Close();
							return false;
						}
						c.Close();
					}
				}
			}
			// Cleared only after a successful statement, so after a failure the same action is
			// tried again on the next Save.
			this.lNew = false;
			this.lHasChanged = false;
			return true;
		}

		public override bool Load(SQLQuery oQuery) {
			bool a = false;

			return a;
		}

	}
}
