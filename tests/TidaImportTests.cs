extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Npgsql;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Vulcan;
using Xunit;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    /// <summary>
    /// C30 (009): TIDA import configurations kept in tdb_ifc_import_configuration. The system and
    /// component builder's path cannot run under Mono: SystemViewModel and ComponentViewModel
    /// override WPF-typed members (HorizontalAlignment, ImageSource, Brush), see notes/p0910.md.
    /// </summary>
    public class TidaImportTests
    {
        private static readonly NpgsqlConnectionStringBuilder TestDb = new NpgsqlConnectionStringBuilder(
            Environment.GetEnvironmentVariable("GALTENIX_TEST_DB") ?? "Host=localhost;Port=5432;Database=galtenix;Username=galtenix_admin;Password=galtenix");

        private static Project OpenProject(string cNumber)
        {
            var connection = new cSQLConnection();
            Assert.True(connection.ConnectAllParams("tests", TestDb.Username, TestDb.Password, TestDb.Host + ":" + TestDb.Port, TestDb.Database), connection.Error?.Message);
            var appData = new AppData(connection, TestDb.Host, TestDb.Database);
            var q = new SQLQuery(connection, "SELECT * FROM users WHERE username=?", new __Array(new __Usual[] { TestDb.Username }));
            Assert.True(q.Success && !q.EOF);
            appData.CurrentUser = new User(TestDb.Username, q.FieldGetIntByName("administrator_rights"), q.FieldGetIntByName("room_rights"),
                q.FieldGetIntByName("equipment_rights"), q.FieldGetIntByName("tender_rights"), q.FieldGetIntByName("room_surface_treatment_rights"),
                q.FieldGetIntByName("tdb_rights"), q.FieldGetIntByName("consignation_rights"), q.FieldGetIntByName("its_rights"),
                q.FieldGetIntByName("condition_rights"), q.FieldGetIntByName("modelstore_rights"), TestDb.Password);
            q.Close();
            appData.ReadPrefsFromDbAndRegistry();
            appData.LoadProjects();
            for (int i = 0; i < (int)appData.Projects.Count; i++)
            {
                var project = (Project)__Usual.ToObject(appData.Projects.__GetElement(i));
                if (project.Number == cNumber)
                    return project;
            }
            return null;
        }

        [Fact]
        public void ImportConfigurationSavedListedAndDeleted()
        {
            Project project = OpenProject("1");
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            var builder = new TdbImportConfigurationBuilder(project);
            TdbImportConfiguration configuration = builder.CreateNewItem();
            configuration.Name = "Config " + unique;
            configuration.Domain = "VVS";
            TdbImportComponentConfiguration component = configuration.NewComponentConfiguration();
            component.IfcClasses.Add("IfcFlowTerminal");
            component.NewInstanceAttributeConfiguration().IfcAttribute = "Pset_" + unique + ".Code";
            Assert.True(configuration.HasChanged);
            Assert.True(configuration.Save());

            // The import window lists all configurations by label "domain: name"; a configuration
            // reads its component configurations and their attribute mappings back.
            TdbImportConfiguration loaded = new TdbImportConfigurationBuilder(project).GetAllItems().Single(c => c.Name == "Config " + unique);
            Assert.Equal("VVS: Config " + unique, loaded.Label);
            Assert.False(loaded.HasChanged);
            TdbImportComponentConfiguration loadedComponent = loaded.ComponentConfigurations.First(c => c.InstanceAttributes.Any(a => a.IfcAttribute == "Pset_" + unique + ".Code"));
            Assert.Contains("IfcFlowTerminal", loadedComponent.IfcClasses);

            loaded.IsDeleted = true;
            Assert.True(loaded.Save());
            Assert.DoesNotContain(new TdbImportConfigurationBuilder(project).GetAllItems(), c => c.Name == "Config " + unique);
        }
    }
}
