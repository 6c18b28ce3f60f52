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
    /// C30 (009): TIDA import configurations kept in tdb_ifc_import_configuration. The system and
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
