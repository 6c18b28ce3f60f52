using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Common base for database items that have an id, name, number and an image stored in another
	/// table.
	/// </summary>
	public abstract class SpatialDbItem  : DbItem
	{
		/// <summary>
		/// PK ID, i.e. room.roomid, article.article_id
		/// </summary>
		public abstract int Id { get; }

		public abstract string Name { get; set; }

		public abstract string Number { get; }

		/// <summary>
		/// database table where the image is stored
		/// </summary>
		public abstract string ImageTable { get; }

		/// <summary>
		/// pk id name in database, i.e. room.roomid, article.article_id
		/// </summary>
		public abstract string ImageTableIdAttrib { get; }
	}
}
