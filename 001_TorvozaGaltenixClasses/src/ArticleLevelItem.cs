/*
 * Wraps an Article as a leaf of the article level tree. It is keyed by "Article" plus its id and
 * placed under the level node keyed "ArticleLevel" plus nParentID. Label and DBItem both read the
 * Article assigned through the Article property, so that property has to be set before either is
 * used.
 */
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;

using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class ArticleLevelItem : Torvoza.Galtenix.Classes.LevelItemDBItemWrapper
    {
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "nId", "cName", "oProject", "nParentID" })]
        public ArticleLevelItem(params __Usual[] a) : base(a)
        {
        }

        protected Article oArticle;
        public virtual Article Article
        {
            get
            {
                Article result = this.oArticle;
                return result;
            }
            set
            {
                this.oArticle = value;
            }
        }
        public override bool Save()
        {
            bool result = false;
            return result;
        }
        public override object DBItem
        {
        	
            get
            {
                object result = this.oArticle;
                return result;
            }
        }
        public override string Label
        {
        	
            get
            {
                // oArticle is dereferenced without a check, so reading Label before an Article is
                // assigned throws.
                string result = this.oArticle.ArticleNumber + " - " + this.oArticle.Name;
                return result;
            }
        }
        public override bool Load(global::SQLQuery oQuery)
        {
            bool result = false;
            return result;
        }
        public override string ParentStrId
        {
        	
            get
            {
                // Unlike ArticleLevel there is no fallback to the root key; nParentID 0 gives
                // "ArticleLevel0".
                string result = "ArticleLevel" + VulcanRTFuncs.Functions.AsString(this.nParentID);
                return result;
            }
        }
        public override string StrId
        {
        	
            get
            {
                string result = "Article" + VulcanRTFuncs.Functions.AsString(this.nID);
                return result;
            }
        }
    }
}
