/*
 * A cache filter named "article_view" whose SetItem stores whatever item it is given and always
 * reports acceptance.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Caching
{
    public class ArticleViewFilter : DynamicCacheFilter
    {
        public ArticleViewFilter(Project oProject) : base(oProject, "article_view")
        {
        }

        public sealed override bool SetItem(DBItem oItem)
        {
            this.oItem = oItem;
            return true;
        }

    }
}
