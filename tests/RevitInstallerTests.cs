/*
 * Exercises RevitPluginInstaller's Install and Uninstall against a throwaway add-ins folder. The
 * constructor points REVIT_ADDINS_ROOT at a fresh temp directory with 2019 and 2020 subfolders,
 * lists the installed products in REVIT_INSTALLED_PRODUCTS, and makes sure the 2019 add-in DLL
 * exists beside the installer assembly. Dispose undoes all three. The tests then load the written
 * galtenix.addin XML to check which versions got a manifest and what its AddIn entry holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torvoza.Galtenix;
using Xunit;

namespace Galtenix.Tests
{
    /// <summary>The installer writes and removes the Revit add-in manifest.</summary>
    public class RevitInstallerTests : IDisposable
    {
        /// <summary>
        /// A GUID suffix gives every test instance its own folder, and xUnit builds a new instance
        /// per test, so manifests are never shared between tests.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "revitaddins-" + Guid.NewGuid().ToString("N"));
        private readonly bool createdPlugin;
        /// <summary>
        /// Install is expected to point the manifest's Assembly element at this file, which lies in
        /// the directory of the assembly holding RevitPluginInstaller.
        /// </summary>
        private readonly string plugin = Path.Combine(Path.GetDirectoryName(typeof(RevitPluginInstaller).Assembly.Location), "galtenixRevitLink_Revit2019.dll");

        public RevitInstallerTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "2019"));
            Directory.CreateDirectory(Path.Combine(root, "2020"));
            Environment.SetEnvironmentVariable("REVIT_ADDINS_ROOT", root);
            // Only Revit2019 has both a product entry and a checked folder; 2020 also has a
            // folder, so a missing 2020 manifest shows the entry was skipped for its product
            // string, not for lack of a directory.
            Environment.SetEnvironmentVariable("REVIT_INSTALLED_PRODUCTS", "Revit2013;Revit2019;Revit2020:Cloud");
            // the real add-in is in bin when 006 is built; a placeholder only when it is not
            createdPlugin = !File.Exists(plugin);
            if (createdPlugin)
                File.WriteAllText(plugin, "");
        }

        public void Dispose()
        {
            // Environment variables are process-wide, so both are cleared before other tests run.
            Environment.SetEnvironmentVariable("REVIT_ADDINS_ROOT", null);
            Environment.SetEnvironmentVariable("REVIT_INSTALLED_PRODUCTS", null);
            // Only a file this constructor wrote is deleted; an add-in DLL already in place is
            // left alone.
            if (createdPlugin)
                File.Delete(plugin);
            // The recursive delete also removes any manifest a failed assertion left behind.
            Directory.Delete(root, true);
        }

        [Fact]
        public void InstallWritesManifestAndUninstallRemovesIt()
        {
            var manifest = Path.Combine(root, "2019", "galtenix.addin");

            // Install's returned text names each version that got a new manifest, and Uninstall's
            // names each one removed; the test only checks that the 2019 line is contained in it.
            Assert.Contains("Plugin for Autodesk Revit 2019 installed", RevitPluginInstaller.Install());
            var addIn = XDocument.Load(manifest).Root.Elements("AddIn").Single();
            Assert.Equal("db6ec9ef-3664-40c0-9727-6d905e8d8b3c", (string)addIn.Element("AddInId"));
            Assert.Equal("Torvoza.Galtenix.Revit.GaltenixRevitPlugin", (string)addIn.Element("FullClassName"));
            Assert.EndsWith("galtenixRevitLink_Revit2019.dll", (string)addIn.Element("Assembly"));
            // Revit 2013 is too old and the cloud edition is not supported.
            Assert.False(File.Exists(Path.Combine(root, "2020", "galtenix.addin")));

            Assert.Contains("Plugin for Autodesk Revit 2019 uninstalled", RevitPluginInstaller.Uninstall());
            Assert.False(File.Exists(manifest));
        }

        [Fact]
        public void ReinstallUpdatesOwnEntryAndKeepsOtherAddIns()
        {
            var manifest = Path.Combine(root, "2019", "galtenix.addin");
            // The seeded manifest already holds an entry with the same AddInId but an old assembly
            // and class name, next to an unrelated Command add-in.
            new XDocument(new XElement("RevitAddIns",
                new XElement("AddIn", new XAttribute("Type", "Application"),
                    new XElement("Name", "galteNixRevitPlugin"), new XElement("Assembly", "old.dll"),
                    new XElement("AddInId", "db6ec9ef-3664-40c0-9727-6d905e8d8b3c"), new XElement("FullClassName", "Old.Class"), new XElement("VendorId", "ELRIDEX")),
                new XElement("AddIn", new XAttribute("Type", "Command"), new XElement("Name", "Other")))).Save(manifest);

            // Only an updated entry: nothing is reported as newly installed.
            Assert.Equal(string.Empty, RevitPluginInstaller.Install());
            var addIns = XDocument.Load(manifest).Root.Elements("AddIn").ToList();
            // Two entries remain: the old one was rewritten in place rather than a second one
            // appended, and the foreign add-in survives.
            Assert.Equal(2, addIns.Count);
            var own = addIns.Single(a => (string)a.Attribute("Type") == "Application");
            Assert.EndsWith("galtenixRevitLink_Revit2019.dll", (string)own.Element("Assembly"));
            Assert.Equal("Torvoza.Galtenix.Revit.GaltenixRevitPlugin", (string)own.Element("FullClassName"));
        }
    }
}
