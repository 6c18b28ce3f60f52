using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.GUI
{
    /// <summary>
    /// The core pane of the article window (ArticleWindow): the article's number (the database
    /// numbers articles, so it is shown read-only), its name (edit), its responsibility, and an
    /// info line with who changed it last and when. FillData shows an article, Save writes a
    /// changed name back and saves it, UpdateLastChanged refreshes the
    /// info line; the yellow note is laid over the info line (HideInfo/ShowInfo). The NS3420 page
    /// offers its text as the article name (Get/SetArticleName). (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ArticleCoreWindow : DataWindow
    {
        protected Project oProject;
        protected Article oArticle;
        protected FixedText oNumberLabel;
        protected SingleLineEdit oNumberSLE;
        protected FixedText oNameLabel;
        protected SingleLineEdit oNameSLE;
        protected FixedText oResponsibilityLabel;
        protected FixedText oResponsibilityText;
        protected FixedText oInfoText;
        protected bool lReadOnly;

        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public ArticleCoreWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            // the canvas of the article window's pane (130 high) the rows are placed in, from its bottom (y up)
            this.Form.ClientSize = new System.Drawing.Size(600, 130);
            oNumberLabel = new FixedText(new __Usual[] { this, 101, new Point(new __Usual[] { 10, 110 }), new Dimension(new __Usual[] { 110, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO") });
            oNumberSLE = new SingleLineEdit(new __Usual[] { this, 102, new Point(new __Usual[] { 125, 110 }), new Dimension(new __Usual[] { 150, 20 }) });
            oNumberSLE.ReadOnly = true;
            oNameLabel = new FixedText(new __Usual[] { this, 103, new Point(new __Usual[] { 10, 85 }), new Dimension(new __Usual[] { 110, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") });
            oNameSLE = new SingleLineEdit(new __Usual[] { this, 104, new Point(new __Usual[] { 125, 85 }), new Dimension(new __Usual[] { 400, 20 }) });
            oResponsibilityLabel = new FixedText(new __Usual[] { this, 105, new Point(new __Usual[] { 10, 60 }), new Dimension(new __Usual[] { 110, 20 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_RESPONSIBILITY") });
            oResponsibilityText = new FixedText(new __Usual[] { this, 106, new Point(new __Usual[] { 125, 60 }), new Dimension(new __Usual[] { 400, 20 }), "" });
            oInfoText = new FixedText(new __Usual[] { this, 107, new Point(new __Usual[] { 10, 10 }), new Dimension(new __Usual[] { 515, 40 }), "" });
        }

        public virtual Article Article
        {
            get { return oArticle; }
        }

        /// <summary>Shows oArticle's number, name, responsibility and last change.</summary>
        public virtual void FillData(Article oArticle)
        {
            this.oArticle = oArticle;
            if (oArticle == null)
            {
                oNumberSLE.TextValue = "";
                oNameSLE.TextValue = "";
                oResponsibilityText.TextValue = "";
                oInfoText.TextValue = "";
                return;
            }
            oNumberSLE.TextValue = oArticle.ArticleNumber;
            oNameSLE.TextValue = oArticle.Name;
            oResponsibilityText.TextValue = oArticle.Responsibility;
            UpdateLastChanged();
        }

        /// <summary>Shows who changed the article last and when.</summary>
        public virtual void UpdateLastChanged()
        {
            if (oArticle == null)
            {
                oInfoText.TextValue = "";
                return;
            }
            oInfoText.TextValue = Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGED") + ": " + oArticle.Changed + " " + oArticle.ChangedBy;
        }

        public virtual void SetReadOnly(bool lValue)
        {
            lReadOnly = lValue;
            oNameSLE.ReadOnly = lValue;
        }

        /// <summary>Hides the info line (the yellow note is shown over it).</summary>
        public virtual void HideInfo()
        {
            oInfoText.Hide();
        }

        public virtual void ShowInfo()
        {
            oInfoText.Show();
        }

        /// <summary>A name typed in is reported to the article window's Edited (filling it is not: its Load clears that after FillData).</summary>
        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual EditChange(params __Usual[] a)
        {
            VulcanRTFuncs.Functions.Send(Owner, new __Symbol("EDITED"));
            return base.EditChange(a);
        }

        public virtual string GetArticleName()
        {
            return oNameSLE.TextValue;
        }

        public virtual void SetArticleName(string cName)
        {
            oNameSLE.TextValue = cName;
        }

        /// <summary>Writes a changed name to the article and saves it; true when nothing had to be saved.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool Save(params __Usual[] a)
        {
            if (oArticle == null || lReadOnly)
                return true;
            if (global::Library.Functions.StrEquals(oNameSLE.TextValue, oArticle.Name))
                return true;
            oArticle.Name = oNameSLE.TextValue;
            bool lOk = oArticle.Save();
            UpdateLastChanged();
            return lOk;
        }
    }
}
