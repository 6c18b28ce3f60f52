/*
 * Integration tests of the settings model and the IFC configuration code against a live database.
 * A SettingsTable reads the rows of one table, limited by a WHERE clause on a GUID prefix, so it
 * sees only the test's own rows. Rows change state as they are edited, marked deleted or created,
 * and the persister chosen for each state writes them back. A position normalizer renumbers a
 * page's rows after a delete. The last test saves, reads and deletes an IFC configuration, then
 * drives the configuration manager view model against a model store written to a temporary folder.
 */
extern alias Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.Model.Persisters;
using Xunit;
using static Galtenix.Tests.Part004Tests;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    /// <summary>
    /// 003 settings dialog: lookup tables edited on a settings page and written through the
    /// persisters its row states pick.
    /// </summary>
    [Collection("EDM store")] // the IFC configuration test sets EDMI_STANDIN_HOME, which is process-wide
    public class Part003Tests
    {
        [Fact]
        public void SettingsPageSavesAddedEditedAndRemovedLookupRows()
        {
            // Connect returns a wrapper whose Connection is closed in finally.
            var connection = Connect();
            var prefix = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The culture is saved so that finally can restore it after the test switches to
            // da-DK.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                foreach (var name in new[] { prefix + "E", prefix + "R" })
                {
                    // The E row will be edited and the R row removed, and the first read returns
                    // them in that order.
                    Assert.True(SQLQuery.ExecuteNoneQuery(connection, "INSERT INTO currency(name, note, rate) VALUES (?, ?, ?)",
                        new object[] { name, "old", 1.5 }, false));
                }

                // The currencies page of the settings dialog, limited to this test's rows.
                var table = new SettingsTable(connection, "currency", new List<ISettingsColumn>
                {
                    new SettingsColumn("name").Key(),
                    new SettingsColumn("note"),
                    new SettingsColumn("rate", DbType.Double)
                }, "WHERE name LIKE '" + prefix + "%'");
                // There is one persister per row state, so every row can be saved through the same
                // lookup, including untouched rows that write nothing.
                var persisters = new Dictionary<SettingsRowState, IPersister>
                {
                    { SettingsRowState.Default, new NoopPersister() },
                    { SettingsRowState.Edited, new DefaultUpdatePersister(table) },
                    { SettingsRowState.Deleted, new DefaultDeletePersister(table) },
                    { SettingsRowState.New, new DefaultInsertPersister(table) }
                };

                var rows = table.Read().ToList();
                // Values are strings, with the key column first.
                Assert.Equal(new[] { prefix + "E", prefix + "R" }, rows.Select(x => x.Values[0]));
                // A column built from its name alone gets its label from that name: note becomes
                // LANG_NOTE.
                Assert.Equal("LANG_NOTE", table.Columns.ElementAt(1).ColumnLabel);

                // Renaming the key still finds the row by its original name.
                rows[0].Edit(new List<string> { prefix + "F", "new", "2.25" });
                // This only marks the row; the delete happens when its persister runs.
                rows[1].MarkAsDeleted();
                var added = new SettingsRow(new[] { prefix + "A", "added", "3" }, SettingsRowState.New);
                // A row created as New stays New after Edit, so it is sent to the insert persister
                // rather than the update one.
                added.Edit(new List<string> { prefix + "A", "added", "3" });
                Assert.Equal(SettingsRowState.New, added.State);
                rows.Add(added);

                // Each row's current state picks its persister: rows[0] is Edited, rows[1] is
                // Deleted and added is New.
                Assert.All(rows, row => Assert.True(persisters[row.State].Persist(row)));

                var saved = table.Read().Select(x => string.Join("|", x.Values)).ToList();
                // A was inserted, F replaced E with the new note and rate, and R is gone.
                Assert.Equal(new[] { prefix + "A|added|3", prefix + "F|new|2.25" }, saved);

                // A Danish user (decimal comma) edits only the note: the rate read is written back unchanged.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("da-DK");
                // Last() is the F row, as the order above shows.
                var kept = table.Read().Last();
                // The rate string passed in is the one just read, so only the note differs from
                // the stored row.
                kept.Edit(new List<string> { kept.Values[0], "noted", kept.Values[2] });
                Assert.True(persisters[kept.State].Persist(kept));
                // The rate is read back as 2,25 under da-DK, which means the value is unchanged:
                // the string was parsed in the same culture it was formatted in.
                Assert.Equal(new[] { prefix + "F", "noted", "2,25" }, table.Read().Last().Values);

                // The advanced settings' report page: a report in no folder (saved by the report window's edit dialog
                // with the custom reports' level chosen: parent NULL, shown empty) is renamed there.
                var edit = new Torvoza.Galtenix.ViewModel.NewReportViewModel(new Classes::Torvoza.Galtenix.Classes.Report(0, "", OpenProject("1")), null) { Name = prefix + "R" };
                Assert.True(edit.Ok());
                var reports = new SettingsTable(connection, "report", new List<ISettingsColumn>
                {
                    new SettingsColumn("report_id", "LANG_ID", DbType.Int32).Key(),
                    new SettingsColumn("name").NotNull(),
                    new SettingsColumn("built_in", DbType.Boolean).ReadOnly(),
                    new SettingsColumn("xsl_path"),
                    new SettingsColumn("flag_no", DbType.Int32).NotNull(),
                    new SettingsColumn("static_choices"),
                    new SettingsColumn("parent", DbType.UInt32)
                }, "WHERE name LIKE '" + prefix + "%'", "name, built_in");
                // Single() also checks that only one report carries the prefix.
                var report = reports.Read().Single();
                // Index 6 is parent, whose NULL reads back as an empty string.
                Assert.Equal("", report.Values[6]);
                // Only the name at index 1 changes; every other value is passed back as it was
                // read.
                report.Edit(report.Values.Select((v, i) => i == 1 ? prefix + "S" : v).ToList());
                Assert.True(new DefaultUpdatePersister(reports).Persist(report));
                // This joins name, static_choices and parent (indexes 1, 5 and 6): the result
                // shows the rename was saved and both empty values stayed empty.
                Assert.Equal(prefix + "S||", string.Join("|", reports.Read().Single().Values.Where((v, i) => i == 1 || i >= 5)));
            }
            finally
            {
                // The culture is restored first so that da-DK does not carry over to later tests
                // on this thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                SQLQuery.ExecuteNoneQuery(connection, "DELETE FROM report WHERE name LIKE ?", new object[] { prefix + "%" }, false);
                SQLQuery.ExecuteNoneQuery(connection, "DELETE FROM currency WHERE name LIKE ?", new object[] { prefix + "%" }, false);
                connection.Connection.Close();
            }
        }

        [Fact]
        public void RemovingARowRenumbersThePositionsOfItsPage()
        {
            var connection = Connect();
            var prefix = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // The rows get positions 1, 2 and 3.
                for (var i = 1; i <= 3; i++)
                {
                    Assert.True(SQLQuery.ExecuteNoneQuery(connection, "INSERT INTO standard_room_description_field(name, position) VALUES (?, ?)",
                        new object[] { prefix + i, i }, false));
                }
                // Position is flagged as the page's position column and cannot be edited by hand.
                var table = new SettingsTable(connection, "standard_room_description_field", new List<ISettingsColumn>
                {
                    new SettingsColumn("name").Key(),
                    new SettingsColumn("position", DbType.Int32).NotNull().ReadOnly().AsPosition()
                }, "WHERE name LIKE '" + prefix + "%'");
                // The scope is the same prefix filter without WHERE, which is the form
                // PositionNormalizer takes.
                var scope = "name LIKE '" + prefix + "%'";

                // This is the row at position 2.
                var middle = table.Read().ElementAt(1);
                middle.MarkAsDeleted();
                Assert.True(new DefaultDeletePersister(table).Persist(middle));
                // After the delete, the positions are 1 and 3; Normalize renumbers the rows in
                // scope, so prefix3 moves to 2.
                Assert.True(new PositionNormalizer(table, scope).Normalize());

                var saved = table.Read().Select(x => string.Join("|", x.Values)).ToList();
                Assert.Equal(new[] { prefix + "1|1", prefix + "3|2" }, saved);
            }
            finally
            {
                SQLQuery.ExecuteNoneQuery(connection, "DELETE FROM standard_room_description_field WHERE name LIKE ?", new object[] { prefix + "%" }, false);
                connection.Connection.Close();
            }
        }

        [Fact]
        public void IfcConfigurationSavedWithAnAttributeIsReadBackByNameAndDeleted()
        {
            var connection = Connect();
            var name = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Each test gets its own model-store folder, which finally deletes.
            var store = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p003ifc-" + name);
            Classes::Torvoza.Galtenix.Classes.Project project = null;
            try
            {
                // As the configuration manager adds a configuration and saves a bound item.
                var configuration = new IfcConfiguration(name, connection);
                configuration.AddAttribute(new IfcConfigurationAttribute("BimID", "CORE", "GlobalId", false, "String", "IfcElementType"));
                Assert.True(configuration.Save(connection));

                // The new configuration is listed under its name and not as the default.
                Assert.Contains(IfcConfiguration.GetConfigurationNames(connection), d => d.Name == name && !d.IsDefault);
                // As the IFC writers/reader look it up (004 spells the attribute "BIMID").
                var attribute = IfcConfiguration.GetConfiguration(connection, name).GetAttribute("IfcElementType", "BIMID");
                // The attribute was added as BimID and found as BIMID, so lookup ignores case. The
                // select path is the given prefix, then .GlobalId, then "->", then the element
                // type and name in lower case joined by "_".
                Assert.Equal("IsDefinedBy.GlobalId->ifcelementtype_bimid", attribute.GetEdmiSelect("IsDefinedBy"));

                // Once the configuration is deleted, looking it up by name returns null.
                IfcConfiguration.DeleteConfiguration(name, connection);
                Assert.Null(IfcConfiguration.GetConfiguration(connection, name));

                // The configuration manager on a project connected to a model server: choosing a configuration lists, as the
                // space attributes to bind, the property set values of the model's first space, each with its query path;
                // choosing the articles lists the model's element types.
                Assert.True(new IfcConfiguration(name, connection).Save(connection));
                // The returned id of a new project row, as text, is the number OpenProject opens.
                project = OpenProject(SQLQuery.ExecuteQuery(connection, "INSERT INTO project (name) VALUES ('P003 ifc') RETURNING id").FieldGet(1).ToString());
                // The model has one space with a Pset_SpaceCommon property set holding Category,
                // and one furniture type; these are what the assertions below expect.
                ModelStore(store, "ISO-10303-21;\nHEADER;\nFILE_DESCRIPTION((''),'2;1');\nFILE_NAME('m.ifc','2020-01-01T00:00:00',(''),(''),'','','');\nFILE_SCHEMA(('IFC2X3'));\nENDSEC;\nDATA;\n" +
                    "#1=IFCOWNERHISTORY($,$,$,.ADDED.,$,$,$,1217620436);\n#10=IFCSPACE('1aB2cD3eF4gH5iJ6kL7mN8',#1,'101',$,$,$,$,'Lab',.ELEMENT.,.INTERNAL.,$);\n#20=IFCPROPERTYSINGLEVALUE('Category',$,IFCLABEL('Office'),$);\n" +
                    "#21=IFCPROPERTYSET('9aB2cD3eF4gH5iJ6kL7mN8',#1,'Pset_SpaceCommon',$,(#20));\n#22=IFCRELDEFINESBYPROPERTIES('AaB2cD3eF4gH5iJ6kL7mN8',#1,$,$,(#10),#21);\n#30=IFCFURNITURETYPE('BaB2cD3eF4gH5iJ6kL7mN8',#1,'Chair',$,$,$,$,'T1',$,.CHAIR.);\nENDSEC;\nEND-ISO-10303-21;\n");
                // Model server settings are stored as project preferences, one EDM_ModelServer_
                // key each for Host, Port, User, Group and Password.
                foreach (var setting in new[] { "Host:localhost", "Port:9090", "User:galtenix_admin", "Group:galtenix", "Password:galtenix" })
                    project.WriteRegistryProjectPreference("EDM_ModelServer_" + setting.Split(':')[0], setting.Split(':')[1]);
                var manager = Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithNewConnection(project);
                // The manager must be connected and have its model set before it is bound to the
                // configuration and before the view model reads through it.
                Assert.True(manager.InitializeTCPConnection(new EDMModelServerConnectionParameters(project)) && manager.SetModel("Workspace", "Model"));
                manager.SetProjectConnection(IfcConfiguration.GetConfiguration(connection, name));
                var viewModel = new Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager.IfcConfigurationViewModel(project);
                // Choosing the configuration fills IfcModelAttributes from the model's first
                // space.
                viewModel.SelectedConfigurationDefinition = viewModel.ConfigurationNames.Single(d => d.Name == name);
                // There is one attribute, Category. Its path runs from the space through
                // IsDefinedBy to the property set named Pset_SpaceCommon, then to its Category
                // property's NominalValue.
                Assert.Equal("Category|IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''Category''')].NominalValue",
                    string.Join(",", viewModel.IfcModelAttributes.Select(a => a.Name + "|" + a.Path)));
                // the articles' element types: the model's type entities (the server's GetTypeObjects)
                viewModel.SelectedConfigurationElementType = viewModel.ConfigurationElementTypes.Single(t => t.ObjectName == Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager.ConfigurationElementType.IfcElementType);
                // Only the model's single type entity is listed.
                Assert.Equal(new[] { "IFCFURNITURETYPE" }, viewModel.IfcSubtypes);
            }
            finally
            {
                // The variable is cleared on failure too, so later tests in the process do not see
                // it.
                Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", null);
                if (System.IO.Directory.Exists(store)) System.IO.Directory.Delete(store, true);
                // The project number is the id as text, which is converted back to an int for the
                // delete.
                if (project != null) SQLQuery.ExecuteNoneQuery(connection, "DELETE FROM project WHERE id=?", new object[] { Convert.ToInt32(project.Number) }, false);
                // This removes the configuration saved a second time for the view model.
                IfcConfiguration.DeleteConfiguration(name, connection);
                connection.Connection.Close();
            }
        }
    }
}
