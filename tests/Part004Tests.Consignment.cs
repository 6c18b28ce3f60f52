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
        /// <summary>
        /// C17: the shell's consignment entry opens the consignment module, which lists the locked orders; choosing
        /// one shows its consignment page: its article, and the article's equipment, whose context menu sets a status
        /// (the equipment is received with the ordered quantity).
        /// </summary>
        [Fact]
        public void ConsignmentModuleShowsTheChosenOrdersConsignment()
        {
            AppData appData;
            Project project = OpenProject("1", out appData);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            Room room = NewRoom(project, unique);
            int nTender = Insert(project, "INSERT INTO tender (name, tender_no, project_id) VALUES (?, '1', 1) RETURNING tender_id AS id", "Tender " + unique);
            int nArticle = Insert(project, "INSERT INTO article (article_func_no, name, price) VALUES (?, ?, 10) RETURNING article_id AS id", unique, "Article " + unique);
            Insert(project, "INSERT INTO tender_article (article_id, tender_id, name, price) VALUES (?, ?, ?, 10) RETURNING id", nArticle, nTender, "Tender article " + unique);
            int nOccurrence = Insert(project, "INSERT INTO article_room_quantity (article_id, room_id, quantity) VALUES (?, ?, 2) RETURNING quantity_id AS id", nArticle, room.ID);
            int nSupplier = Insert(project, "INSERT INTO supplier (name) VALUES (?) RETURNING supplier_id AS id", "Supplier " + unique);
            Insert(project, "INSERT INTO offer (supplier_id, tender_id, no) VALUES (?, ?, 1) RETURNING offer_id AS id", nSupplier, nTender);
            int nOffered = Insert(project, "INSERT INTO offered_article (supplier_id, tender_id, article_id, article_name, price, currency) VALUES (?, ?, ?, ?, 8, 'NOK') RETURNING offered_article_id AS id", nSupplier, nTender, nArticle, "Offered " + unique);
            int nAgreement = Insert(project, "INSERT INTO agreement (tender_id, supplier_id, name, no) VALUES (?, ?, ?, '1') RETURNING agreement_id AS id", nTender, nSupplier, "Agreement " + unique);
            Insert(project, "INSERT INTO agreement_occurrence (occurrence_id, agreement_id, tender_id, quantity, quantity_option, room_id, offered_article_id) VALUES (?, ?, ?, 2, 0, ?, ?) RETURNING id", nOccurrence, nAgreement, nTender, room.ID, nOffered);
            int nOrder = Insert(project, "INSERT INTO tender_order (agreement_id, tender_id, name, no, locked) VALUES (?, ?, ?, '1', true) RETURNING order_id AS id", nAgreement, nTender, "Order " + unique);
            Insert(project, "INSERT INTO order_occurrence (occurrence_id, agreement_id, order_id, tender_id, quantity, room_id, offered_article_id) VALUES (?, ?, ?, ?, 2, ?, ?) RETURNING id", nOccurrence, nAgreement, nOrder, nTender, room.ID, nOffered);
            int nStatus = Insert(project, "INSERT INTO consignation_equipment_status_option (position, status) VALUES (1, ?) RETURNING id", "Delivered " + unique);
            var window = ProjectWindowBehindTheLogin(appData, project);
            try
            {
                window.OnOpen();
                var eFlags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                // The welcome panel's button (the shell is not shown, so it is clicked as its click event).
                var button = AllControls(window.Form).OfType<SWF.Button>().Single(b => b.Text == Torvoza.Galtenix.Language.Language.GetLang("LANG_CONSIGNATION"));
                typeof(SWF.Button).GetMethod("OnClick", eFlags).Invoke(button, new object[] { EventArgs.Empty });
                var view = Assert.IsType<global::ConsignationViewWindow>(window.GetModule("CONSIGNATION"));
                var orders = view.OrderWindow;
                Assert.NotEqual(IntPtr.Zero, orders.ListView.Surface.Handle);
                int nRow = 1 + orders.Items.Cast<__Usual>().ToList().FindIndex(u => ((Order)__Usual.ToObject(u)).ID == nOrder);
                Assert.True(nRow > 0);
                orders.ListView.SelectItem(nRow);
                Assert.IsType<global::Torvoza.Galtenix.Classes.ConsignationOccurrenceSplitWindow>(view.TabWindow.OccurrenceSplitWindow);
                Assert.Equal(nOrder, ((Order)view.TabWindow.Item).ID);
                // The page lists the order's article; choosing it lists its equipment in the room.
                var split = view.TabWindow.OccurrenceSplitWindow;
                var articles = (global::ConsignationArticleWindow)__Usual.ToObject(split.GetPaneClient(1));
                var equipment = (global::Torvoza.Galtenix.Classes.ConsignationEquipmentWindow)__Usual.ToObject(split.GetPaneClient(2));
                Assert.NotEqual(IntPtr.Zero, articles.ListView.Surface.Handle);
                Assert.NotEqual(IntPtr.Zero, equipment.ListView.Surface.Handle);
                var article = Assert.IsType<ConsignationOrderEquipmentAccumulated>(__Usual.ToObject(Assert.Single(articles.Items.Cast<__Usual>())));
                Assert.Equal(nOffered, article.OfferedArticle.ID);
                Assert.Equal(2, article.OrderedQuantity);
                articles.ListView.SelectItem(1);
                var row = Assert.IsType<ConsignationOrderEquipment>(__Usual.ToObject(Assert.Single(equipment.Items.Cast<__Usual>())));
                Assert.Equal(room.ID, row.Room.ID);
                Assert.False(row.Received);
                // The equipment's context menu sets the status: the row is received with the ordered quantity.
                equipment.ListView.SelectItem(1);
                var menu = (global::_Menu)equipment.ListView.ContextMenu;
                equipment.MenuInit(new Vulcan.VO.MenuInitEvent { Menu = new __Usual(menu) });
                string cStatusItem = Torvoza.Galtenix.Language.Language.GetLang("LANG_SET_STATUS_TO") + ": Delivered " + unique + "\t";
                menu.Items.Cast<SWF.ToolStripItem>().Single(i => i.Text.StartsWith(cStatusItem)).PerformClick();
                var q = new SQLQuery(project.Connection, "SELECT quantity, status FROM consignation_equipment WHERE occurrence_id=?", new __Array(new __Usual[] { nOccurrence }));
                Assert.Equal(2, q.FieldGetIntByName("quantity"));
                Assert.Equal("Delivered " + unique, (string)q.FieldGetByName("status"));
                q.Close();
                Assert.Equal("Delivered " + unique, ((ConsignationOrderEquipmentAccumulated)__Usual.ToObject(articles.Items.Cast<__Usual>().Single())).CommonStatus);
            }
            finally
            {
                window.Close();
                window.Form.Close();
                VulcanVOGUIClasses.Functions.SuppressDialogs = false;
                Sql(project, "DELETE FROM consignation_equipment WHERE occurrence_id=?", nOccurrence);
                Sql(project, "DELETE FROM consignation_equipment_status_option WHERE id=?", nStatus);
                foreach (string cSql in new[] { "DELETE FROM order_occurrence WHERE tender_id=?", "DELETE FROM tender_order WHERE tender_id=?", "DELETE FROM agreement_occurrence WHERE tender_id=?", "DELETE FROM agreement WHERE tender_id=?", "DELETE FROM offered_article WHERE tender_id=?", "DELETE FROM offer WHERE tender_id=?", "DELETE FROM tender_article WHERE tender_id=?", "DELETE FROM tender WHERE tender_id=?" })
                    Sql(project, cSql, nTender);
                Sql(project, "DELETE FROM supplier WHERE supplier_id=?", nSupplier);
                Sql(project, "DELETE FROM article_room_quantity WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM article WHERE article_id=?", nArticle);
                Sql(project, "DELETE FROM room WHERE id=?", room.ID);
                Sql(project, "DELETE FROM room_function_structure WHERE id=?", room.Level);
            }
        }
    }
}
