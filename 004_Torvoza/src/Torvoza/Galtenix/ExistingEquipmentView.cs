/*
 * Lists the project's existing equipment, loaded either in full from the project's
 * ExistingArticleManager or as a SearchManager query result. RefreshListView does the full load
 * when the show-all box is checked; Search runs the query and unchecks the box. Both paths put
 * records into aItems and let the base RefreshListView build the rows. The status bar part NO
 * shows listed over total, and the total always comes from the manager's GetNoItems. AddEA hands a
 * new record to the base Add, Properties opens ExistingArticleTabWindowWrapper, and both Drop and
 * the import command open ExistingArticleExcelImporterDialog. lAllowClose, shared by
 * RefreshListView and QueryClose, keeps the window open while a full load runs.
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

    public class ExistingEquipmentView : ListAndTabWindow
    {
        #region Fields

        protected ExistingArticleManager oManager;
        protected Vulcan.VO.CheckBox oCB;
        /// <summary>
        /// False only while RefreshListView runs; QueryClose refuses to close then.
        /// </summary>
        protected __Usual lAllowClose;
        #endregion

        /// <summary>
        /// The existing equipment of the project (oOwner, oProject): the search line, the "show all" check box (the
        /// list stays empty until it is checked or a search is made; the status bar shows listed/total), the list;
        /// an .xls file dropped on the window is imported.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public ExistingEquipmentView(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, a != null && a.Length > 1 ? a[1] : __Usual._NIL, false })
        {
            // The manager from the project supplies every total in the status bar and the full
            // load in RefreshListView.
            this.oManager = (ExistingArticleManager) this.oProject.ExistingArticleManager;
            this.lAllowClose = true;
            this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_EQUIPMENT");
            this.EnableStatusBar(true);
            this.oCB = new Vulcan.VO.CheckBox(this, 201, new Vulcan.VO.Point(0, 0), new Vulcan.VO.Dimension(200, 22), Torvoza.Galtenix.Language.Language.GetLang("LANG_SHOW_ALL"));
            // Docked at the top through the WinForms surface, so the box stays above the list when
            // the window is resized.
            this.oCB.Surface.Dock = System.Windows.Forms.DockStyle.Top;
            this.EnableDragDropClient(true);
            // The module's menu (MenuInit enables its items for the selection).
            this.oListView.ContextMenu = new ExistingArticleViewMenu(new __Usual(oProject), 3);
            // The list starts empty, so the count starts at 0 over the manager's total, for
            // example 0/250.
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { string.Concat("0/", VulcanRTFuncs.Functions.AsString(oManager.GetNoItems())), new __Symbol("NO") });
        }

        [ClipperCallingConvention(new string[] { })]
        public override void AddMenuCommand(params __Usual[] a)
        {
            this.AddEA();
        }

        /// <summary>
        /// Built from the project alone and handed to the base Add; AddMenuCommand reaches it
        /// through here.
        /// </summary>
        public virtual void AddEA()
        {
            Torvoza.Galtenix.Classes.ExistingArticle oEA;
            oEA = new Torvoza.Galtenix.Classes.ExistingArticle(new __Usual(oProject));

            base.Add(oEA);
        }

        /// <summary>
        /// Opens the equipment in its dialog (its details with its article and the room it is assigned to, its pictures
        /// and documents; OK saves it): the item after OK, null after cancel.
        /// </summary>
        public override Torvoza.Galtenix.Classes.DBRecord Properties(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            ExistingArticleTabWindowWrapper oDialog = new ExistingArticleTabWindowWrapper(this, oProject, (Torvoza.Galtenix.Classes.ExistingArticle) oItem, oItem.IsNew);
            oDialog.Show();
            // Any Result other than 1 counts as cancelled and gives null.
            return oDialog.Result == 1 ? oItem : null;
        }

        public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            int result;
            Torvoza.Galtenix.Classes.ExistingArticle oThis = (Torvoza.Galtenix.Classes.ExistingArticle) (oItem);
            // Records with at least one picture get image 1, and others, or an empty record, get
            // 99: ImageCount 3 gives 1, and ImageCount 0 gives 99.
            if ((!VulcanRTFuncs.Functions.Empty((oThis))) && ((((oThis).ImageCount) > 0)))
            {
                result = 1;
            }
            else
            {
                result = 99;
            }
            return (result);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual ExistingArticleExcelImporterDialog OpenExistingArticleImportFromExcel(params __Usual[] a)
        {
            ExistingArticleExcelImporterDialog result;
            // The same importer dialog as Drop, but with no file set in advance; this window is
            // both its owner and its third argument.
            ExistingArticleExcelImporterDialog oDialog = new ExistingArticleExcelImporterDialog((this), (this.oProject), this);
            oDialog.Show((3));
            result = (oDialog);
            return (result);
        }

        [ClipperCallingConvention(new string[] { "oME" })]
        public override __Usual MenuInit(params __Usual[] a)
        {
            __Usual c,
                  e = default;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }
            // The base items are set first; the rest only applies when the event's menu is an
            // ExistingArticleViewMenu, the type set as context menu in the constructor.
            base.MenuInit((e));
            if ((__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(e), "Menu")) != null) && ((VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(e), "Menu")), "_MENU"))))
            {
                _Menu i = (_Menu) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(e), "Menu"));
                // Items 1148, 1143 and 1293 are enabled for every selection count.
                if ((VulcanRTFuncs.Functions.IsInstanceOf(i, "EXISTINGARTICLEVIEWMENU")))
                {
                    ((Vulcan.VO.Menu) (i)).EnableItem((1148));
                    ((Vulcan.VO.Menu) (i)).EnableItem((1143));
                    ((Vulcan.VO.Menu) (i)).EnableItem((1293));
                    // With two or more rows selected, 1222, 1220 and 1221 are on and 1149 and 1142
                    // are off; with exactly one, all five are on; with none, all five are off. So
                    // with 3 rows selected, 1149 is off.
                    if ((SelectedCount) > 1)
                    {
                        ((Vulcan.VO.Menu) (i)).EnableItem((1222));
                        ((Vulcan.VO.Menu) (i)).EnableItem((1220));
                        ((Vulcan.VO.Menu) (i)).EnableItem((1221));
                        ((Vulcan.VO.Menu) (i)).DisableItem((1149));
                        ((Vulcan.VO.Menu) (i)).DisableItem((1142));
                    }
                    else
                    {
                        if ((SelectedCount) == 1)
                        {
                            ((Vulcan.VO.Menu) (i)).EnableItem((1222));
                            ((Vulcan.VO.Menu) (i)).EnableItem((1220));
                            ((Vulcan.VO.Menu) (i)).EnableItem((1221));
                            ((Vulcan.VO.Menu) (i)).EnableItem((1149));
                            ((Vulcan.VO.Menu) (i)).EnableItem((1142));
                        }
                        else
                        {
                            ((Vulcan.VO.Menu) (i)).DisableItem((1222));
                            ((Vulcan.VO.Menu) (i)).DisableItem((1149));
                            ((Vulcan.VO.Menu) (i)).DisableItem((1220));
                            ((Vulcan.VO.Menu) (i)).DisableItem((1221));
                            ((Vulcan.VO.Menu) (i)).DisableItem((1142));
                        }
                    }
                }
            }
            c = __Usual._NIL;
            return (c);
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ButtonClick(params __Usual[] a)
        {
            __Usual c,
                  e = default;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }
            // The base handler runs first for every button; only a click on the show-all box does
            // more.
            base.ButtonClick((e));
            if (__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(e), "Control")) == (oCB))
            {
                // Checking loads everything through RefreshListView. Unchecking resets the count
                // to 0 over the total and empties only the ListView, while aItems keeps its last
                // records.
                if (oCB.Checked)
                {
                    this.RefreshListView();
                }
                else
                {
                    VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { string.Concat("0/", VulcanRTFuncs.Functions.AsString(oManager.GetNoItems())), new __Symbol("NO") });
                    ((Vulcan.VO.ListView) this.ListView).DeleteAll();
                }
            }
            c = __Usual._NIL;
            return (c);
        }

        [ClipperCallingConvention(new string[] { "oDragEvent" })]
        public override __Usual Drop(params __Usual[] a)
        {
            __Usual c, e = default;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }
            int i;
            string l = "";
            // Only a drop of exactly one file is handled; an empty event, or zero or several
            // files, returns at once.
            if ((VulcanRTFuncs.Functions.Empty(e)))
            {
                c = __Usual._NIL;
                return (c);
            }
            i = (int) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(e), "FileCount");
            if ((((i == 1)?1:0)==0))
            {
                c = __Usual._NIL;
                return (c);
            }
            l = (string) (VulcanRTFuncs.Functions.__InternalSend(e, "FileName", new __Usual[] { 1 }));
            // The last three characters, upper-cased, must be XLS: book.xls and BOOK.XLS pass,
            // while book.xlsx gives LSX and is ignored.
            if ((VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.SubStr(l, (-3)))) != ("XLS"))
            {
                c = __Usual._NIL;
                return (c);
            }
            // The dropped file is set before Show, so the importer opens with it.
            ExistingArticleExcelImporterDialog oDialog = new ExistingArticleExcelImporterDialog(this, oProject, this);
            oDialog.SetFile((l));
            (oDialog).Show((3));
            c = __Usual._NIL;
            return (c);
        }

        [ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override __Usual GetListItemDesc(params __Usual[] a)
        {
            __Usual c,
                  e = default,
                  i = default;
            if (a != null && a.Length > 0)
            {
                e = a[0];
                if (a.Length > 1)
                {
                    i = a[1];
                }
            }
            // The descriptor gets the default name first and the item second, the reverse of this
            // method's own argument order.
            c = new __Usual(new ExistingArticleListItemDesc((i), (e)));
            return (c);
        }

        [ClipperCallingConvention(new string[] { "o" })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            __Usual c,
                  e = default;
            if (a != null && a.Length > 0)
            {
                e = a[0];
            }
            // Closing is refused while a full load runs; otherwise the base decides.
            if ((!((lAllowClose))))
            {
                c = false;
            }
            else
            {
                c = base.QueryClose((e));
            }
            return (c);
        }

        [ClipperCallingConvention(new string[] { })]
        public override void RefreshListView(params __Usual[] a)
        {
            // Blocks closing for the whole load; it is set back to true only at the end.
            this.lAllowClose = false;
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_LOADING_EXISTING_EQUIPMENT"), new __Symbol("SEARCHTEXT") });
            // ApplicationExec gives the event loop a turn between steps, and because events, a
            // close request among them, can be handled during the load, QueryClose must refuse
            // meanwhile.
            VulcanVOGUIClasses.Functions.ApplicationExec((1));
            this.Pointer = new Vulcan.VO.Pointer(5);
            // GetAll replaces aItems with the manager's records; the base RefreshListView then
            // builds the rows from aItems.
            aItems = oManager.GetAll();
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_FILLING_LIST"), new __Symbol("SEARCHTEXT") });
            this.Pointer = new Vulcan.VO.Pointer(6);
            base.RefreshListView();
            // After the fill, the count reads the number of listed rows over the manager's total.
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { string.Concat(VulcanRTFuncs.Functions.AsString(((Vulcan.VO.ListView) oListView).ItemCount), "/", VulcanRTFuncs.Functions.AsString(oManager.GetNoItems())), new __Symbol("NO") });
            VulcanVOGUIClasses.Functions.ApplicationExec((1));
            // The progress text in the SEARCHTEXT part is cleared once the load is done.
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { "", new __Symbol("SEARCHTEXT") });
            VulcanVOGUIClasses.Functions.ApplicationExec((1));
            this.lAllowClose = true;
        }

        /// <summary>
        /// Override of the base Search: cSearch is matched over the same ten columns as the
        /// picker's free search, ordered by article_name.
        /// </summary>
        public override void Search(string cSearch)
        {
            SQLQuery oSQL;
            SearchManager oSM = new SearchManager();
            // The same project-scoped SQL prefix as the picker dialog's: the quoted project number
            // with quotes doubled, then AND.
            string cSQL = global::Library.Functions.StringMerge("SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price "
                                         + " FROM article_existing_equipment e LEFT JOIN room r ON e.room_id=r.id LEFT JOIN article a USING (article_id) "
                                         + " WHERE project_id = %1 ", string.Concat("'", Convert.ToString((object) this.oProject.Number).Replace("'", "''"), "' AND "));
            Torvoza.Galtenix.Classes.ExistingArticle oTemp;
            __Array aEAs = new __Array(new __Usual[0]);

            this.oPointer = new Vulcan.VO.Pointer(5);
            // Unchecked first, so the box no longer claims the list shows everything; it stays
            // unchecked even when nothing is found.
            oCB.Checked = false;

            oSQL = oSM.GetSearch(cSQL, 0, new __Array(new __Usual[] {"article_name", "current_level_1", "registration_no", "status", "room_func_no", "arcitect_no", "article_func_no", "article_model", "manufacture", "supplier"}), cSearch, "article_name",
                this.oProject, this,
                null);

            // With no query result, the list, aItems and the status texts keep their old contents.
            if ((VulcanRTFuncs.Functions.Empty(oSQL)))
            {
                return;
            }
            while (!(((cSQLSelect) (oSQL)).EOF))
            {
                oTemp = new Torvoza.Galtenix.Classes.ExistingArticle(new __Usual(oProject), __Usual._NIL, new __Usual(oSQL));
                VulcanRTFuncs.Functions.AAdd(aEAs, (oTemp));
                ((cSQLSelect) (oSQL)).Skip(1);
            }
            ((cSQLSelect) (oSQL)).Close();
            // The hits replace aItems, so the list shows only them until the next load or search.
            this.aItems = aEAs;
            base.RefreshListView();
            // The hits message merges the search box text and the row count, left-padded to 60
            // characters; it reads oSLE, so it must run before the box is cleared below.
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { VulcanRTFuncs.Functions.PadL(global::Library.Functions.StringMergeArray(Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_HITS_RESULTS"), new __Array(new __Usual[] { ((Vulcan.VO.SingleLineEdit) oSLE).TextValue, ((Vulcan.VO.ListView) oListView).ItemCount })), 60),
                new __Symbol("SEARCHTEXT") });
            VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow) this).StatusBar, "SetText", new __Usual[] { string.Concat(VulcanRTFuncs.Functions.AsString(((Vulcan.VO.ListView) oListView).ItemCount), "/", VulcanRTFuncs.Functions.AsString(oManager.GetNoItems())), new __Symbol("NO") });
            oSLE.TextValue = "";
            this.oPointer = new Vulcan.VO.Pointer(6);
            oListView.SetFocus();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void ShowLog(params __Usual[] a)
        {
            // The manager's ShowLog is only called when a record comes back from the selection.
            Torvoza.Galtenix.Classes.ExistingArticle oEA = (Torvoza.Galtenix.Classes.ExistingArticle) (GetSelectedDBRecord());
            if ((oEA) != (null))
            {
                this.oManager.ShowLog(oEA);
            }
        }
    }
}
#pragma warning restore 1591
