/*
 * Exercises rooms, articles, equipment lists, logs, systems and tender chains against the test
 * database opened through OpenProject("1"). Each test saves through the classes and then checks
 * the rows with raw SQLQuery reads. Every test builds its names from an eight-character GUID
 * suffix and hangs its rooms under a new RoomLevel numbered randomly from 1000 to 999998, so
 * repeated runs against one database do not collide. SQLQuery binds its ? placeholders from an
 * __Array of __Usual values, is read through FieldGet(1) or FieldGetStringByName, and is closed
 * after reading.
 */
extern alias Classes;
using System;
using Classes::Torvoza.Galtenix.Classes;
using Vulcan;
using Xunit;
using static Galtenix.Tests.Part004Tests;
using EquipmentListType = Torvoza.Galtenix.Classes.EquipmentListType;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    public class Part001Tests
    {
        [Fact]
        public void ReadOnlyRoomRightsRefuseEditing()
        {
            // Rights 3 = read: reading passes, editing (1) does not; 0 in the row means none (4).
            var user = new User("reader", 2, 3, 0, 4, 4, 4, 4, 4, 4, 4, "");
            Assert.False(user.HasPermission(PermissionEntryType.EROOM, 1));
            Assert.True(user.HasPermission(PermissionEntryType.EROOM, 3));
            // Article rights are 0 in the row and read as 4, so even a read (3) is refused.
            Assert.False(user.HasPermission(PermissionEntryType.EARTICLE, 3));
        }

        [Fact]
        public void RoomCreatedSavedLoadedCopiedAndMarkedExpired()
        {
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Id 0 makes a new level that Save inserts, and the rooms of this test are created
            // under it.
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            Room room = Room.Create(level);
            Assert.NotNull(room);
            room.Name = "Room " + unique;
            Assert.True(room.Save(), "room");

            // A second instance is read by ID, so its name comes from the database, not from room.
            var loaded = new Room(room.ID, project);
            Assert.Equal("Room " + unique, loaded.Name);
            // A newly saved room is not marked.
            Assert.False(loaded.IsMarked);

            // The copy gets the original's requirements (RFP data, a field saved as the data sheet saves it) through copy_rfp.
            var oFlag = new FlagCache(null, "Flag", "F" + unique, true, 1, "");
            GroupElementCache oGE = oFlag.NewGroup().NewGroupElement();
            oGE.aFields = oGE.aFields ?? new __Array();
            FieldCache oField = oGE.NewField();
            oField.FieldNo = "1";
            oField.Type = "C";
            // The manager's Item is the room, so the requirement is stored against room.ID.
            DynamicFieldData need = new RFPFieldDataManager(project) { Item = room }.Create(oField);
            need.Value = "Need " + unique;
            Assert.True(need.Save(), "requirement");
            Room copy = Room.Create(level);
            // Copies the RFP rows of the room with that id onto copy, and the query below reads
            // them under copy.ID and the flag number.
            Assert.True(copy.CopyRFPFrom(room.ID));
            var q = new SQLQuery(project.Connection, "SELECT text_data FROM rfp_data_room WHERE room=? AND flag_no=?", new __Array(new __Usual[] { copy.ID, oFlag.FlagNo }));
            // EOF means no row came back, and null then fails the comparison.
            Assert.Equal("Need " + unique, q.EOF ? null : q.FieldGetStringByName("text_data"));
            q.Close();
            // The requirement deleted and saved stays deleted at the next save; a new one deleted before its save is not written.
            Func<long> needRows = () => { var c = new SQLQuery(project.Connection, "SELECT count(*) FROM rfp_data_room WHERE room=? AND flag_no=?", new __Array(new __Usual[] { room.ID, oFlag.FlagNo })); long n = (long)c.FieldGet(1); c.Close(); return n; };
            need.Delete();
            Assert.True(need.Save());
            // A second save after the delete still succeeds and brings no row back.
            Assert.True(need.Save());
            Assert.Equal(0L, needRows());
            DynamicFieldData unsaved = new RFPFieldDataManager(project) { Item = room }.Create(oField);
            unsaved.Value = "Unsaved " + unique;
            unsaved.Delete();
            Assert.True(unsaved.Save());
            Assert.Equal(0L, needRows());

            // Marked through the loaded instance, and the fresh Room below shows the mark was
            // stored, not just set in memory.
            loaded.Mark("expired by test");
            Assert.True(loaded.IsMarked);
            Assert.True(new Room(room.ID, project).IsMarked);
        }

        [Fact]
        public void FunctionProgramNoteEmptiedAndTypedAgainIsKept()
        {
            // A level's element note saved, then emptied and typed again before the next save, is kept with the new text.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            GroupElementCache oGE = new FlagCache(null, "Flag", "F" + unique, true, 1, "").NewGroup().NewGroupElement();
            FunctionProgramElementNote note = level.NewFunctionProgramElementNote(oGE);
            note.Note = "First " + unique;
            Assert.True(note.Save(), "insert");
            note.Note = "";
            // The empty value in between must not turn the save into a delete, and the query
            // checks that the row holds the second text.
            note.Note = "Second " + unique;
            Assert.True(note.Save(), "update");
            // The level is new, so its id finds only this note.
            var q = new SQLQuery(project.Connection, "SELECT note FROM function_program_function_structure_element_note WHERE level_id=?", new __Array(new __Usual[] { level.ID }));
            Assert.Equal("Second " + unique, q.EOF ? null : q.FieldGetStringByName("note"));
            q.Close();
        }

        [Fact]
        public void RoomMeasurementIsStoredAndZeroRemovesIt()
        {
            // Room measurements: the first value inserts the row, a change updates it, zero
            // deletes it (no row holds a zero).
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            Room room = Room.Create(level);
            var q = new SQLQuery(project.Connection, "INSERT INTO room_measurement_type (name, position) VALUES (?, 1) RETURNING id", new __Array(new __Usual[] { "Height " + unique }));
            // RETURNING id gives the new type's id as the first column.
            int typeId = (int)q.FieldGet(1);
            q.Close();

            room.SetMeasurementValue(typeId, new __VOFloat(2.75, 0, 2));
            // Each check reads a fresh Room, so the value comes from the row, not from the
            // instance.
            Assert.Equal(2.75, (double)new Room(room.ID, project).GetMeasurementValue(typeId));
            room.SetMeasurementValue(typeId, new __VOFloat(3.1, 0, 2));
            Assert.Equal(3.1, (double)new Room(room.ID, project).GetMeasurementValue(typeId));

            room.SetMeasurementValue(typeId, new __VOFloat(0d, 0, 0));
            q = new SQLQuery(project.Connection, "SELECT count(*) FROM room_measurement WHERE room_id=? AND type=?", new __Array(new __Usual[] { room.ID, typeId }));
            // PostgreSQL's count(*) is a bigint, hence the long cast and 0L.
            Assert.Equal(0L, (long)q.FieldGet(1));
            q.Close();
        }

        [Fact]
        public void EquipmentIsAddedToARoomList()
        {
            // A room gets its own (unique) equipment list of a list type, and an article
            // occurrence with a quantity is saved into it.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var q = new SQLQuery(project.Connection, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", new __Array(new __Usual[] { "List " + unique }));
            int listTypeId = (int)q.FieldGet(1);
            q.Close();
            // The list type row is inserted directly and then read by id through the project's
            // manager.
            EquipmentListType listType = project.RoomPreferencesManager.EquipmentListTypeByID(listTypeId);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            Room room = Room.Create(level);
            var article = new Article(0, project);
            article.Name = "Article " + unique;
            Assert.True(article.Save(), "article");

            // Gives the room its own list of this type, which HasEquipmentList then reports.
            Assert.True(room.CreateUniqueEquipment(listType), "list");
            Assert.True(room.HasEquipmentList(listType));
            ArticleOccurrence occurrence = room.CreateOccurrence(article, room, listType);
            occurrence.Quantity = 3;
            Assert.True(occurrence.Save(), "occurrence");

            // The row is keyed by room, article and list type, so there is exactly one row,
            // holding quantity 3.
            q = new SQLQuery(project.Connection, "SELECT quantity FROM article_room_quantity WHERE room_id=? AND article_id=? AND equipment_list_type_id=?", new __Array(new __Usual[] { room.ID, article.ID, listTypeId }));
            Assert.Equal(1, q.RowCount);
            Assert.Equal(3, (int)q.FieldGet(1));
            q.Close();

            // The room's purchase summary (1238) shows the equipment as planned (99): nothing is ordered or delivered.
            __Array summary = room.PurhcaseSummaryOccurrence();
            // One summary entry for the one occurrence saved above.
            Assert.Equal(1, (int)summary.Count);
            Assert.Equal(99, ((PurchaseSummaryOccurrence)__Usual.ToObject(summary.__GetElement(0))).StatusIndex);
        }

        [Fact]
        public void ImportedRoomIsInsertedWithItsQueuedData()
        {
            // Room import: the importer's room queues its measurement and zone and writes
            // them in one batch after the room row; empty values are not stored.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            // The id is taken from room_id_seq up front because ImportRoom is constructed with its
            // id.
            var q = new SQLQuery(project.Connection, "SELECT nextval('room_id_seq')");
            int roomId = (int)q.FieldGet(1);
            q.Close();
            q = new SQLQuery(project.Connection, "INSERT INTO room_measurement_type (name, position) VALUES (?, 1) RETURNING id", new __Array(new __Usual[] { "Width " + unique }));
            int typeId = (int)q.FieldGet(1);
            q.Close();

            // The importer's room takes the reserved id, the project and the level's id.
            var room = new ImportRoom(roomId, project, level.ID);
            room.Name = "Imported " + unique;
            room.SetMeasurment(typeId, new __VOFloat(4.5, 0, 1));
            // The zone exists, as the import takes only the zones it finds.
            new SQLQuery(project.Connection, "INSERT INTO zone_type (name) VALUES (?)", new __Array(new __Usual[] { "Fire " + unique })).Close();
            new SQLQuery(project.Connection, "INSERT INTO zone (zone_type, name) VALUES (?, ?)", new __Array(new __Usual[] { "Fire " + unique, "F" + unique })).Close();
            room.SetZone("Fire " + unique, "F" + unique);
            // This zone has an empty name and must not be stored, which leaves one zone_room_map
            // row.
            room.SetZone("Sound", "");
            Assert.True(room.Save());

            var loaded = new Room(roomId, project);
            Assert.Equal("Imported " + unique, loaded.Name);
            // The queued measurement of 4.5 was written together with the room.
            Assert.Equal(4.5, (double)loaded.GetMeasurementValue(typeId));
            q = new SQLQuery(project.Connection, "SELECT zone_type, zone FROM zone_room_map WHERE room=?", new __Array(new __Usual[] { roomId }));
            Assert.Equal(1, q.RowCount);
            Assert.Equal("F" + unique, q.FieldGetStringByName("zone"));
            q.Close();
        }

        [Fact]
        public void RoomHistoryLogShowsTheExpiry()
        {
            // The room history log limited to one room gives its log_room rows as records;
            // marking the room expired is logged with the reason.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            Room room = Room.Create(level);
            room.Mark("expired " + unique);

            var manager = new LogRecordManagerRoomHistory(new __Usual(project));
            // A restriction with id 0, which LimitToObject narrows to this room.
            var restriction = new SearchViewWindowResult(0, project);
            Assert.True(manager.LimitToObject(room, restriction, false));
            // The first element of the log query is a part of four elements: three SQL pieces,
            // joined with spaces below, and the parameter array.
            __Array part = (__Array)manager.GetLogQuery(restriction).__GetElement(0);
            var q = new SQLQuery(project.Connection, (string)part.__GetElement(0) + " " + (string)part.__GetElement(1) + " " + (string)part.__GetElement(2), part.__GetElement(3));
            Assert.True(q.Success);
            var records = new __Array();
            while (!q.EOF)
            {
                // BuildLogRecord adds the row's records to records, choosing the record kind by
                // the row's tablename.
                manager.BuildLogRecord(q, q.FieldGetStringByName("tablename"), records);
                q.Skip();
            }
            q.Close();
            LogRecordRoom expiry = null;
            // Keeps the record whose comment is this test's expiry reason and ignores the room's
            // other log rows.
            for (int i = 0; i < (int)records.Count; i++)
            {
                var record = (LogRecordRoom)__Usual.ToObject(records.__GetElement(i));
                if (record.Comment == "expired " + unique) expiry = record;
            }
            Assert.NotNull(expiry);
            // The log records the database user the project connected as.
            Assert.Equal(TestDb.Username, expiry.User);
            // The log window's "Log" column names the room's log.
            Assert.Equal(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM"), expiry.LogName);
        }

            [Fact]
        public void TemplateEquipmentBecomesTheRoomsOwn()
        {
            // A room derived from a template's equipment list (type 3) made unique (type 1)
            // gets the template's equipment as its own rows.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var q = new SQLQuery(project.Connection, "INSERT INTO equipment_list_type (name, position) VALUES (?, 1) RETURNING id", new __Array(new __Usual[] { "List " + unique }));
            EquipmentListType listType = project.RoomPreferencesManager.EquipmentListTypeByID((int)q.FieldGet(1));
            q.Close();
            var article = new Article(0, project);
            article.Name = "Article " + unique;
            Assert.True(article.Save(), "article");
            var template = new StandardRoom(0, project);
            template.Name = "Template " + unique;
            Assert.True(template.Save(), "template");
            // The template's occurrence, with quantity 2, is what the room should receive.
            ArticleOccurrence templateOccurrence = template.CreateOccurrence(article, template, listType);
            templateOccurrence.Quantity = 2;
            Assert.True(templateOccurrence.Save(), "template occurrence");
            var level = new RoomLevel(0, "Level " + unique, project, new Random().Next(1000, 999999).ToString(), 0);
            Assert.True(level.Save(), "level");
            Room room = Room.Create(level);

            // After this call the list type reads as 3 for the room and points at the template.
            room.CreateDerivedEquipment(template.ID, listType);
            Assert.Equal(3, room.EquipmentTypeFor(listType));
            Assert.Equal(template.ID, room.EquipmentStandardRoomFor(listType));
            // Making the list unique turns type 3 into 1 and gives the room the template's
            // equipment as rows of its own.
            Assert.True(room.CreateUniqueEquipment(listType));
            Assert.Equal(1, room.EquipmentTypeFor(listType));

            __Array occurrences = room.GetArticleOccurrences(false, null, listType);
            // One occurrence, the template's article with quantity 2, now belongs to the room.
            Assert.Equal(1, (int)occurrences.Count);
            var occurrence = (ArticleOccurrence)__Usual.ToObject(occurrences.__GetElement(0));
            // The occurrence refers to the template's article itself, not to a copy of it.
            Assert.Equal(article.ID, occurrence.Article.ID);
            Assert.Equal(2, (int)occurrence.Quantity);
        }

        [Fact]
        public void ArticleCopiedWithItsSpecification()
        {
            // A new article (the database gives it an id) is copied: the copy is a new
            // article with the original's name marked as a copy and its specification rows.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var article = new Article(0, project);
            article.Name = "Article " + unique;
            Assert.True(article.Save(), "insert");
            // One specification row, with flag, group, element and field all '1', inserted
            // directly under the article's id.
            var q = new SQLQuery(project.Connection, "INSERT INTO article_data (article_id, flag_no, group_no, group_element_no, field_no, text_data) VALUES (?, '1', '1', '1', '1', ?)", new __Array(new __Usual[] { article.ID, "Spec " + unique }));
            Assert.True(q.Success);
            q.Close();

            var copy = (Article)article.Copy();
            Assert.NotNull(copy);
            Assert.NotEqual(article.ID, copy.ID);
            // The copy's name is the original's plus " (copy)", for example "Article ab12cd34
            // (copy)".
            Assert.Equal("Article " + unique + " (copy)", copy.Name);
            q = new SQLQuery(project.Connection, "SELECT text_data FROM article_data WHERE article_id=?", new __Array(new __Usual[] { copy.ID }));
            // Exactly one specification row was copied under copy.ID.
            Assert.Equal(1, q.RowCount);
            Assert.Equal("Spec " + unique, q.FieldGetStringByName("text_data"));
            q.Close();
        }

        [Fact]
        public void TidaSystemCopiedWithItsComponentsAndTheComponentLogKeptToTheProject()
        {
            // A system copied (the TIDA list's copy) gets a copy of each of its components, which it reads
            // from the database for the copy; the project's component log lists its own component, none of another project.
            Project project = OpenProject("1");
            string number = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The same number serves as system_number here and as the classification of the
            // component classification and components below.
            var q = new SQLQuery(project.Connection, "INSERT INTO tdb_system_classification (name, system_number) VALUES (?, ?) RETURNING id", new __Array(new __Usual[] { "Class " + number, number }));
            int classificationId = (int)q.FieldGet(1);
            q.Close();
            new SQLQuery(project.Connection, "INSERT INTO tdb_component_classification (classification, name) VALUES (?, ?)", new __Array(new __Usual[] { number, "Pumps" })).Close();
            // The TdbManager is cast to the Classes alias type to reach CreateNewSystem.
            TdbSystem system = ((Classes::TdbManager)project.TdbManager).CreateNewSystem("Heating " + number, null, classificationId);
            // A component of project 1 under the new system, and RETURNING gives the
            // component_number the log must list.
            q = new SQLQuery(project.Connection, "INSERT INTO tdb_component (project_id, system, classification, name) VALUES (1, ?, ?, ?) RETURNING component_number", new __Array(new __Usual[] { system.ID, number, "Pump " + number }));
            string componentNumber = q.FieldGetStringByName("component_number");
            q.Close();
            // A component of project -1 that belongs to no system, used only for the log check at
            // the end.
            q = new SQLQuery(project.Connection, "INSERT INTO tdb_component (project_id, classification, name) VALUES (-1, ?, ?) RETURNING id", new __Array(new __Usual[] { number, "Other " + number }));
            int otherId = (int)q.FieldGet(1);
            q.Close();

            var copy = (TdbSystem)system.Copy();
            // The copy's own id finds exactly one component, with the original component's name.
            q = new SQLQuery(project.Connection, "SELECT name FROM tdb_component WHERE system=?", new __Array(new __Usual[] { copy.ID }));
            Assert.Equal(1, q.RowCount);
            Assert.Equal("Pump " + number, q.FieldGetStringByName("name"));
            q.Close();

            var manager = new LogRecordManagerSimpleTdbComponent(new __Usual(project));
            // The same four-element part as in the room log test: three SQL pieces and the
            // parameters.
            __Array part = (__Array)manager.GetLogQuery(new SearchViewWindowResult(0, project)).__GetElement(0);
            q = new SQLQuery(project.Connection, (string)part.__GetElement(0) + " " + (string)part.__GetElement(1) + " " + (string)part.__GetElement(2), part.__GetElement(3));
            // Success is asserted so that a broken log query fails here and not as an empty list.
            Assert.True(q.Success);
            var items = new System.Collections.Generic.List<string>();
            for (; !q.EOF; q.Skip()) items.Add(q.FieldGetStringByName("item_no"));
            q.Close();
            Assert.Contains(componentNumber, items);
            // The other project's component must not appear in the "id:" form checked here.
            Assert.DoesNotContain("id:" + otherId, items);
        }

        [Fact]
        public void TenderOfferAgreementOrderChainLocksAndKeepsTheOrderStatus()
        {
            // A tender under a tender group gets a supplier's offer; the agreement with
            // that supplier locks the tender, the order under it locks the agreement, and the
            // order's consignation status is stored and read back.
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var group = new TenderGroup(new __Usual[] { 0, "Group " + unique, new __Usual(project), default, -1 });
            Assert.True(group.Save(), "group");
            var supplier = new Supplier(new __Usual(project));
            supplier.Name = "Supplier " + unique;
            Assert.True(supplier.Save(), "supplier");
            var tender = new Tender(0, "Tender " + unique, group.ID, project, default);
            Assert.True(tender.Save(), "tender");
            // AppendChild's result is cast back to the offer's type and then saved.
            var offer = (Offer)tender.AppendChild(new Offer(supplier.ID, tender.ID, "Offer " + unique, project, true));
            Assert.True(offer.Save(), "offer");

            var agreement = (Agreement)tender.AppendChild(new Agreement(0, supplier.ID, tender.ID, default, "Agreement " + unique, project));
            Assert.True(agreement.Save(), "agreement");
            // A tender reloaded by id reads Locked once an agreement under it is saved.
            Assert.True(new Tender(tender.ID, "", group.ID, project, default).Locked);
            var order = (Order)agreement.AppendChild(new Order(0, default, "Order " + unique, agreement.ID, tender.ID, project));
            Assert.True(order.Save(), "order");
            // In the same way, the agreement reads Locked once an order under it is saved.
            Assert.True(new Agreement(agreement.ID, supplier.ID, tender.ID, default, "", project).Locked);

            // A status that was never set reads as the empty string.
            Assert.Equal("", order.GetStatus("Delivery"));
            order.SetStatus("Delivery", "Sent");
            Assert.True(order.Save(), "status");
            // Reloaded by id, so "Sent" must come from the stored row.
            var loaded = new Order(order.ID, default, "", agreement.ID, tender.ID, project);
            Assert.Equal("Sent", loaded.GetStatus("Delivery"));
        }

    }
}
