extern alias Classes;
using System;
using System.Linq;
using Classes::Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Xunit;
using static Galtenix.Tests.Part004Tests;
using SQLQuery = Classes::SQLQuery;

namespace Galtenix.Tests
{
    /// <summary>
    /// TIDA import configurations kept in tdb_ifc_import_configuration. The system and
    /// component builder's path cannot run under Mono: SystemViewModel and ComponentViewModel
    /// override WPF-typed members (HorizontalAlignment, ImageSource, Brush), see notes/p0910.md.
    /// </summary>
    public class TidaImportTests
    {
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
            // A second configuration (another domain) with its own component configuration.
            TdbImportConfiguration other = new TdbImportConfigurationBuilder(project).CreateNewItem();
            other.Name = "Other " + unique;
            other.Domain = "EL";
            other.NewComponentConfiguration().IfcClasses.Add("IfcLightFixture");
            Assert.True(other.Save());

            // The import window lists all configurations by label "domain: name"; a configuration
            // reads its own component configurations (not another's) and their attribute mappings back.
            TdbImportConfiguration loaded = new TdbImportConfigurationBuilder(project).GetAllItems().Single(c => c.Name == "Config " + unique);
            Assert.Equal("VVS: Config " + unique, loaded.Label);
            Assert.False(loaded.HasChanged);
            TdbImportComponentConfiguration loadedComponent = loaded.ComponentConfigurations.Single();
            Assert.Equal(new[] { "IfcFlowTerminal" }, loadedComponent.IfcClasses);
            Assert.Equal("Pset_" + unique + ".Code", loadedComponent.InstanceAttributes.Single().IfcAttribute);
            Assert.Equal("IfcLightFixture", new TdbImportConfigurationBuilder(project).GetAllItems().Single(c => c.Name == "Other " + unique).ComponentConfigurations.Single().Label);

            loaded.IsDeleted = true;
            Assert.True(loaded.Save());
            other.IsDeleted = true;
            Assert.True(other.Save());
            Assert.DoesNotContain(new TdbImportConfigurationBuilder(project).GetAllItems(), c => c.Name == "Config " + unique);
        }
    }
}
