using Library;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Dialog editing one offered article held in oContainer; result 1 means OK with bindings
    /// saved, 0 means cancelled.
    /// </summary>
    public class NewOfferedArticleDialog : DialogWindow
    {
        protected Project oProject;
        protected GUIElementDBItemContainer oContainer;
        protected GUIElementButton oArticleButton;

        [ClipperCallingConvention( new string[] { })]
        public virtual void Cancel(params __Usual[] a)
        {
            EndDialog(__Usual.ToObject(0));
            return;
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void ChoosePlannedArticle(params __Usual[] a)
        {
            // The filter string limits the choice to articles with article_permission of 2 or
            // lower.
            ArticleChooseDialog oDlg = new ArticleChooseDialog(this, this.oProject, false, "article_permission <= 2");

            this.Pointer = new Pointer( __Usual.ToObject(6));
            oDlg.Show(__Usual.ToObject(3));
            this.Pointer = new Pointer( __Usual.ToObject(5));
            // Only a result of 1 counts as a choice; any other result leaves the offered article
            // unchanged.
            if (oDlg.Result == __Usual.ToObject(1))
            {
                Article oSelectedArticle = (Article) oDlg.ChoosenItem;
                if (!VulcanRTFuncs.Functions.Empty(__Usual.ToObject(oSelectedArticle)))
                {
                    // The chosen article is written straight into the container's item, so the
                    // change stays on that object even if the dialog is later cancelled.
                    OfferedArticle oNewOA = (OfferedArticle) this.oContainer.Item;
                    oNewOA.ArticleID = ((DBRecord) oSelectedArticle).ID;
                    oNewOA.TenderArticel = new TenderArticle(__Usual.ToObject(this.oProject), __Usual.ToObject(((DBRecord) oSelectedArticle).ID), __Usual.ToObject(null), __Usual.ToObject(true));
                    this.oArticleButton.Control.TextValue = oSelectedArticle.ArticleNumber;
                }
            }
            this.Pointer = new Pointer( __Usual.ToObject(6));
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void ClearChoosePlannedArticle(params __Usual[] a)
        {
            this.oArticleButton.Control.Value = __Usual.ToObject(0);
            this.oArticleButton.Control.TextValue = __Usual.ToObject("");
            return;
        }

        public virtual OfferedArticle OfferedArticle
        {
            get
            {
                OfferedArticle oOfferedArt = (OfferedArticle) this.oContainer.Item;
                return oOfferedArt;
            }
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void OK(params __Usual[] a)
        {
            // Bindings must be saved before EndDialog so that the edited values reach the item the
            // caller reads.
            this.oContainer._SaveBindings();
            EndDialog(__Usual.ToObject(1));
            return;
        }
    }
}
