using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary
{
	/// <summary>
	/// Decides which groups, elements and fields of a dynamic cache a window shows. ViewType names
	/// the article view the filter was made for.
	/// </summary>
	public interface IDynamicCacheFilter
	{
		string ViewType { get; }

		bool Include(WindowCacheObject oWC);
	}
}
