using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public partial class ArticleLevel
    {
        /// <summary>The factory of the level's child levels (ArticleLevelItemFactory: a new article level under the level).</summary>
        public override LevelItemFactory Factory
        {
            get
            {
                return oFactory ?? (oFactory = new ArticleLevelItemFactory(new __Usual(oProject)));
            }
            set
            {
                oFactory = value;
            }
        }
    }

    public partial class ArticleLevelTopItem
    {
        /// <summary>The factory of the top levels (ArticleLevelItemFactory: a new article level with no parent).</summary>
        public override LevelItemFactory Factory
        {
            get
            {
                return oFactory ?? (oFactory = new ArticleLevelItemFactory(new __Usual(oProject)));
            }
            set
            {
                oFactory = value;
            }
        }
    }
}
