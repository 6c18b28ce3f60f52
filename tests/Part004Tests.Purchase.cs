extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;
using SWF = System.Windows.Forms;

namespace Galtenix.Tests
{
    public partial class Part004Tests
    {
        private static void Sql(Project project, string cSql, params __Usual[] aValues)
        {
            new SQLQuery(project.Connection, cSql, new __Array(aValues), false).Close();
        }

        /// <summary>
        /// C14: in the shown purchase module, the chosen tender's page adds the articles of rooms (its article list's
        /// add command opens the dialog of the equipment still to buy; the row ticked and OK) as tender articles named
        /// as the articles, and lists them.
        /// </summary>
        [Fact]
        public void PurchaseModuleAddsArticlesOfRoomsToTheChosenTender()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room room = NewRoom(project, unique);
            int nGroup = Insert(project, "INSERT INTO article_tender_structure (name, no) VALUES (?, 1) RETURNING level_id AS id", "Group " + unique);
            int nTender = Insert(project, "INSERT INTO tender (name, tender_no, project_id, tender_structure_id) VALUES (?, '1', 1, ?) RETURNING tender_id AS id", "Tender " + unique, nGroup);
            int nArticle = Insert(project, "INSERT INTO article (article_func_no, name, price, tender_id) VALUES (?, ?, 10, ?) RETURNING article_id AS id", unique, "Article " + unique, nGroup);
            Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 2) RETURNING quantity_id AS id", nArticle, room.ID);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.OpenPurchaseWindow();
                var view = (global::PurchaseViewWindow)window.GetModule("PURCHASE");
                Assert.NotEqual(IntPtr.Zero, view.TreeWindow.TreeView.Surface.Handle);
                Assert.True(view.TreeWindow.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Tender" + nTender)));
                var page = Assert.IsType<global::TenderOccurrenceSplitWindow>(view.TabWindow.OccurrenceSplitWindow).ArticleWin;
                Assert.Empty(page.Items);
                var menu = (global::_Menu)page.ListView.ContextMenu;
                page.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                var add = menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1207).Caption);
                Assert.True(add.Enabled);
                WhenDialogOpens(form =>
                {
                    var list = form.OwnedForms.SelectMany(AllControls).OfType<SWF.ListView>().Single(l => l.Items.Count > 0 && l.Items[0].Text == unique);
                    list.Items[0].Checked = true;
                    AllControls(form).OfType<SWF.Button>().First(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_OK")).PerformClick();
                });
                add.PerformClick();
                Assert.Equal(1, Insert(project, "SELECT count(*) AS id FROM tender_article WHERE tender_id=? AND article_id=? AND name=?", nTender, nArticle, "Article " + unique));
                var listed = (TenderOccurrenceAccumulated)__Usual.ToObject(Assert.Single(page.Items));
                Assert.Equal("Article " + unique, listed.TenderArticle.Name);
                Assert.Equal(1, page.ListView.ItemCount);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                foreach (string cSql in new[] { "DELETE FROM tender_occurrence WHERE tender_id=?", "DELETE FROM tender_article WHERE tender_id=?", "DELETE FROM tender WHERE tender_id=?" })
                    Sql(project, cSql, nTender);
                Sql(project, "DELETE FROM article_room_quantity WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM article WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM article_tender_structure WHERE level_id=?", nGroup);
                Sql(project, "DELETE FROM room WHERE id=?", room.ID);
                Sql(project, "DELETE FROM room_function_structure WHERE id=?", room.Level);
            }
        }

        /// <summary>
        /// C15: in the shown purchase module, choosing an offer in the tree shows its offered articles (the
        /// OFFEREDARTICLES page) with the price corrected by its price correction, and its details page.
        /// </summary>
        [Fact]
        public void PurchaseModuleShowsTheOfferedArticlesOfTheChosenOffer()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            int nGroup = Insert(project, "INSERT INTO article_tender_structure (name, no) VALUES (?, 1) RETURNING level_id AS id", "Group " + unique);
            int nTender = Insert(project, "INSERT INTO tender (name, tender_no, project_id, tender_structure_id) VALUES (?, '1', 1, ?) RETURNING tender_id AS id", "Tender " + unique, nGroup);
            int nArticle = Insert(project, "INSERT INTO article (article_func_no, name, price) VALUES (?, ?, 10) RETURNING article_id AS id", unique, "Article " + unique);
            Insert(project, "INSERT INTO tender_article (article_id, tender_id, name, price) VALUES (?, ?, ?, 10) RETURNING id", nArticle, nTender, "Tender article " + unique);
            int nSupplier = Insert(project, "INSERT INTO supplier (name) VALUES (?) RETURNING supplier_id AS id", "Supplier " + unique);
            Insert(project, "INSERT INTO offer (supplier_id, tender_id, no) VALUES (?, ?, 1) RETURNING offer_id AS id", nSupplier, nTender);
            int nOffered = Insert(project, "INSERT INTO offered_article (supplier_id, tender_id, article_id, article_name, price, currency) VALUES (?, ?, ?, ?, 8, 'NOK') RETURNING offered_article_id AS id", nSupplier, nTender, nArticle, "Offered " + unique);
            Insert(project, "INSERT INTO price_correction (offered_article_id, value, currency) VALUES (?, 2, 'NOK') RETURNING id", nOffered);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.OpenPurchaseWindow();
                var view = (global::PurchaseViewWindow)window.GetModule("PURCHASE");
                Assert.NotEqual(IntPtr.Zero, view.TreeWindow.TreeView.Surface.Handle);
                Assert.True(view.TreeWindow.TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol("Offer" + nTender + "Supplier" + nSupplier)));
                Assert.IsType<Offer>(view.TabWindow.Item);
                var offered = (OfferedArticle)__Usual.ToObject(Assert.Single(view.TabWindow.OfferedArticleWindow.Items));
                Assert.Equal(nOffered, offered.ID);
                Assert.Equal(10.0, (double)offered.CorrectedPrice);
                // The row's tender article (menu 1402) opens with its evaluation page: the offered articles with their
                // corrected price, the selected one's evaluation matrix below.
                var offers = view.TabWindow.OfferedArticleWindow;
                Assert.NotEqual(IntPtr.Zero, offers.ListView.Surface.Handle);
                offers.ListView.SelectItem(1);
                var menu = (global::_Menu)offers.ListView.ContextMenu;
                offers.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text == menu.HyperLabel(1402).Caption).PerformClick();
                var evaluation = SWF.Application.OpenForms.Cast<SWF.Form>().ToArray().SelectMany(f => new[] { f }.Concat(AllControls(f))).Where(c => !c.IsDisposed)
                    .Select(c => VulcanVOGUIClasses.Functions.__WCGetControlByHandle((int)c.Handle)).OfType<global::TenderArticleOfferedArticlesEvaluationWindow>().First();
                var evaluated = (OfferedArticle)__Usual.ToObject(Assert.Single(evaluation.OfferedArticleWindow.Items));
                Assert.Equal(nOffered, evaluated.ID);
                Assert.Equal(10.0, (double)evaluated.CorrectedPrice);
                Assert.Same(evaluated, Assert.IsType<global::OfferedArticleEvaluationMatrixWindow>(evaluation.EvaluationWindow).Item);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Sql(project, "DELETE FROM price_correction WHERE offered_article_id=?", nOffered);
                Sql(project, "DELETE FROM offered_article WHERE offered_article_id=?", nOffered);
                foreach (string cSql in new[] { "DELETE FROM offer WHERE tender_id=?", "DELETE FROM tender_article WHERE tender_id=?", "DELETE FROM tender WHERE tender_id=?" })
                    Sql(project, cSql, nTender);
                Sql(project, "DELETE FROM supplier WHERE supplier_id=?", nSupplier);
                Sql(project, "DELETE FROM article WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM article_tender_structure WHERE level_id=?", nGroup);
            }
        }

        /// <summary>
        /// C16: in the shown purchase module, choosing an agreement shows its occurrences (AgreementArticleSplitWindow),
        /// choosing its order shows the order's occurrence page and individuals page, where generating the individuals
        /// of the chosen article makes one per ordered piece.
        /// </summary>
        [Fact]
        public void PurchaseModuleShowsTheAgreementAndMakesTheOrdersIndividuals()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room room = NewRoom(project, unique);
            int nGroup = Insert(project, "INSERT INTO article_tender_structure (name, no) VALUES (?, 1) RETURNING level_id AS id", "Group " + unique);
            int nTender = Insert(project, "INSERT INTO tender (name, tender_no, project_id, tender_structure_id) VALUES (?, '1', 1, ?) RETURNING tender_id AS id", "Tender " + unique, nGroup);
            int nArticle = Insert(project, "INSERT INTO article (article_func_no, name, price) VALUES (?, ?, 10) RETURNING article_id AS id", unique, "Article " + unique);
            Insert(project, "INSERT INTO tender_article (article_id, tender_id, name, price) VALUES (?, ?, ?, 10) RETURNING id", nArticle, nTender, "Tender article " + unique);
            int nOccurrence = Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 2) RETURNING quantity_id AS id", nArticle, room.ID);
            Insert(project, "INSERT INTO tender_occurrence (occurrence_id, tender_id, room_id, quantity, quantity_option) VALUES (?, ?, ?, 2, 0) RETURNING id", nOccurrence, nTender, room.ID);
            int nSupplier = Insert(project, "INSERT INTO supplier (name) VALUES (?) RETURNING supplier_id AS id", "Supplier " + unique);
            Insert(project, "INSERT INTO offer (supplier_id, tender_id, no) VALUES (?, ?, 1) RETURNING offer_id AS id", nSupplier, nTender);
            int nOffered = Insert(project, "INSERT INTO offered_article (supplier_id, tender_id, article_id, article_name, price, currency) VALUES (?, ?, ?, ?, 8, 'NOK') RETURNING offered_article_id AS id", nSupplier, nTender, nArticle, "Offered " + unique);
            int nAgreement = Insert(project, "INSERT INTO agreement (tender_id, supplier_id, name, no) VALUES (?, ?, ?, '1') RETURNING agreement_id AS id", nTender, nSupplier, "Agreement " + unique);
            Insert(project, "INSERT INTO agreement_occurrence (occurrence_id, agreement_id, tender_id, quantity, quantity_option, room_id, offered_article_id) VALUES (?, ?, ?, 2, 0, ?, ?) RETURNING id", nOccurrence, nAgreement, nTender, room.ID, nOffered);
            int nOrder = Insert(project, "INSERT INTO tender_order (agreement_id, tender_id, name, no) VALUES (?, ?, ?, '1') RETURNING order_id AS id", nAgreement, nTender, "Order " + unique);
            Insert(project, "INSERT INTO order_occurrence (occurrence_id, agreement_id, order_id, tender_id, quantity, room_id, offered_article_id) VALUES (?, ?, ?, ?, 2, ?, ?) RETURNING id", nOccurrence, nAgreement, nOrder, nTender, room.ID, nOffered);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                window.OpenPurchaseWindow();
                var view = (global::PurchaseViewWindow)window.GetModule("PURCHASE");
                var tree = view.TreeWindow.TreeView;
                Assert.NotEqual(IntPtr.Zero, tree.Surface.Handle);
                Assert.True(tree.SelectItem(VulcanRTFuncs.Functions.String2Symbol(new Agreement(nAgreement, nSupplier, nTender, "1", "", project).StrId)));
                var agreementPage = Assert.IsType<Torvoza.Galtenix.Modules.Purchase.AgreementArticleSplitWindow>(view.TabWindow.OccurrenceSplitWindow);
                Assert.Single(agreementPage.ArticleWin.Items);
                var order = (Order)__Usual.ToObject(Assert.Single(((LevelItem)view.TabWindow.Item).Children));
                Assert.True(tree.SelectItem(VulcanRTFuncs.Functions.String2Symbol(order.StrId)));
                Assert.IsType<global::OrderOccurrenceSplitWindow>(view.TabWindow.OccurrenceSplitWindow);
                var individuals = view.TabWindow.IndividualWindow.ArticleWin;
                Assert.Single(individuals.Items);
                Assert.NotEqual(IntPtr.Zero, individuals.ListView.Surface.Handle);
                individuals.ListView.SelectItem(1);
                VulcanVOGUIClasses.Functions.DialogAnswer = 6;
                ((global::AggregatedIndividualWindow)individuals).GenerateIndividuals();
                Assert.Equal(2, Insert(project, "SELECT count(*) AS id FROM article_individual WHERE occurrence_id=?", nOccurrence));
            }
            finally
            {
                VulcanVOGUIClasses.Functions.DialogAnswer = 1;
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Sql(project, "DELETE FROM article_individual WHERE occurrence_id=?", nOccurrence);
                foreach (string cSql in new[] { "DELETE FROM order_occurrence WHERE tender_id=?", "DELETE FROM tender_order WHERE tender_id=?", "DELETE FROM agreement_occurrence WHERE tender_id=?", "DELETE FROM agreement WHERE tender_id=?", "DELETE FROM offered_article WHERE tender_id=?", "DELETE FROM offer WHERE tender_id=?", "DELETE FROM tender_occurrence WHERE tender_id=?", "DELETE FROM tender_article WHERE tender_id=?", "DELETE FROM tender WHERE tender_id=?" })
                    Sql(project, cSql, nTender);
                Sql(project, "DELETE FROM supplier WHERE supplier_id=?", nSupplier);
                Sql(project, "DELETE FROM article_room_quantity WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM article WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM article_tender_structure WHERE level_id=?", nGroup);
                Sql(project, "DELETE FROM room WHERE id=?", room.ID);
                Sql(project, "DELETE FROM room_function_structure WHERE id=?", room.Level);
            }
        }
    }
}
