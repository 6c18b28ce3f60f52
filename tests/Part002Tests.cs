/*
 * Integration tests against a live PostgreSQL database that cover connecting and logging in, the
 * default-priority fallback, loading and saving through the item and room builders, adding an
 * occurrence, and the spreadsheet helper. OpenProject opens project 1 and sets it as
 * CSProject.CurrentInstance, so builders created afterwards work against that project. Scalar runs
 * any statement on that project's raw connection. Each database test seeds rows with raw SQL under
 * a GUID-derived name, so that its filters match only its own rows. Its finally block then deletes
 * those rows, dependent rows first.
 */
using System;
using System.IO;
using System.Linq;
using Npgsql;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ViewModel;
using Xunit;
using static Galtenix.Tests.Part004Tests;
using Torvoza.Galtenix.Classes.Item;

namespace Galtenix.Tests
{
    public class Part002Tests
    {
        /// <summary>Project 1 joined the way the login does (connection, app data, user, project), the current project.</summary>
        internal static CSProject OpenProject()
        {
            // Every numeric right argument is 1 and the three text fields are empty; only the user
            // name and password come from TestDb.
            var user = new CSUser(TestDb.Username, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, "", "", "", TestDb.Password);
            // The assignment makes this project the current instance before it is returned, and
            // every call replaces it, so a test that opens a second project afterwards switches
            // the current one to that project.
            return CSProject.CurrentInstance = new CSProject(user, "", "1", "Project 1", new CsAppData(Connect(), TestDb.Host, TestDb.Database));
        }

        /// <summary>
        /// Returns ExecuteScalar's result, which is the first column of the first row. It is null
        /// when the statement returns no rows, as for CREATE ROLE, a plain DELETE, or an INSERT ...
        /// SELECT that inserted nothing.
        /// </summary>
        internal static object Scalar(CSProject project, string sql, params NpgsqlParameter[] parameters)
        {
            using (var cmd = new NpgsqlCommand(sql, project.RawConnection))
            {
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void ConnectionWithWrongPasswordFailsWithError()
        {
            var connection = new cSQLConnection();
            // A failed connect is reported by a false return value, with the driver's exception
            // kept in Error; the server is passed as one host:port string.
            Assert.False(connection.ConnectAllParams("tests", TestDb.Username, TestDb.Password + "-wrong", TestDb.Host + ":" + TestDb.Port, TestDb.Database));
            // 014's login picks its message by this text of the driver's error.
            Assert.Contains("password authentication failed", connection.Error.Message);
            // A failed attempt leaves no connection behind.
            Assert.Null(connection.Connection);
        }

        [Fact]
        public void LoginListsTheUsersProjectsAndLogsTheChosenOne()
        {
            // A user made for the test logs in through the login view model, is offered the
            // projects mapped to them (not one mapped only to someone else), chooses one, and the
            // login is written to user_log.
            CSProject admin = OpenProject();
            // The name is "t" plus ten lowercase hex digits, so it starts with a letter and is
            // usable unquoted as a role name, and it differs from any earlier run's leftovers.
            string user = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // An NpgsqlParameter can sit in only one command's collection, which is why every use
            // below passes name.Clone() rather than name itself.
            var name = new NpgsqlParameter("u", user);
            // mine will be mapped to the new user and other only to the admin, so the offered list
            // can be checked both ways.
            int mine = (int)Scalar(admin, "INSERT INTO project (name, constructor) VALUES (:u, '') RETURNING id", name.Clone());
            int other = (int)Scalar(admin, "INSERT INTO project (name, constructor) VALUES (:u, '') RETURNING id", name.Clone());
            // The view model logs in as this role, so the role must exist with this password
            // before PerformLogin runs.
            Scalar(admin, "CREATE ROLE " + user + " LOGIN PASSWORD 'secret1' IN ROLE galtenix_users");
            Scalar(admin, "INSERT INTO users (username, first_name, last_name, email, administrator_rights, room_rights, equipment_rights, tender_rights, room_surface_treatment_rights, tdb_rights, consignation_rights, its_rights, condition_rights, modelstore_rights) VALUES (:u, 'Anna', 'Berg', '', 2, 1, 1, 1, 1, 1, 1, 1, 1, 1)", name.Clone());
            // This maps the new user to project 1 and to mine, and the admin to other; :u appears
            // twice in the statement but is bound by name once.
            Scalar(admin, "INSERT INTO user_project_map (username, project_id) VALUES (:u, 1), (:u, :p), (:a, :o)", name.Clone(),
                new NpgsqlParameter("p", mine), new NpgsqlParameter("a", TestDb.Username), new NpgsqlParameter("o", other));
            // The variable is declared outside try so that finally can reach the chosen project
            // even when an assertion fails part way through.
            Torvoza.Galtenix.ViewModel.LoginViewModel login = null;
            try
            {
                login = new Torvoza.Galtenix.ViewModel.LoginViewModel("tests") { Username = user, Password = "secret1", SelectedServer = TestDb.Host + ":" + TestDb.Port, SelectedDatabase = TestDb.Database };
                bool completed = false;
                // The event must not fire on the first call, because no project is chosen yet at
                // that point.
                login.LoginCompleteEvent += (sender, e) => completed = true;
                // With no SelectedProject, the call only fills Projects. The second call below,
                // made with a project chosen, is the one that completes the login.
                login.PerformLogin(null);
                Assert.Null(login.ErrorText);
                // Project numbers are strings, which is why the ids are compared through ToString.
                var offered = login.Projects.Select(p => p.Number).ToList();
                Assert.Contains("1", offered);
                Assert.Contains(mine.ToString(), offered);
                Assert.DoesNotContain(other.ToString(), offered);
                Assert.False(completed);

                login.SelectedProject = login.Projects.First(p => p.Number == mine.ToString());
                login.PerformLogin(null);
                Assert.True(completed);
                // The login wrote a user_log row for exactly this user and project, and its client
                // column begins with the client name "tests" and a space.
                Assert.StartsWith("tests ", (string)Scalar(admin, "SELECT client FROM user_log WHERE username = :u AND project_id = :p", name.Clone(), new NpgsqlParameter("p", mine)));

                // Mapped to no project any more (its project now the administrator's), the user is told so at login.
                Scalar(admin, "UPDATE user_project_map SET username = :a WHERE username = :u AND project_id = :p", name.Clone(),
                    new NpgsqlParameter("a", TestDb.Username), new NpgsqlParameter("p", mine));
                // After mine was moved to the admin, this removes the user's last mapping (project
                // 1), so the user has no user_project_map row left.
                Scalar(admin, "DELETE FROM user_project_map WHERE username = :u", name.Clone());
                // A fresh view model is used so that no project list or selection carries over
                // from the first login.
                var none = new Torvoza.Galtenix.ViewModel.LoginViewModel("tests") { Username = user, Password = "secret1", SelectedServer = TestDb.Host + ":" + TestDb.Port, SelectedDatabase = TestDb.Database };
                none.PerformLogin(null);
                Assert.Contains("no access to any project", none.ErrorText);
                // Nothing is preselected when no project is available.
                Assert.Null(none.SelectedProject);
            }
            finally
            {
                // The null-conditional operators skip the close when the test failed before the
                // view model or a selection existed.
                login?.SelectedProject?.RawConnection.Close();
                // Rows are deleted from the tables that refer to the user and the projects first
                // (user_log, then user_project_map), then users and project, and the role is
                // dropped last.
                Scalar(admin, "DELETE FROM user_log WHERE username = :u", name.Clone());
                // This also removes the admin's mappings to other and, after the move, to mine.
                Scalar(admin, "DELETE FROM user_project_map WHERE project_id IN (:p, :o) OR username = :u", name.Clone(), new NpgsqlParameter("p", mine), new NpgsqlParameter("o", other));
                Scalar(admin, "DELETE FROM users WHERE username = :u", name.Clone());
                Scalar(admin, "DELETE FROM project WHERE id IN (:p, :o)", new NpgsqlParameter("p", mine), new NpgsqlParameter("o", other));
                Scalar(admin, "DROP ROLE IF EXISTS " + user);
            }
        }

        [Fact]
        public void DefaultPriorityFallsBackToLowestPriorityInTable()
        {
            CSProject project = OpenProject();
            // Precondition: no default-priority preference is set, so GetDefaultPriority has to
            // fall back to the article_room_priority table.
            Assert.Null(project.GetPreferenceValue("default-priority"));
            string unique = "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Scalar(project, "INSERT INTO article_room_priority (priority) VALUES (:p)", new NpgsqlParameter("p", unique));
            try
            {
                // The expected value is the first priority in the database's sort order, trimmed,
                // so the test holds whatever rows were there before; the inserted row need not be
                // the lowest one.
                string lowest = Scalar(project, "SELECT priority FROM article_room_priority ORDER BY priority LIMIT 1").ToString().Trim();
                Assert.Equal(lowest, project.GetDefaultPriority());
            }
            finally
            {
                // Only the row with this test's unique value is removed.
                Scalar(project, "DELETE FROM article_room_priority WHERE priority = :p", new NpgsqlParameter("p", unique));
            }
        }

        [Fact]
        public void ItemGroupsAndItemsLoadAndSaveThroughBuilders()
        {
            // A new item group saved through its builder, an item in it loaded through the
            // article builder, the group renamed and saved.
            CSProject project = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A level name is seeded only when the table is empty, and the flag records this so
            // that finally removes only what this test added.
            bool addedLevelName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM article_func_structure_name")) == 0;
            if (addedLevelName)
                Scalar(project, "INSERT INTO article_func_structure_name (level_id, name, no) VALUES (0, 'Group', 0)");
            var levels = new ArticleLevelBuilder();
            // CreateNewItem gives an unsaved level; after Save, the generated level_id can be read
            // from it.
            ArticleLevel level = levels.CreateNewItem();
            level.SetValue(ArticleLevelTableRow.Attribute.name, "level " + unique);
            Assert.True(level.Save());
            int levelId = (int)level.GetValue(ArticleLevelTableRow.Attribute.level_id);
            // The article is inserted with SQL and tied to the new level through level_id; only
            // its loading goes through the builder.
            int articleId = (int)Scalar(project, "INSERT INTO article (article_func_no, name, level_id) VALUES (:f, :n, :l) RETURNING article_id",
                new NpgsqlParameter("f", "T" + unique), new NpgsqlParameter("n", "Chair " + unique), new NpgsqlParameter("l", levelId));
            try
            {
                ArticleBuilder articles = project.ArticleBuilder;
                // The builder turns these attribute ids into definitions, which become the columns
                // to load; Id, Name and the function number are the values read below.
                var attributes = new[] { ArticleBuilder.AttributeId, ArticleBuilder.AttributeName, ArticleBuilder.AttributeArticleFunctionNumber }.Select(articles.GetAttributeDefinition);
                // Filtering on the unique function number means exactly one article matches,
                // however many others exist.
                var found = articles.GetItemsByCondition(ArticleBuilder.AttributeArticleFunctionNumber, "=", "T" + unique, attributes);
                Assert.Single(found);
                Assert.Equal(articleId, found[0].Id);
                Assert.Equal("Chair " + unique, found[0].Name);

                // GetItem loads the level again by id, as a separate object from the one created
                // above.
                ArticleLevel loaded = levels.GetItem(levelId);
                loaded.SetValue(ArticleLevelTableRow.Attribute.name, "renamed " + unique);
                Assert.True(loaded.Save());
                // Level names are stored in article_func_structure, keyed by level_id.
                Assert.Equal("renamed " + unique, Scalar(project, "SELECT name FROM article_func_structure WHERE level_id = :id", new NpgsqlParameter("id", levelId)));
                // An id that cannot exist yields null.
                Assert.Null(levels.GetItem(-1));
            }
            finally
            {
                // The article is deleted before its level because it refers to that level through
                // level_id.
                Scalar(project, "DELETE FROM article WHERE article_id = :id", new NpgsqlParameter("id", articleId));
                Scalar(project, "DELETE FROM article_func_structure WHERE level_id = :id", new NpgsqlParameter("id", levelId));
                if (addedLevelName)
                    Scalar(project, "DELETE FROM article_func_structure_name");
            }
        }

        [Fact]
        public void RoomLoadsThroughBuilderAndRenameSaves()
        {
            // Rooms of the project loaded through the room builder (function structure joins), a
            // rename saved.
            CSProject project = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Only project 1's level names count, and one is added only if that project has none.
            bool addedLevelName = Convert.ToInt64(Scalar(project, "SELECT count(*) FROM room_function_structure_name WHERE project_id = 1")) == 0;
            if (addedLevelName)
                Scalar(project, "INSERT INTO room_function_structure_name (name, no, project_id) VALUES ('Function', 0, 1)");
            // The level row is inserted directly, and its returned id becomes the room's level.
            int levelId = (int)Scalar(project, "INSERT INTO room_function_structure (name, no, project_id) VALUES (:n, 98, 1) RETURNING id", new NpgsqlParameter("n", "function " + unique));
            int roomId = (int)Scalar(project, "INSERT INTO room (room_func_no, name, level) VALUES (:f, :n, :l) RETURNING id",
                new NpgsqlParameter("f", "R" + unique), new NpgsqlParameter("n", "Office " + unique), new NpgsqlParameter("l", levelId));
            try
            {
                RoomBuilder rooms = project.RoomBuilder;
                var attributes = new[] { RoomBuilder.ROOM_ATTRIBUTE_ID, RoomBuilder.NAME, RoomBuilder.ROOM_ATTRIBUTE_FULL_NAME, RoomBuilder.ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER }.Select(rooms.GetAttributeDefinition);
                // The unique function number limits the match to this test's room.
                var found = rooms.GetItemsByCondition(RoomBuilder.ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER, "=", "R" + unique, attributes);
                Assert.Single(found);
                Room room = found[0];
                Assert.Equal(roomId, room.Id);
                Assert.Equal("Office " + unique, room.Name);

                // Setting Name changes only the object; Save writes the change, which is checked
                // by reading the row back.
                room.Name = "Meeting " + unique;
                Assert.True(room.Save());
                Assert.Equal("Meeting " + unique, Scalar(project, "SELECT name FROM room WHERE id = :id", new NpgsqlParameter("id", roomId)));
            }
            finally
            {
                // The room goes first because it refers to the level.
                Scalar(project, "DELETE FROM room WHERE id = :id", new NpgsqlParameter("id", roomId));
                Scalar(project, "DELETE FROM room_function_structure WHERE id = :id", new NpgsqlParameter("id", levelId));
                if (addedLevelName)
                    Scalar(project, "DELETE FROM room_function_structure_name WHERE project_id = 1");
            }
        }

        [Fact]
        public void OccurrenceInRoomWithoutListCreatesTheRoomsOwnList()
        {
            // An article put in a room whose list of that type is not created yet: the room
            // gets its own (unique) list first, then the occurrence is saved.
            CSProject setup = OpenProject();
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Because INSERT ... SELECT with RETURNING inserts nothing when a row already exists,
            // depth is either the new id or null. The cleanup turns null into -1, so it deletes
            // nothing it didn't add.
            object depth = Scalar(setup, "INSERT INTO room_function_structure_name (name, no, project_id) SELECT 'Function', 0, 1 WHERE NOT EXISTS (SELECT 1 FROM room_function_structure_name WHERE project_id = 1) RETURNING id");
            // This works the same way as depth, for the item-group level names.
            object groupLevel = Scalar(setup, "INSERT INTO article_func_structure_name (level_id, name, no) SELECT 0, 'Group', 0 WHERE NOT EXISTS (SELECT 1 FROM article_func_structure_name) RETURNING id");
            int listId = (int)Scalar(setup, "INSERT INTO equipment_list_type (name, position) VALUES (:n, 99) RETURNING id", new NpgsqlParameter("n", "list " + unique));
            RoomLevel newLevel = setup.RoomLevelBuilder.CreateNewItem();   // the project's level, number 97
            newLevel.SetValue("name", "function " + unique);
            newLevel.SetValue("no", "97");
            Assert.True(newLevel.Save());
            // Id is valid once Save has succeeded.
            int levelId = newLevel.Id;
            // :n is used for both the function number and the name.
            int roomId = (int)Scalar(setup, "INSERT INTO room (room_func_no, name, level) VALUES (:n, :n, :l) RETURNING id", new NpgsqlParameter("n", "R" + unique), new NpgsqlParameter("l", levelId));
            int groupId = (int)Scalar(setup, "INSERT INTO article_func_structure (name, no) VALUES (:n, 97) RETURNING level_id", new NpgsqlParameter("n", "group " + unique));
            int articleId = (int)Scalar(setup, "INSERT INTO article (article_func_no, name, level_id) VALUES (:n, :n, :g) RETURNING article_id", new NpgsqlParameter("n", "A" + unique), new NpgsqlParameter("g", groupId));
            // Each statement below gets its own clones of all three parameters, whether it names
            // them or not.
            var ids = new[] { new NpgsqlParameter("r", roomId), new NpgsqlParameter("l", listId), new NpgsqlParameter("a", articleId) };
            try
            {
                CSProject project = OpenProject();   // its builders know the new list type
                Room room = project.RoomBuilder.GetItem(roomId);
                // Before the occurrence is added, the room has no list of this type.
                Assert.Equal(Room.Type.NA, room.GetEquipmentType(listId));
                var aggregated = new AggregatedRoomArticleOccurrence(room, project.ArticleBuilder.GetItem(articleId), null);
                // The quantity 2 given here is what article_room_quantity is checked for below.
                Assert.True(aggregated.AddOccurrence(2, listId));
                Assert.Single(aggregated.Occurrences);
                Assert.Equal(Room.Type.UNIQUE, room.GetEquipmentType(listId));
                // The UNIQUE type is stored as 1, and Assert.Equal compares it with an int, so the
                // column must come back as Int32.
                Assert.Equal(1, Scalar(project, "SELECT type FROM room_equipment_type WHERE room_id = :r AND equipment_list_type_id = :l", ids.Select(p => p.Clone()).ToArray()));
                // The quantity goes through Convert.ToInt32, so the assertion does not depend on
                // the column's numeric type.
                Assert.Equal(2, Convert.ToInt32(Scalar(project, "SELECT quantity FROM article_room_quantity WHERE room_id = :r AND equipment_list_type_id = :l AND article_id = :a", ids.Select(p => p.Clone()).ToArray())));
            }
            finally
            {
                // Deletes run from the dependent rows outward: quantities and room types, then the
                // room and its level, the article and its group, the list type, and last the name
                // rows this test created.
                Scalar(setup, "DELETE FROM article_room_quantity WHERE room_id = :r", ids.Select(p => p.Clone()).ToArray());
                Scalar(setup, "DELETE FROM room_equipment_type WHERE room_id = :r", ids.Select(p => p.Clone()).ToArray());
                Scalar(setup, "DELETE FROM room WHERE id = :r", ids.Select(p => p.Clone()).ToArray());
                Scalar(setup, "DELETE FROM room_function_structure WHERE id = :l", new NpgsqlParameter("l", levelId));
                Scalar(setup, "DELETE FROM article WHERE article_id = :a", ids.Select(p => p.Clone()).ToArray());
                Scalar(setup, "DELETE FROM article_func_structure WHERE level_id = :g", new NpgsqlParameter("g", groupId));
                Scalar(setup, "DELETE FROM equipment_list_type WHERE id = :l", ids.Select(p => p.Clone()).ToArray());
                Scalar(setup, "DELETE FROM room_function_structure_name WHERE id = :d", new NpgsqlParameter("d", depth ?? -1));
                Scalar(setup, "DELETE FROM article_func_structure_name WHERE id = :d", new NpgsqlParameter("d", groupLevel ?? -1));
            }
        }

        [Fact]
        public void ExcelHelperWritesHeaderAndDataAndReadsThemBack()
        {
            // Excel export helper: header at the header row, data below it, read back by row.
            var excel = new ExcelWrapperBase();
            excel.StartExcel();
            // FillHeader returns the first data row, and the header sits on the row above it, as
            // the reads at dataRow - 1 show.
            int dataRow = excel.FillHeader(new[,] { { "No", "Name" } });
            // The column formats are applied from dataRow over 2 rows before the data is written;
            // the leading-zero assertion below depends on that order.
            excel.FormatColumns(new[] { "C", "S" }, 0, dataRow, 2);
            excel.FillData(new object[,] { { "001", "Room A" }, { "002", "Room B" } }, dataRow);

            // The arguments are row, first column and last column, all 1-based: columns 1 to 2
            // give both header cells, and 2 to 2 gives only the second.
            object[] header = excel.ReadOneRow(dataRow - 1, 1, 2);
            Assert.Equal(new object[] { "No", "Name" }, header);
            Assert.Equal(new object[] { "Name" }, excel.ReadOneRow(dataRow - 1, 2, 2));   // one cell
            // The arguments are first column, first row, last column and last row, and the result
            // is a 1-based array indexed [row, column]; so data[2, 2] is row dataRow + 1, column
            // 2.
            object[,] data = excel.ReadMultipleRows(1, dataRow, 2, dataRow + 1);
            Assert.Equal("001", data[1, 1]);   // text format keeps the leading zeros
            Assert.Equal("Room B", data[2, 2]);
            // A single-cell range gives a one-by-one array.
            Assert.Equal("Room B", excel.ReadMultipleRows(2, dataRow + 1, 2, dataRow + 1)[1, 1]);
            // The used range ends at the second data row, so its last row is dataRow + 1, and two
            // columns are used.
            Assert.Equal(dataRow + 1, excel.GetUsedRows());
            Assert.Equal(2, excel.GetUsedCols());
        }

        [Fact]
        public void ExcelHelperOpensOnlyExistingExcelFiles()
        {
            var excel = new ExcelWrapperBase();
            string text = Path.GetTempFileName();
            try
            {
                // A file that exists but has the temporary-file extension is refused.
                Assert.False(excel.SetFilePathToOpen(text, true));
                // An .xlsx path that does not exist is refused as well.
                Assert.False(excel.SetFilePathToOpen(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx"), true));
                // With the second argument false, a null path is accepted.
                Assert.True(excel.SetFilePathToOpen(null, false));
            }
            finally
            {
                // GetTempFileName creates the file, so it has to be removed here.
                File.Delete(text);
            }
        }
    }
}
