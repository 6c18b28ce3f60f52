/*
 * Stores a standard room article quantity row and builds a key string that places sub-articles
 * under their main article. Save picks an insert, delete or update from the lNew, lDeleted and
 * lHasChanged flags. MainArticleSearchBlock is the match test that GetSubOrderString hands to
 * AScan.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public class StandardRoomArticleOccurrence : AbstractRoomArticleOccurrence
	{
		public StandardRoomArticleOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType, Project oProject) : base( oItem, oOccursIn, oListType, oProject)
		{
		}

		/// <summary>
		/// The result is the trimmed article number followed by nID, with "#" and cInput appended
		/// when cInput is non-empty. For a sub-article, the method finds in a the main article
		/// whose ID equals this nID, then recurses with the result as its input. For example, "A"
		/// with nID 7 gives "A7", and main "M" with ID 7 then gives "M7#A7".
		/// </summary>
		public virtual string GetSubOrderString(string cInput, __Array a) {
			var pId = nID;
			string c;
			c = VulcanRTFuncs.Functions.AllTrim(this.ArticleNumber) + this.nID.ToString();
			if ( ! ( VulcanRTFuncs.Functions.Empty(cInput) ) )
			{
				c = c + ("#" + cInput);
			}
			if ( this.SubArticle )
			{
				int nSAIndex = (int) VulcanRTFuncs.Functions.AScan(a, new MainArticleSearchBlock(pId));
				// AScan returns a 1-based index, and 0 when nothing matches, so an unmatched
				// sub-article returns its own string.
				if ( nSAIndex > 0 )
				{
					var oSA1 = (StandardRoomArticleOccurrence) __Usual.ToObject(a.__GetElement(nSAIndex - 1));
					return oSA1.GetSubOrderString(c, a);
				}
			}
			return c;
		}

		public override bool Save() {
			global::SQLQuery c;

			if ( this.lNew )
			{
				// A new row takes its key from the sequence before the insert, so nID is already
				// set when the insert runs.
				c = new global::SQLQuery(oItem.Project.Connection, "SELECT nextval(?)", new __Array(new __Usual[] {
								"article_room_quantity_seq"}));
				if ( ! ( c.Success ) )
				{
					c.Close();
					return false;
				}
				nID = global::Library.Functions.FromDBToInt(c.FieldGet(1));
				c.Close();
				c = new global::SQLQuery(oItem.Project.Connection, "INSERT INTO article_std_room_quantity (quantity_id, room_id, article_id, quantity, comment, owner, priority, equipment_list_type_id) VALUES (?,?,?,?,?,?,?,?)", new __Array(new __Usual[] {
								nID,
				((DBRecord) this.oOccursIn).ID,
				this.Article.ID,
				this.nQuantity,
				this.cComment,
				this.cOwner,
				this.cPriority, oListType.Id}), new __Array(new __Usual[] {
								false,
								false,
								false,
								false,
								true,
								true,
								false,
								false}));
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
					c = new global::SQLQuery(oItem.Project.Connection, "DELETE FROM article_std_room_quantity WHERE quantity_id=?", new __Array(new __Usual[] {
									nID}));
					if ( ! ( c.Success ) )
					{
						c.Close();
						return false;
					}
					c.Close();
				}
				else {
					// The update leaves room_id and equipment_list_type_id unchanged, so only
					// article, quantity, comment, owner and priority can change.
					if ( this.lHasChanged )
					{
						c = new global::SQLQuery(this.oItem.Project.Connection, "UPDATE article_std_room_quantity SET article_id=?, quantity=?, comment=?, owner=?, priority=? WHERE quantity_id=?", new __Array(new __Usual[] {
										this.Article.ID,
										this.nQuantity,
										this.cComment,
										this.cOwner,
										this.cPriority,
										this.nID}), new __Array(new __Usual[] {
										false,
										false,
										true,
										true,
										true,
										false}));
						if ( ! ( c.Success ) )
						{
							c.Close();
							return false;
						}
						c.Close();
					}
				}
			}
			// These flags are cleared only after a successful statement, so a failed Save leaves
			// them set for another try. lDeleted is never cleared here.
			this.lNew = false;
			this.lHasChanged = false;
			return true;
		}

		/// <summary>
		/// Match test for AScan. It is true for an element whose ID equals the given ID and which
		/// is not itself a sub-article, and this also ends the recursion in GetSubOrderString.
		/// </summary>
		private sealed class MainArticleSearchBlock : Codeblock
		{
			private int nParentID;

			internal MainArticleSearchBlock(int nID) : base(1)
			{
				nParentID = nID;
			}

			public override __Usual Eval(params __Usual[] args)
			{
				object x = __Usual.ToObject(Codeblock._BlockArg(args, 0));
				return VulcanRTFuncs.Functions.IVarGet(x, "ID") == nParentID && ! (bool) VulcanRTFuncs.Functions.IVarGet(x, "SubArticle");
			}
		}

	}
}
