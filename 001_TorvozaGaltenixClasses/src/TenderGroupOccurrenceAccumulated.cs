/*
 * Holds an article's occurrence in a tender group with quantities and an optional offered article,
 * kept only in memory. Name and ArticleNumber prefer the article and fall back to the offered
 * article. Save writes to the database only for a deleted occurrence, clearing the article's
 * tender link.
 */
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderGroupOccurrenceAccumulated : Occurrence
	{
		protected int nQuantity;
		protected int nGrossQuantity;
		protected OfferedArticle oOfferedArticle;

        /// <summary>
        /// Passes null as the third base argument.
        /// </summary>
        public TenderGroupOccurrenceAccumulated(DBItem oItem, DBItem oOccursIn, Project oProject)
            : base(oItem, oOccursIn, null, oProject)
        {
		}

		/// <summary>
		/// Reads the named access from the article. It returns "" when the item is not an ARTICLE,
		/// and also "" with a debug message when the article has no such access.
		/// </summary>
		public virtual Vulcan.__Usual GetArticleAttribute(Vulcan.__Symbol symAccess)
		{
			Vulcan.__Usual result;
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(this.oItem), "ARTICLE"))
			{
				if (VulcanRTFuncs.Functions.IsAccess(this.oItem, (string)symAccess))
				{
					result = VulcanRTFuncs.Functions.IVarGet(this.oItem, (string)symAccess);
				}
				else
				{
					global::Library.Functions.DebugOutput(new Vulcan.__Usual[]
					{
						"ERROR: no access in article: ",
						symAccess
					});
					result = "";
				}
			}
			else
			{
				result = "";
			}
			return result;
		}

		/// <summary>
		/// The item's name, else the offered article's name, else "".
		/// </summary>
		public override string Name
		{
			get
			{
				string result;
				if (!VulcanRTFuncs.Functions.Empty(this.oItem))
				{
					result = this.oItem.Name;
				}
				else if (!VulcanRTFuncs.Functions.Empty(this.oOfferedArticle))
				{
					result = this.oOfferedArticle.Name;
				}
				else
				{
					result = "";
				}
				return result;
			}
		}

		/// <summary>
		/// Reads nothing from the query and always reports failure.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			bool result = false;
			return result;
		}

		public virtual Article Article
		{
			get
			{
				Article result = (Article)oItem;
				return result;
			}
		}

		/// <summary>
		/// Article number from the item, else from the offered article, else "".
		/// </summary>
		public virtual string ArticleNumber
		{
			get
			{
				string result;
				if (!VulcanRTFuncs.Functions.Empty(this.Article))
				{
					result = this.Article.ArticleNumber;
				}
				else if (!VulcanRTFuncs.Functions.Empty(this.oOfferedArticle))
				{

					result = this.oOfferedArticle.ArticleNumber;
				}
				else
				{
					result = "";
				}
				return result;
			}
		}

		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				OfferedArticle result = this.oOfferedArticle;
				return result;
			}
			set
			{
				this.oOfferedArticle = value;
			}
		}

		public virtual int GrossQuantity
		{
			get
			{
				int result = this.nGrossQuantity;
				return result;
			}
			set
			{
				// Both quantity setters only assign on a change, and nothing else happens, so no
				// save is triggered.
				if (value != this.nGrossQuantity)
				{
					this.nGrossQuantity = value;
				}
			}
		}

		public virtual int Quantity
		{
			get
			{
				int result = this.nQuantity;
				return result;
			}
			set
			{
				if (value != this.nQuantity)
				{
					this.nQuantity = value;
				}
			}
		}

		/// <summary>
		/// For a deleted occurrence, sets tender_id to 0 on this article and returns the update's
		/// success. Otherwise it returns true without any database write.
		/// </summary>
		public override bool Save()
		{
			bool result;
			if (this.lDeleted)
			{
				SQLQuery SQLQuery = new SQLQuery(this.oProject.Connection, "UPDATE article SET tender_id=? WHERE article_id=?", new Vulcan.__Array(new Vulcan.__Usual[]
				{
					0,
					this.Article.ID
				}), true);
				bool success = SQLQuery.Success;
				SQLQuery.Close();
				result = success;
			}
			else
			{
				result = true;
			}
			return result;
		}
	}
}
