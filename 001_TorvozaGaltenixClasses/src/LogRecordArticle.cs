/*
 * Builds a log row that also carries an article. Load first lets the base class read the shared
 * log columns, then builds an Article from the same query row, keyed by its article_id column, and
 * exposes it through the read-only Article property.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;
using Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordArticle : LogRecordNew
	{
		protected Article oArticle;

		#region Accessors
		public virtual Article Article
		{
			get { return oArticle; }
		}
		#endregion

		public LogRecordArticle(int nID, Project oProject, string cTableName, string cLogName)
			: base(nID, oProject, cTableName, cLogName)
		{
		}

		public override bool Load(SQLQuery oQuery)
		{
			base.Load(oQuery);
			oArticle = new Article(global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("article_id")), oProject, oQuery, true);

			return true;
		}
	}
}
