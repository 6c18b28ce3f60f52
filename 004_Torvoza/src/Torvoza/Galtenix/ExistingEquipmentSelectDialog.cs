/*
 * A modal picker over a project's existing equipment. The constructor builds a search line, a
 * four-column list and OK/Cancel buttons, and when it is given an article it fills the list at
 * once by calling Search with that article's number. Search builds the project-scoped SQL prefix,
 * hands it to SearchManager, turns each returned row into an ExistingArticle and replaces the list
 * items with them. Ok reads the list selection into oExistingArticle and ends with 1, while Cancel
 * ends with 0. Callers read the choice through the ExistingArticle property, and the
 * lEnterPressedOnSearch flag, set by Search and consumed by Ok, ties those two calls together.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using System;
    using System.Runtime.CompilerServices;

    using Vulcan;
    using Vulcan.Internal;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.Library;

    public class ExistingEquipmentSelectDialog : ResizableDialog
    {
        protected Torvoza.Galtenix.Classes.ExistingArticle oExistingArticle;
        protected ExistingEquipmentSelectDialogListWin oListWin;
        protected SearchSLE oSearchSLE;
        protected Torvoza.Galtenix.Classes.Project oProject;
        protected Torvoza.Galtenix.Classes.Article oArticle;
        protected Torvoza.Galtenix.Classes.Room oRoom;
        /// <summary>
        /// Set by Search when it is called with a control, and cleared by the next Ok, which then
        /// does nothing else; so one Ok that follows a search made from a control does not close
        /// the dialog.
        /// </summary>
        protected bool lEnterPressedOnSearch;

        /// <summary>
        /// The search box over the list of the project's existing equipment, OK/Cancel below. Given
        /// an article (oArticle), it starts with the equipment of that article not placed in a room.
        /// oRoom is the room the chosen equipment is meant for.
        /// </summary>
        public ExistingEquipmentSelectDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, object oArticle, object oRoom) : base(new __Usual(oOwner), "IDD_DEFDLG", true)
        {
            this.oProject = oProject;
            // The as casts give null for an argument of any other type, so the article-based start
            // search below runs only for a real Article.
            this.oArticle = oArticle as Torvoza.Galtenix.Classes.Article;
            this.oRoom = oRoom as Torvoza.Galtenix.Classes.Room;
            this.Caption = Language.Language.GetLang("LANG_EXISTING_EQUIPMENT");
            this.oSearchSLE = new SearchSLE(new __Usual[] { this, 101, new Vulcan.VO.Point(new __Usual[] { 10, 10 }), new Vulcan.VO.Dimension(new __Usual[] { 300, 22 }) });
            this.oListWin = new ExistingEquipmentSelectDialogListWin(new __Usual[] { this, new __Usual(oProject) });
            this.oListWin.AddSimpleColumn(Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 30, __Usual._NIL, 1);
            this.oListWin.AddSimpleColumn(Language.Language.GetLang("LANG_REGISTRATION_NO"), new __Symbol("RegistrationNo"), 12, __Usual._NIL, 1);
            this.oListWin.AddSimpleColumn(Language.Language.GetLang("LANG_ROOM"), new __Symbol("CurrentRoom"), 15, __Usual._NIL, 1);
            this.oListWin.AddSimpleColumn(Language.Language.GetLang("LANG_STATUS"), new __Symbol("Status"), 12, __Usual._NIL, 1);
            this.oListWin.BuildListView();
            this.oListWin.Origin = new Vulcan.VO.Point(new __Usual[] { 10, 40 });
            this.oListWin.Size = new Vulcan.VO.Dimension(new __Usual[] { 600, 300 });
            this.oListWin.Show();
            Vulcan.VO.PushButton oOK = new Vulcan.VO.PushButton(new __Usual[] { this, 1, new Vulcan.VO.Point(new __Usual[] { 440, 350 }), new Vulcan.VO.Dimension(new __Usual[] { 80, 24 }), Language.Language.GetLang("LANG_OK") });
            // The HyperLabel names OK and CANCEL match this dialog's Ok and Cancel methods.
            oOK.HyperLabel = new Vulcan.VO.HyperLabel(new __Usual[] { new __Symbol("OK"), Language.Language.GetLang("LANG_OK") });
            Vulcan.VO.PushButton oCancel = new Vulcan.VO.PushButton(new __Usual[] { this, 2, new Vulcan.VO.Point(new __Usual[] { 530, 350 }), new Vulcan.VO.Dimension(new __Usual[] { 80, 24 }), Language.Language.GetLang("LANG_CANCEL") });
            oCancel.HyperLabel = new Vulcan.VO.HyperLabel(new __Usual[] { new __Symbol("CANCEL"), Language.Language.GetLang("LANG_CANCEL") });
            this.Size = new Vulcan.VO.Dimension(new __Usual[] { 630, 420 });
            // The start search passes NIL as the control, so lEnterPressedOnSearch stays false,
            // and the article number as cArticleNo, which picks the article branch of Search.
            if (this.oArticle != null)
                this.Search(__Usual._NIL, this.oArticle.ArticleNumber);
        }

        #region Methods

        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(params __Usual[] a)
        {
            this.EndDialog(new __Usual[1] {0});
        }

        [ClipperCallingConvention(new string[] { "uControl", "cArticleNo" })]
        public virtual __Usual Search(params __Usual[] a)
        {
            __Usual c;
            __Usual e = default,
                  i = default;
            if (a != null && a.Length > 0)
            {
                e = a[0];
                if (a.Length > 1)
                {
                    i = a[1];
                }
            }
            SQLQuery l;
            SearchManager n;

            string o = "";
            string p = "";
            Torvoza.Galtenix.Classes.ExistingArticle r;
            __Array x = new __Array(new __Usual[0]);
            this.Pointer = new Vulcan.VO.Pointer(5);
            // The flag becomes true only when uControl is not empty; the constructor's NIL leaves
            // it false.
            this.lEnterPressedOnSearch = !((!VulcanRTFuncs.Functions.Empty(e))) ? false : true;

            p = (string) ((Vulcan.VO.SingleLineEdit) this.oSearchSLE).TextValue;
            // Fills %1 with the project number in single quotes, with inner quotes doubled,
            // followed by ' AND '. For number 12 the text ends in project_id = '12' AND, so it is
            // only a prefix when it reaches GetSearch.
            o = global::Library.Functions.StringMerge("SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price "
                                     + " FROM article_existing_equipment e LEFT JOIN room r ON e.room_id=r.id LEFT JOIN article a USING (article_id) "
                                     + " WHERE project_id = %1 ", string.Concat("'", Convert.ToString((object) this.oProject.Number).Replace("'", "''"), "' AND "));
            n = new SearchManager();
            // No article number: a search of the search box text over ten columns, ordered by
            // article_name.
            if (!((!VulcanRTFuncs.Functions.Empty(i))))
            {
                l = n.GetSearch((o), 0, (new __Array(new __Usual[] {"article_name", "current_level_1", "registration_no", "status", "room_func_no", "arcitect_no", "article_func_no", "article_model", "manufacture", "supplier"})), (p), "article_name", this.oProject, this,
                    ((null)));
            }
            else
            {
                // With an article number, only article_func_no is searched, using i as the search
                // text, and only rows whose joined room has no room_func_no are kept, including
                // equipment with no room at all through the LEFT JOIN; the search box text is not
                // used.
                o = string.Concat(o, "room_func_no IS NULL AND ");
                l = n.GetSearch((o), 2, (new __Array(new __Usual[] {"article_func_no"})), (string) (i), "article_name", this.oProject, this,
                    ((null)));
            }

            // An empty result leaves the list items as they were and does not move the focus.
            if ((VulcanRTFuncs.Functions.Empty(l)))
            {
                this.Pointer = new Vulcan.VO.Pointer(6);
                c = __Usual._NIL;
            }
            else
            {
                // Each row becomes an ExistingArticle built from the query's current row; Skip
                // moves on until EOF, and the query is closed before the items are replaced.
                while (!(((cSQLSelect) (l)).EOF))
                {
                    r = new Torvoza.Galtenix.Classes.ExistingArticle(new __Usual(oProject), __Usual._NIL, new __Usual(l));
                    VulcanRTFuncs.Functions.AAdd(x, (r));
                    ((cSQLSelect) l).Skip((1));
                }
                ((cSQLSelect)l).Close();
                ((DBRecordListWindowCommon)this.oListWin).Items = x;
                this.Pointer = new Vulcan.VO.Pointer(6);
                if (VulcanRTFuncs.Functions.ALen(x) != 0)
                {
                    ((ListWindowCommon)this.oListWin).SetFocus();
                }
                else
                {
                    ((Vulcan.VO.Control)this.oSearchSLE).SetFocus();
                }
                c = __Usual._NIL;
            }
            return (c);
        }
        #endregion

        #region Access
        public virtual Torvoza.Galtenix.Classes.ExistingArticle ExistingArticle
        {
            get
            {
                // Null until Ok has run; Ok writes it before any check, so it can hold a record
                // from an Ok that did not end the dialog.
                Torvoza.Galtenix.Classes.ExistingArticle result = this.oExistingArticle;
                return (result);
            }
        }
        #endregion

        [ClipperCallingConvention(new string[] { })]
        public virtual void Ok(params __Usual[] a)
        {
            this.oExistingArticle = (Torvoza.Galtenix.Classes.ExistingArticle)(object)((DBRecordListWindowCommon)this.oListWin).GetSelectedDBRecord();
            // An Ok right after a search made with a control only clears the flag and keeps the
            // dialog open.
            if ((this.lEnterPressedOnSearch))
            {
                this.lEnterPressedOnSearch = false;
            }
            else
            {
                // With no selection, the user is asked whether to abort: yes ends through Cancel
                // with 0, and no leaves the dialog open for another choice.
                if ((VulcanRTFuncs.Functions.Empty(oExistingArticle)))
                {
                    if ((global::Library.Functions.YesNoBox((Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING")), (Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_ITEMS_SELECTED_DO_YOU_WANT_TO_ABORT")), this)))
                    {
                        this.Cancel();
                    }
                }
                else
                {
                    this.EndDialog(new __Usual[1] {1});
                }
            }
        }
    }
}
#pragma warning restore 1591
