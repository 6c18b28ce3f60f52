/*
 * Integration tests that run the Revit plug-in's matching, sync, import, installer-free UI logic
 * and configuration handling on in-memory Revit documents against the shared PostgreSQL test
 * database. Each database test opens the project with OpenProject, seeds rows whose names or
 * numbers carry a random suffix so repeated or parallel data never collides, and deletes them in a
 * finally block in dependency order. A required name row (room or article structure) is inserted
 * only when none exists, and the flag that records this lets cleanup remove only what the test
 * added. Models are built through ModelWithRoom, and every change to a document happens between
 * Transaction.Start and Commit.
 */
extern alias Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Npgsql;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using Xunit;
using static Galtenix.Tests.Part002Tests;
using static Galtenix.Tests.Part004Tests;
using RevitRoom = Autodesk.Revit.DB.Architecture.Room;
using Room = Torvoza.Galtenix.Classes.Item.Room;

// Tests that log in share CSProject.CurrentInstance (static) and its one database connection, and the
// project's room function structure: they must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galtenix.Tests
{
    /// <summary>
    /// The Revit plug-in (006) on the Revit API stand-in (stubs/RevitAPI) and the test database.
    /// Code that reaches GaltenixRevitPlugin cannot run under Mono: the class holds WPF ImageSource
    /// fields (PresentationCore).
    /// </summary>
    public class RevitTests
    {
        /// <summary>A model with one placed room numbered <paramref name="number"/>.</summary>
        private static RevitRoom ModelWithRoom(string number)
        {
            // Each model gets its own temp shared-parameter file, so configurations can create
            // shared parameters without touching another test's file.
            var app = new ControlledApplication { SharedParametersFilename = System.IO.Path.GetTempFileName() };
            var document = new Document("Model", app);
            var level = document.AddElement(new Level { Name = "Level 1" });
            // The room and its number and name parameters are written inside one transaction;
            // callers reach the document through the returned room's Document.
            var transaction = new Transaction(document, "rooms");
            transaction.Start();
            var room = document.Create.NewRoom(level, new UV(1, 1));
            room.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set(number);
            room.get_Parameter(BuiltInParameter.ROOM_NAME).Set("Room");
            transaction.Commit();
            return room;
        }

        [Fact]
        public void RoomsMatchByNumberAndSyncWritesDatabaseNameToModel()
        {
            CSProject project = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A room_function_structure row for project 1 is inserted only after making sure the
            // project has at least one room_function_structure_name row.
            bool addedLevelName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM room_function_structure_name WHERE project_id = 1")) == 0;
            if (addedLevelName)
                Scalar(project, "INSERT INTO room_function_structure_name (name, no, project_id) VALUES ('Function', 0, 1)");
            // The new level's id is kept for the room row and for cleanup.
            int levelId = (int)Scalar(project, "INSERT INTO room_function_structure (name, no, project_id) VALUES (:n, 97, 1) RETURNING id", new NpgsqlParameter("n", "function " + unique));
            // The room's number, "R" plus the suffix, is the key the model room must carry to be
            // matched.
            int roomId = (int)Scalar(project, "INSERT INTO room (room_func_no, name, level) VALUES (:f, :n, :l) RETURNING id",
                new NpgsqlParameter("f", "R" + unique), new NpgsqlParameter("n", "Office " + unique), new NpgsqlParameter("l", levelId));
            try
            {
                RevitRoom revitRoom = ModelWithRoom("R" + unique);
                // The perimeter in model units that the sync later writes to the database row.
                revitRoom.Perimeter = 100;
                var data = new RevitIdelingCommandData(revitRoom.Document);
                List<Torvoza.Galtenix.Addins.Classes.AttributeConfiguration> configurations;
                // The first valid room configuration is used as the default one for the rest of
                // the test.
                Assert.True(new RoomAttributeConfigurationBuilder().TryGetAllValidConfigurations(RevitExternalRoomAttributeManager.Create(data), out configurations));
                var configuration = configurations.First();

                var manager = new RevitSpatialElementSyncManager<Room>(configuration);
                // Loading by id restricts the database side to the seeded room, with exactly the
                // attributes the configuration maps.
                var dbRooms = project.RoomBuilder.GetItemsByCondition("id", "=", roomId, configuration.AllGaltenixAttributes);
                var match = manager.SyncMatch(dbRooms, new[] { revitRoom }, data);
                var linked = Assert.Single(match.Linked);
                Assert.Equal(roomId, linked.GaltenixItem.Id);

                // as the sync does: the configuration's parameters are created (shared parameter file) first
                var transaction = new Transaction(revitRoom.Document, "sync");
                transaction.Start();
                configuration.CreateInstanceSharedParameters(RevitExternalRoomAttributeManager.Create(data).Category, revitRoom.Document);
                // The database name goes to the model's ROOM_NAME while the perimeter goes back to
                // the database row.
                manager.SyncItemData(linked.GaltenixItem, linked.ExternalElement, true, false, false);
                transaction.Commit();
                Assert.Equal("Office " + unique, revitRoom.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
                // the model's perimeter (feet) is saved in the room's row, in the project's unit
                Assert.Equal(100 * new ProjectUnitConversions().RevitToGaltenixLengthFactor,
                    (decimal)Scalar(project, "SELECT treatment_circumference FROM room WHERE id = :id", new NpgsqlParameter("id", roomId)));

                // the room's net wall area, as the sync reads it: its wall's face less the door in that wall
                transaction = new Transaction(revitRoom.Document, "walls");
                transaction.Start();
                // The wall's gross area is 20 and the room's shell has one face of 20 whose side
                // subface is bounded by that wall.
                var wall = revitRoom.Document.AddElement(new Wall { GrossArea = 20 });
                var face = new Face(20);
                face.Subfaces.Add(new SpatialElementBoundarySubface(new Face(20), SubfaceType.Side, wall.Id));
                var shell = new Solid();
                shell.Faces.Add(face);
                revitRoom.ClosedShell = new GeometryElement(new[] { shell });
                // A door-like instance hosted in the wall and placed in the room with an opening
                // of 2 reduces the wall area: 20 less 2 gives 18 square feet before conversion.
                revitRoom.Document.AddElement(new FamilyInstance(null) { Host = wall, Room = revitRoom, OpeningArea = 2 });
                // The net wall area is a computed attribute the room manager offers, found by its
                // StringId rather than a model parameter.
                var netWallArea = RevitExternalRoomAttributeManager.Create(data).GetAllExternalAttributeDefinitions().Single(a => a.StringId == "GaltenixExtraAttribute.NET_ROOM_WALL_AREA");
                Assert.Equal(new ProjectUnitConversions().RevitToGaltenixArea(18.0), new RevitSpatialElement(revitRoom).GetElementValue(netWallArea));
                transaction.Commit();

                // a model room with another number stays unmatched
                match = manager.SyncMatch(dbRooms, new[] { ModelWithRoom("X" + unique) }, data);
                Assert.Empty(match.Linked);
                Assert.Single(match.OnlyExternalApplication);

                // a space numbered as the room links to it with the default space configuration
                transaction = new Transaction(revitRoom.Document, "space");
                transaction.Start();
                // The space is placed on the same level as the room and given the room's number,
                // so only the number ties it to the database row.
                var space = revitRoom.Document.Create.NewSpace(revitRoom.Document.GetElement(revitRoom.LevelId) as Level, new UV(1, 1));
                space.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set("R" + unique);
                transaction.Commit();
                // Spaces use their own configuration builder and attribute manager; the room
                // configuration is not reused.
                Assert.True(new SpaceAttributeConfigurationBuilder().TryGetAllValidConfigurations(RevitExternalSpaceAttributeManager.Create(data), out configurations));
                var spaces = new RevitSpatialElementSyncManager<Room>(configurations.First());
                Assert.Equal(roomId, Assert.Single(spaces.SyncMatch(dbRooms, new[] { space }, data).Linked).GaltenixItem.Id);
            }
            finally
            {
                // The room goes first because its level column refers to the function structure
                // row deleted next.
                Scalar(project, "DELETE FROM room WHERE id = :id", new NpgsqlParameter("id", roomId));
                Scalar(project, "DELETE FROM room_function_structure WHERE id = :id", new NpgsqlParameter("id", levelId));
                if (addedLevelName)
                    Scalar(project, "DELETE FROM room_function_structure_name WHERE project_id = 1");
            }
        }

        /// <summary>
        /// A minimal ILevelToBeImported that lets the test hand one level and its rooms straight to
        /// RoomImporter.
        /// </summary>
        private class LevelToBeImported : Torvoza.Galtenix.Revit.ImportRooms.Model.ILevelToBeImported
        {
            public Torvoza.Galtenix.Revit.ImportRooms.Model.RoomLevelGraphNode LevelDefinition { get; set; }
            public IEnumerable<Torvoza.Galtenix.Revit.ImportRooms.Model.ImportRoom> RoomsToBeImported { get; set; }
        }

        [Fact]
        public void ImportCreatesLevelInDatabaseAndStopsWhenCancelled()
        {
            // Under Mono the import stops before a room: 002's WriteKeyData (each room's key) holds
            // System.Windows.MessageBox. The user cancels after the level step: the level stays.
            CSProject project = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            bool addedLevelName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM room_function_structure_name WHERE project_id = 1")) == 0;
            if (addedLevelName)
                Scalar(project, "INSERT INTO room_function_structure_name (name, no, project_id) VALUES ('Function', 0, 1)");
            // The level starts without a database id; the import is expected to create its row and
            // clear IsVirtualNode.
            var level = new Torvoza.Galtenix.Revit.ImportRooms.Model.RoomLevelGraphNode("Import " + unique, "96");
            try
            {
                RevitRoom revitRoom = ModelWithRoom("I" + unique);
                var data = new RevitIdelingCommandData(revitRoom.Document);
                List<Torvoza.Galtenix.Addins.Classes.AttributeConfiguration> configurations;
                Assert.True(new RoomAttributeConfigurationBuilder().TryGetAllValidConfigurations(RevitExternalRoomAttributeManager.Create(data), out configurations));
                // steps keeps the total step count reported by OnNextStep; asked counts how often
                // the importer asks to continue.
                int steps = 0, asked = 0;
                var importer = new Torvoza.Galtenix.Revit.ImportRooms.Model.RoomImporter(
                    new Torvoza.Galtenix.Revit.ImportRooms.Model.CreateRoomInDbHelper(project),
                    new Torvoza.Galtenix.Revit.ImportRooms.Model.CreateRoomLevelInDbHelper(project),
                    new RevitSpatialElementSyncManager<SpatialDbItem>(configurations.First())) { Continue = () => asked++ == 0, OnNextStep = (step, all) => steps = all };
                // The room carries no function level attribute containers, so only the level from
                // LevelToBeImported applies.
                var room = new Torvoza.Galtenix.Revit.ImportRooms.Model.ImportRoom(new RevitSpatialElement(revitRoom), new Torvoza.Galtenix.Revit.ImportRooms.Model.IFunctionLevelAttributeContainer[0]);
                string error;
                // ImportRooms returns false on cancellation and reports the reason through error.
                Assert.False(importer.ImportRooms(new[] { new LevelToBeImported { LevelDefinition = level, RoomsToBeImported = new[] { room } } }, out error));

                Assert.Contains("cancelled", error);
                Assert.Equal(2, steps);
                Assert.Equal(1, importer.ImportedLevelsCount);
                Assert.Equal(0, importer.ImportedRoomsCount);
                Assert.False(level.IsVirtualNode);
                // The level's Id was set by the import, and exactly one row with that id and the
                // unique name must exist.
                Assert.Equal(1L, Scalar(project, "SELECT count(*) FROM room_function_structure WHERE id = :id AND name = :n",
                    new NpgsqlParameter("id", level.Id.Value), new NpgsqlParameter("n", "Import " + unique)));
            }
            finally
            {
                // Deleting by the unique name also removes the level if the import wrote it but
                // the test failed before its id was checked.
                Scalar(project, "DELETE FROM room_function_structure WHERE name = :n", new NpgsqlParameter("n", "Import " + unique));
                if (addedLevelName)
                    Scalar(project, "DELETE FROM room_function_structure_name WHERE project_id = 1");
            }
        }

        [Fact]
        public void ImportPreviewGroupsModelRoomsByTheLevelTheirNumbersName()
        {
            // The import dialog's preview: with the first function level read as "number-name" from
            // the room number, rooms 81-A1 and 81-A2 go on a new level 81 and room 82-B1 on a new level 82.
            OpenProject();
            // The suffix keeps the level numbers 81 and 82 from matching levels already in the
            // database, so every level in the preview is new.
            string unique = Guid.NewGuid().ToString("N").Substring(0, 6);
            var document = ModelWithRoom("81" + unique + "-A1").Document;
            foreach (var number in new[] { "81" + unique + "-A2", "82" + unique + "-B1" })
            {
                var transaction = new Transaction(document, "rooms");
                transaction.Start();
                // Each extra room is placed on the first Level in the document, the one
                // ModelWithRoom created.
                document.Create.NewRoom(new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().First(), new UV(1, 1))
                    .get_Parameter(BuiltInParameter.ROOM_NUMBER).Set(number);
                transaction.Commit();
            }
            var data = new RevitIdelingCommandData(document);
            List<Torvoza.Galtenix.Addins.Classes.AttributeConfiguration> configurations;
            Assert.True(new RoomAttributeConfigurationBuilder().TryGetAllValidConfigurations(RevitExternalRoomAttributeManager.Create(data), out configurations));
            // The view model reads the model's rooms through the command data and the chosen
            // configuration.
            var import = new Torvoza.Galtenix.Revit.ImportRooms.ViewModel.ImportRoomsViewModel(data, configurations.First());
            var level = import.LevelAttributes[0];
            // Number-and-name mode splits each room number at the separator, so "81…-A1" yields
            // level number "81…" and the part after the dash.
            level.SeparateNumberAndNameMode = Torvoza.Galtenix.Revit.ImportRooms.Model.RoomLevelAttributeImportOptions.NumberAndName;
            level.NumberAndNameSeparator = "-";
            import.RefreshCommand.Execute(null);

            // Rooms A1 and A2 share level "81"+suffix and B1 gets "82"+suffix, giving counts 2 and
            // 1.
            Assert.Equal(new[] { 2, 1 }, new[] { "81" + unique, "82" + unique }
                .Select(no => import.LevelsToBeImported.Single(l => l.LevelDefinition.No == no).RoomsToBeImported.Count()));
            // Neither level exists in the database yet, so both stay virtual nodes.
            Assert.All(import.LevelsToBeImported, l => Assert.True(l.LevelDefinition.IsVirtualNode));
        }

        [Fact]
        public void ItemsLinkFamilyTypesByGaltenixIdAndSyncWritesItemNameToType()
        {
            // Items <-> families with the default item configuration: a family type whose "galteNix Id"
            // type parameter holds a database item's id is linked to it and gets the item's number
            // and name; a type with another id stays model-only.
            CSProject project = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // An article_func_structure row is inserted only when at least one
            // article_func_structure_name row exists.
            bool addedGroupName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM article_func_structure_name")) == 0;
            if (addedGroupName)
                Scalar(project, "INSERT INTO article_func_structure_name (level_id, name, no) VALUES (0, 'Group', 0)");
            // The group's key column is level_id, which the article row then refers to.
            int groupId = (int)Scalar(project, "INSERT INTO article_func_structure (name, no) VALUES (:n, 0) RETURNING level_id", new NpgsqlParameter("n", "group " + unique));
            int articleId = (int)Scalar(project, "INSERT INTO article (article_func_no, name, level_id) VALUES (:f, :n, :l) RETURNING article_id",
                new NpgsqlParameter("f", "A" + unique), new NpgsqlParameter("n", "Chair " + unique), new NpgsqlParameter("l", groupId));
            try
            {
                var document = new Document("Model", new ControlledApplication { SharedParametersFilename = System.IO.Path.GetTempFileName() });
                var furniture = document.Settings.Categories.get_Item(BuiltInCategory.OST_Furniture);
                var family = document.AddElement(new Family { Name = "Chairs", FamilyCategory = furniture });
                var chair = document.AddElement(new FamilySymbol { Name = "Chair", Family = family, Category = furniture });
                var table = document.AddElement(new FamilySymbol { Name = "Table", Family = family, Category = furniture });
                var data = new RevitIdelingCommandData(document);
                // The article manager only looks at family types in the listed furniture category.
                var manager = new RevitExternalArticleAttributeManager(data, new List<Category> { furniture });
                List<Torvoza.Galtenix.Addins.Classes.AttributeConfiguration> configurations;
                Assert.True(new ArticleAttributeConfigurationBuilder().TryGetAllValidConfigurations(manager, out configurations));
                var configuration = configurations.First();

                var transaction = new Transaction(document, "sync");
                transaction.Start();
                // Creates the type-level shared parameters, including "galteNix Id", that the loop
                // below fills.
                RevitUtils.CreateTypeSharedParameter(configuration, furniture, manager, document);
                // The chair gets the seeded article id and the table its negative, which cannot
                // equal that positive id and so must stay unmatched.
                foreach (var pair in new[] { Tuple.Create(chair, articleId), Tuple.Create(table, -articleId) })
                {
                    var id = pair.Item1.LookupParameter("galteNix Id");
                    // The parameter is written as an integer or as text depending on its storage
                    // type, so the test holds either way.
                    if (id.StorageType == StorageType.Integer) id.Set(pair.Item2); else id.Set(pair.Item2.ToString());
                }
                var articles = project.ArticleBuilder.GetItemsByCondition("article_id", "=", articleId, configuration.AllGaltenixAttributes);
                var sync = new RevitElementTypeSyncManager(configuration);
                // Matching is by the id stored in "galteNix Id", not by the type names.
                var match = sync.SyncMatch(articles, new ElementType[] { chair, table }, data);
                var linked = Assert.Single(match.Linked);
                Assert.Equal(articleId, linked.GaltenixItem.Id);
                Assert.Same(chair, linked.ExternalElement.RevitElement);
                Assert.Same(table, Assert.Single(match.OnlyExternalApplication).RevitElement);

                // The sync writes the article's name and number into the chair type's parameters;
                // the transaction is still open for those writes.
                sync.SyncItemData(linked.GaltenixItem, linked.ExternalElement, false, false, false);
                transaction.Commit();
                Assert.Equal("Chair " + unique, chair.LookupParameter("galteNix Item name").AsString());
                Assert.Equal("A" + unique, chair.LookupParameter("galteNix Item no").AsString());
            }
            finally
            {
                Scalar(project, "DELETE FROM article WHERE article_id = :id", new NpgsqlParameter("id", articleId));
                Scalar(project, "DELETE FROM article_func_structure WHERE level_id = :id", new NpgsqlParameter("id", groupId));
                if (addedGroupName)
                    Scalar(project, "DELETE FROM article_func_structure_name");
            }
        }

        [Fact]
        public void UpdateRevitPlacesTheInstancesARoomOccurrencePlans()
        {
            // The item list's "Update Revit" run (model quantity, add, delete): a galteNix room plans 2
            // chairs, the linked model room has none; the occurrence sync places 2 chair instances in the
            // room. (The list view models themselves reach GaltenixRevitPlugin and cannot load under
            // Mono; the rows are matched here as their GetMatchedInstances does.)
            CSProject project = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            bool addedLevelName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM room_function_structure_name WHERE project_id = 1")) == 0;
            if (addedLevelName)
                Scalar(project, "INSERT INTO room_function_structure_name (name, no, project_id) VALUES ('Function', 0, 1)");
            bool addedGroupName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM article_func_structure_name")) == 0;
            if (addedGroupName)
                Scalar(project, "INSERT INTO article_func_structure_name (level_id, name, no) VALUES (0, 'Group', 0)");
            int levelId = (int)Scalar(project, "INSERT INTO room_function_structure (name, no, project_id) VALUES (:n, 97, 1) RETURNING id", new NpgsqlParameter("n", "function " + unique));
            // Parameter f fills both room_func_no and name, so the room's number and name are
            // equal.
            int roomId = (int)Scalar(project, "INSERT INTO room (room_func_no, name, level) VALUES (:f, :f, :l) RETURNING id", new NpgsqlParameter("f", "R" + unique), new NpgsqlParameter("l", levelId));
            int groupId = (int)Scalar(project, "INSERT INTO article_func_structure (name, no) VALUES (:n, 0) RETURNING level_id", new NpgsqlParameter("n", "group " + unique));
            // The article's number and name are both "A" plus the suffix.
            int articleId = (int)Scalar(project, "INSERT INTO article (article_func_no, name, level_id) VALUES (:f, :f, :l) RETURNING article_id", new NpgsqlParameter("f", "A" + unique), new NpgsqlParameter("l", groupId));
            int listId = (int)Scalar(project, "INSERT INTO equipment_list_type (name, position) VALUES (:n, 99) RETURNING id", new NpgsqlParameter("n", "list " + unique));
            // The quantity row plans 2 of the article for the room in the new list type; it is the
            // plan the sync has to realise.
            Scalar(project, "INSERT INTO article_room_quantity (room_id, article_id, equipment_list_type_id, quantity) VALUES (:r, :a, :l, 2)",
                new NpgsqlParameter("r", roomId), new NpgsqlParameter("a", articleId), new NpgsqlParameter("l", listId));
            try
            {
                project = OpenProject();   // its builders know the new list type
                RevitRoom revitRoom = ModelWithRoom("R" + unique);
                Document document = revitRoom.Document;
                var furniture = document.Settings.Categories.get_Item(BuiltInCategory.OST_Furniture);
                var family = document.AddElement(new Family { Name = "Chairs", FamilyCategory = furniture });
                var chair = document.AddElement(new FamilySymbol { Name = "Chair", Family = family, Category = furniture });
                var data = new RevitIdelingCommandData(document);
                List<Torvoza.Galtenix.Addins.Classes.AttributeConfiguration> configurations;
                // The occurrence configuration needs the project and an instance manager limited
                // to furniture.
                Assert.True(new OccurrenceConfigurationBuilder(project).TryGetAllValidConfigurations(new RevitExternalInstanceAttributeManager(data, new List<Category> { furniture }), out configurations));
                var instanceConfig = configurations.First();

                Room room = project.RoomBuilder.GetItem(roomId);
                // The occurrences are loaded with both the configuration's attributes and the
                // builder's default ones, so nothing the sync reads is left unloaded.
                var occurrences = project.RoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(room, LoadOccurrencesFilter.None,
                    instanceConfig.AllGaltenixAttributes.Union(project.RoomArticleOccurrenceBuilder.GetDefaultAttributeDefinitions()));
                var instanceSync = new Torvoza.Galtenix.Revit.Classes.InstanceSyncManager<IArticleOccurrence>(instanceConfig);
                IEnumerable<RevitInstance> unmatchedInstances;
                IEnumerable<IArticleOccurrence> unmatchedOccurrences;
                // The room has no model instances, so no occurrence can pair with one and the
                // planned ones end in unmatchedOccurrences.
                var matched = instanceSync.MatchGroupOfOccurrences(new List<RevitInstance>(), occurrences, out unmatchedInstances, out unmatchedOccurrences).ToList();
                // The article is linked to the chair type by hand, as the item list would after
                // its own matching.
                var article = new LinkedItemBase<RevitArticle, Article> { GaltenixItem = project.ArticleBuilder.GetItem(articleId), State = LinkedItemStates.Linked, ExternalElement = new RevitArticle(chair) };
                var byArticle = new MatchedInstancesByArticleContainer<RevitInstance, RevitArticle>(new[] { new MatchedArticleInstancesContainer<RevitInstance, RevitArticle>(article,
                    new MatchedAggregatedOccurrence<RevitInstance>(matched) { UnmatchedInstances = unmatchedInstances, UnmatchedOccurrences = unmatchedOccurrences }) })
                {
                    // Empty sequences for unmatched articles leave the run with only the linked
                    // chair article to handle.
                    InstancesOfUnmatchedArticles = Enumerable.Empty<InstancesGroupedByArticle<RevitInstance, RevitArticle>>(),
                    OccurrencesOfUnmatchedArticles = Enumerable.Empty<OccurrencesGroupedByArticle>()
                };
                var linkedRoom = new LinkedItemBase<RevitSpatialElement, AbstractRoom> { GaltenixItem = room, State = LinkedItemStates.Linked, ExternalElement = new RevitSpatialElement(revitRoom) };

                var transaction = new Transaction(document, "Update galteNix equipment");
                transaction.Start();
                RevitUtilsExtensions.CreateInstanceSharedParameters(instanceConfig, furniture, document);
                // Three modes combined as flags: adjust model quantities, delete extra instances
                // and add missing ones.
                var options = new SyncOptions(SyncOccurrencesModes.UpdateRevitQuantity | SyncOccurrencesModes.Delete | SyncOccurrencesModes.Add) { SelectedInstanceConfig = instanceConfig };
                // The factory builds a SyncDataManager for each updateGaltenix value the run asks
                // for.
                var sync = new SyncInstancesMethod<RevitInstance, RevitArticle, RevitSpatialElement>(instanceSync, updateGaltenix => new SyncDataManager(instanceSync, updateGaltenix), new RevitInstancesMethodsProvider(data));
                // The room is passed already linked to its model room together with the
                // per-article containers.
                var result = sync.Synchronize(options, new[] { new MatchedInstancesInRoomContainer<RevitInstance, RevitArticle, RevitSpatialElement>(linkedRoom, byArticle) });
                transaction.Commit();

                var placed = new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();
                Assert.Equal(2, placed.Count);
                Assert.All(placed, instance => Assert.Same(chair, instance.Symbol));
                var roomPoint = ((LocationPoint)revitRoom.Location).Point;
                // Only X and Y are compared: both instances must sit at the room's location point
                // in plan.
                Assert.All(placed, instance => Assert.Equal(new[] { roomPoint.X, roomPoint.Y }, new[] { ((LocationPoint)instance.Location).Point.X, ((LocationPoint)instance.Location).Point.Y }));
                // CompleteNote is shown as the failure message when any note holds an exception.
                Assert.False(result.ResultNotes.ContainsExceptions, result.ResultNotes.CompleteNote);
            }
            finally
            {
                // Child rows go first: quantities and any room_equipment_type rows for the room
                // before the list type, article, group, room and level they refer to.
                Scalar(project, "DELETE FROM article_room_quantity WHERE room_id = :id", new NpgsqlParameter("id", roomId));
                Scalar(project, "DELETE FROM room_equipment_type WHERE room_id = :id", new NpgsqlParameter("id", roomId));
                Scalar(project, "DELETE FROM equipment_list_type WHERE id = :id", new NpgsqlParameter("id", listId));
                Scalar(project, "DELETE FROM article WHERE article_id = :id", new NpgsqlParameter("id", articleId));
                Scalar(project, "DELETE FROM article_func_structure WHERE level_id = :id", new NpgsqlParameter("id", groupId));
                Scalar(project, "DELETE FROM room WHERE id = :id", new NpgsqlParameter("id", roomId));
                Scalar(project, "DELETE FROM room_function_structure WHERE id = :id", new NpgsqlParameter("id", levelId));
                if (addedGroupName)
                    Scalar(project, "DELETE FROM article_func_structure_name");
                if (addedLevelName)
                    Scalar(project, "DELETE FROM room_function_structure_name WHERE project_id = 1");
            }
        }

        [Fact]
        public void OpenRdsButtonIsEnabledOnlyWithRoomSelected()
        {
            // The ribbon's availability class: the data sheet can be opened for a selected room or
            // space, not for other elements or an empty selection.
            RevitRoom room = ModelWithRoom("101");
            var uiApp = new Autodesk.Revit.UI.UIApplication(room.Document.Application) { ActiveUIDocument = new Autodesk.Revit.UI.UIDocument(room.Document) };
            var availability = new Torvoza.Galtenix.Revit.ExternalCommands.CanOpenRDS();
            // Nothing is selected yet, so the command is unavailable.
            Assert.False(availability.IsCommandAvailable(uiApp, new CategorySet()));

            var level = room.Document.GetElement(room.LevelId);
            // A level alone is not a room or space, so the command stays unavailable.
            uiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { level.Id });
            Assert.False(availability.IsCommandAvailable(uiApp, new CategorySet()));

            // A mixed selection is enough once it contains the room.
            uiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { level.Id, room.Id });
            Assert.True(availability.IsCommandAvailable(uiApp, new CategorySet()));
        }

        [Fact]
        public void OptionsShowProjectAreaUnitAndBoundaryToleranceAndNewConfigurationsAreKept()
        {
            // The options window shows the project's area unit ("SF" in any case: square feet; empty or
            // other: square meters) and the room boundary tolerance stored with a dot. Preferences are
            // changed inside a database transaction that is rolled back (the database is shared);
            // then the attribute configurations (below).
            CSProject project = OpenProject();
            var document = new Document("Model", new ControlledApplication());
            // Every preference change below is undone by the rollback, so other users of the
            // shared database never see it.
            using (var transaction = project.RawConnection.BeginTransaction())
            {
                // With no stored tolerance the view model shows 0.
                Scalar(project, "DELETE FROM preferences WHERE name = 'revit-boundary-tolerance'");
                project.CsAppData.SetPreferenceValue("area-unit", "");
                var options = new Torvoza.Galtenix.Revit.ViewModel.OptionsWindowViewModel(document);
                Assert.Equal("Square meters", options.SelectedAreaUnit);
                Assert.Equal(0m, options.RoomBoundryTolerance);

                project.CsAppData.SetPreferenceValue("area-unit", "sf");
                project.CsAppData.SetPreferenceValue("revit-boundary-tolerance", "0.5");
                // The view model reads the preferences when it is constructed, so a new one is
                // needed after each change.
                options = new Torvoza.Galtenix.Revit.ViewModel.OptionsWindowViewModel(document);
                // The lowercase "sf" still selects square feet, and the tolerance text "0.5" is
                // read as 0.5.
                Assert.Equal("Square feets", options.SelectedAreaUnit);
                Assert.Equal(0.5m, options.RoomBoundryTolerance);
                Assert.True(options.IsAdmin && options.DocumentActive);
                transaction.Rollback();
            }

            // Attribute configurations: an administrator's new template configuration, made in the configuration window
            // (its New, copying the selected one: CreateNewItem, name, Save, CopyElementsFrom) and given one more link there
            // (the template's description written from the model room's occupancy: CreateNewElement, model attribute,
            // direction, Save), is read back by the plug-in with its links, valid, and kept as the last used one; a model room
            // numbered as a template made in the client links to it, and the sync writes the occupancy into its description.
            var template = new Classes::Torvoza.Galtenix.Classes.StandardRoom(0, OpenProject("1")) { Name = "Template " + Guid.NewGuid().ToString("N").Substring(0, 8) };
            // The template is saved through the client's StandardRoom class before the plug-in
            // reads it back.
            Assert.True(template.Save());
            project = OpenProject();
            var data = new RevitIdelingCommandData(ModelWithRoom("0").Document);
            var manager = RevitExternalRoomAttributeManager.Create(data);
            var builder = new StandardRoomAttributeConfigurationBuilder();
            // The current last-used configuration is kept so the finally block can restore it.
            var selected = builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(manager));
            string name = "Templates " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var created = builder.CreateNewItem();
            // The configuration writes through the standard room builder; Save then stores it and
            // gives it the id used in cleanup.
            created.GaltenixAttributeManager = project.StandardRoomBuilder;
            created.SetValue("name", name);
            Assert.True(created.Save());
            try
            {
                // The copied elements are not usable until ReBuild resolves them against the
                // model's attribute manager, which also fills the not-linked lists used next.
                created.CopyElementsFrom(selected.Elements);
                created.ReBuild(manager);
                var link = created.CreateNewElement(created.NotLinkedGaltenixElements.First(a => a.StringId == "description"));
                link.ExternalAttributeDefinition = created.NotLinkedModelElements.First(a => a.StringId == "BuiltInParameter.ROOM_OCCUPANCY");
                // ToGaltenix makes the model's occupancy the source and the template's description
                // the target.
                link.SetValue("direction", AttributeConfigurationElementDirection.ToGaltenix);
                Assert.True(link.Save());
                List<Torvoza.Galtenix.Addins.Classes.AttributeConfiguration> configurations;
                Assert.True(builder.TryGetAllValidConfigurations(manager, out configurations));
                var configuration = configurations.Single(c => c.Name == name);
                // The read-back configuration must list the copied elements in their order
                // followed by the new occupancy link.
                Assert.Equal(selected.Elements.Select(e => e.ExternalAttributeId + " " + e.Direction).Concat(new[] { "BuiltInParameter.ROOM_OCCUPANCY ToGaltenix" }),
                    configuration.Elements.Select(e => e.ExternalAttributeId + " " + e.Direction));
                builder.SetLasedUsedConfiguration(configuration);
                Assert.Equal(name, builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(manager)).Name);

                var dbTemplate = project.StandardRoomBuilder.GetItemsByCondition("id", "=", template.ID, configuration.AllGaltenixAttributes).Single();
                // The model room takes the template's database number so the sync links the two.
                RevitRoom room = ModelWithRoom((string)dbTemplate.GetValue("room_func_no"));
                var transaction = new Transaction(room.Document, "sync");
                transaction.Start();
                room.get_Parameter(BuiltInParameter.ROOM_OCCUPANCY).Set("Laboratory");
                // The configuration's parameters are created in the model before syncing, as in
                // the room test.
                configuration.CreateInstanceSharedParameters(manager.Category, room.Document);
                var sync = new RevitSpatialElementSyncManager<Torvoza.Galtenix.Classes.Item.StandardRoom>(configuration);
                var linked = Assert.Single(sync.SyncMatch(new[] { dbTemplate }, new[] { room }, new RevitIdelingCommandData(room.Document)).Linked);
                // One call writes both ways: the template's name into ROOM_NAME and the occupancy
                // into the description column.
                sync.SyncItemData(linked.GaltenixItem, linked.ExternalElement, true, false, false);
                transaction.Commit();
                Assert.Equal(template.Name, room.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
                Assert.Equal("Laboratory", Scalar(project, "SELECT description FROM standard_room WHERE id = :id", new NpgsqlParameter("id", template.ID)));
            }
            finally
            {
                // The previous last-used configuration is restored before the test's configuration
                // is deleted.
                builder.SetLasedUsedConfiguration(selected);
                // Configuration elements are deleted before the configuration row they belong to.
                Scalar(project, "DELETE FROM external_app_configuration_element WHERE configuration = :id", new NpgsqlParameter("id", created.GetValue("id")));
                Scalar(project, "DELETE FROM external_app_configuration WHERE id = :id", new NpgsqlParameter("id", created.GetValue("id")));
                Scalar(project, "DELETE FROM standard_room WHERE id = :id", new NpgsqlParameter("id", template.ID));
            }
        }
    }
}
