extern alias Classes;
using System;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    public partial class Part004Tests
    {
        private static void Sql(Project project, string cSql, params __Usual[] aValues)
        {
            new SQLQuery(project.Connection, cSql, new __Array(aValues), false).Close();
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
    }
}
