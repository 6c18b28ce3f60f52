/*
 * Shows a modal form for editing one offered article that the caller creates and passes in. The
 * constructor binds each input control to a field of that object through a shared item container.
 * The OK handler writes the control values back into the object before closing with result 1, so
 * after a result of 1 the caller reads its own object. Choosing a planned article goes around the
 * bindings and sets the article id, tender article and button text directly on the container's
 * item.
 */
using Library;

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using VulcanRTFuncs;

using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix
{
    public class NewOfferedArticleDialog : DialogWindow
    {
        /// <summary>
        /// Project that supplies the article chooser, the currency list and the tender article
        /// lookup.
        /// </summary>
        protected Project oProject;
        /// <summary>
        /// Holds the edited offered article as its Item; every input control below is bound through
        /// it.
        /// </summary>
        protected GUIElementDBItemContainer oContainer;
        protected GUIElementButton oArticleButton;

        /// <summary>
        /// The planned article (chosen with ChoosePlannedArticle) and the offered article's name, model,
        /// type, manufacturer, price, currency and comment, bound to oOfferedArticle; OK and Cancel.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oOfferedArticle" })]
        public NewOfferedArticleDialog(params __Usual[] a) : base(a != null && a.Length > 0 ? a[0] : __Usual._NIL)
        {
            // Arguments arrive in the order named by the attribute: owner at index 0, project at
            // 1, offered article at 2.
            this.oProject = (Project) __Usual.ToObject(a[1]);
            OfferedArticle oOfferedArticle = (OfferedArticle) __Usual.ToObject(a[2]);
            this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_OFFERED_ARTICLE");
            this.Size = new Dimension(420, 420);
            Dimension oSTE = new Dimension(250, 20);
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            this.oContainer = new GUIElementDBItemContainer();
            // The first argument matches the name of the ChoosePlannedArticle method. The button
            // shows TENDERARTICLENUMBER, and ChoosePlannedArticle sets its text directly.
            this.oArticleButton = new GUIElementButton("ChoosePlannedArticle", 0, "", __Usual._NIL, oSTE);
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"), this.oContainer.bindOnlyRead(this.oArticleButton, new __Symbol("TEXTVALUE"), new __Symbol("TENDERARTICLENUMBER")) });
            oDrawer.Add(new __Usual[] { "", new __Usual(new GUIElementButton("ClearChoosePlannedArticle", 0, Torvoza.Galtenix.Language.Language.GetLang("LANG_CLEAR"))) });
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), this.oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("NAME")) });
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL"), this.oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("MODELNAME")) });
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_TYPE"), this.oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("MODELNO")) });
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), this.oContainer.bind(new GUIElementText(new __Usual[] { oSTE }), new __Symbol("TEXTVALUE"), new __Symbol("FABRICATE")) });
            // Price uses a numeric control bound through VALUE rather than TEXTVALUE, formatted by
            // priceFieldSpec.
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE"), this.oContainer.bind(new GUIElementNumeric(__Usual._NIL, __Usual._NIL, new priceFieldSpec()), new __Symbol("VALUE"), new __Symbol("PRICE")) });
            // Currency choices come from the project's application data.
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_CURRENCY"), this.oContainer.bind(new GUIElementComboBox(this.oProject.AppData.Currencies, 4), new __Symbol("TEXTVALUE"), new __Symbol("CURRENCY")) });
            oDrawer.Add(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENT"), this.oContainer.bind(new GUIElementMultiLine(new __Array(new __Usual[] { 250, 4 }), 2), new __Symbol("TEXTVALUE"), new __Symbol("COMMENT")) });
            // Rows are laid out starting 10 pixels from the left edge, at the canvas height minus
            // 10.
            oDrawer.Draw(this, new Point(10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 10));
            // With canvas width W, OK spans W-180 to W-100 and Cancel spans W-90 to W-10, leaving
            // a 10 pixel gap and a 10 pixel right margin; each HyperLabel symbol names the method
            // the button runs.
            PushButton oOK = new PushButton(new __Usual[] { this, -1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 180, 10), new Dimension(80, 22) });
            oOK.HyperLabel = new HyperLabel(new __Symbol("OK"), Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"));
            oOK.Show();
            PushButton oCancel = new PushButton(new __Usual[] { this, -1, new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 90, 10), new Dimension(80, 22) });
            oCancel.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL"));
            oCancel.Show();
            // The item is assigned only after every control is bound, so each binding exists when
            // the container receives the article.
            this.oContainer.Item = oOfferedArticle;
        }

        /// <summary>
        /// Typed overload that wraps its arguments and forwards them to the params constructor in
        /// the same order.
        /// </summary>
        public NewOfferedArticleDialog(Window oOwner, Project oProject, OfferedArticle oOfferedArticle)
            : this(new __Usual(oOwner), new __Usual(oProject), new __Usual(oOfferedArticle))
        {
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void Cancel(params __Usual[] a)
        {
            // Closes with result 0 without saving bindings, so values typed into the controls are
            // not copied into the article.
            EndDialog(0);
            return;
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void ChoosePlannedArticle(params __Usual[] a)
        {
            // Lists only articles matching article_permission <= 2, and the chooser is shown
            // modally.
            ArticleChooseDialog oDlg = new ArticleChooseDialog(this, this.oProject, false, "article_permission <= 2");

            this.Pointer = new Pointer(6);
            oDlg.Show(3);
            this.Pointer = new Pointer(5);
            // Result 1 means the chooser was confirmed; an empty chosen item leaves everything
            // unchanged.
            if (oDlg.Result == 1)
            {
                Article oSelectedArticle = (Article) oDlg.ChoosenItem;
                if (!VulcanRTFuncs.Functions.Empty(new __Usual(oSelectedArticle)))
                {
                    OfferedArticle oNewOA = (OfferedArticle) this.oContainer.Item;
                    // Written straight into the container's item rather than through a binding, so
                    // it changes the passed object even if this dialog is later cancelled.
                    oNewOA.ArticleId = ((DBRecord) oSelectedArticle).ID;
                    oNewOA.TenderArticel = new TenderArticle(this.oProject, ((DBRecord) oSelectedArticle).ID, null, true);
                    this.oArticleButton.Control.TextValue = oSelectedArticle.ArticleNumber;
                }
            }
            this.Pointer = new Pointer(6);
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void ClearChoosePlannedArticle(params __Usual[] a)
        {
            // Resets the button's value and text only.
            this.oArticleButton.Control.Value = 0;
            this.oArticleButton.Control.TextValue = "";
            return;
        }

        public virtual OfferedArticle OfferedArticle
        {
            get
            {
                // Returns the same object the constructor received, holding whatever OK saved into
                // it.
                OfferedArticle oOfferedArt = (OfferedArticle) this.oContainer.Item;
                return oOfferedArt;
            }
        }

        [ClipperCallingConvention( new string[] { })]
        public virtual void OK(params __Usual[] a)
        {
            // Copies every bound control's value into the item first, then closes with result 1,
            // which callers test before accepting the article.
            this.oContainer._SaveBindings();
            EndDialog(1);
            return;
        }
    }
}
