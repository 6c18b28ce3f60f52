using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ArchiCAD;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Xunit;

namespace Galtenix.Tests
{
    /// <summary>The ArchiCAD add-on (005) driven by the native add-on's stand-in (stubs/ArchiCAD).</summary>
    public class ArchiCADTests
    {
        [Fact]
        public void IdleCommandSelectsZoneThroughRegisteredCallback()
        {
            // Callbacks registered, a SelectZone command queued, run once on idle, then the queue is empty.
            using (var addOn = ArchiCADAddOn.SampleModel())
            {
                IGaltenixHandler handler = new GaltenixHandler();
                addOn.Register(handler);
                addOn.Zones[1].Params["__ZONE_USERDATA__"] = "42";
                IntPtr param = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParameterValue)));
                Marshal.StructureToPtr(new ParameterValue("__ZONE_USERDATA__", "42"), param, false);
                bool cleaned = false;
                handler.EnqueueIdleCommand(IdleCommand.SelectZone, param, p => { Marshal.FreeHGlobal(p); cleaned = true; });

                Assert.True(handler.ExecuteIdleCommand(out bool toBeExecuted, out string errMsg), errMsg);
                Assert.True(toBeExecuted);
                Assert.True(cleaned);
                Assert.Equal(new[] { addOn.Zones[1].Guid }, addOn.Selection);
                Assert.False(handler.ExecuteIdleCommand(out toBeExecuted, out errMsg));
                Assert.False(toBeExecuted);
            }
        }

        [Fact]
        public void DefaultObjectConfigurationLinksItemsByLibraryPartAgainstDatabase()
        {
            // The part of the zone sync that Mono runs (the sync itself needs the BStr callbacks): the
            // default Objects <-> Items configuration, built from the project's item attributes in the test
            // database and the objects' parameters, keys bim_id to the library part name.
            Program.LogIn(Environment.GetEnvironmentVariable("GALTENIX_TEST_DB") ?? Program.DefaultDb);
            var manager = new AcExternalArticleAttributeManager(new[] { new ACExternalAttributeDefinition(new ExternalParameter { Id = "__OBJECT_INFO__" }) });
            var builder = new ObjectAttributeConfigurationBuilder(Torvoza.Galtenix.Classes.CSProject.CurrentInstance);

            var config = builder.GetLastedUsedOrDefaultConfiguration(builder.AllConfigurations(manager));

            Assert.True(config.IsValid);
            Assert.Equal("bim_id", config.KeyAttributeDefinition.GaltenixAttributeDefinition.StringId);
            Assert.Equal("__LIBPART_NAME__", config.ExternalAttributeKeyDefinition.StringId);
        }

        [Fact]
        public void InstallerFindsAddOnFolderAndChecksInstalledFile()
        {
            // An ArchiCAD 64-bit instance registered with its Add-On folder; the add-on file counts
            // as installed once present there, and as up to date only while it equals the source.
            string folder = Path.Combine(Path.GetTempPath(), "acaddons-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string apx = "galteNixAddIn18_x64.apx";
            string source = Path.Combine(Installer.SourceFileInfo.SourceFolder, apx);
            bool createdGraphisoft = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\GRAPHISOFT") == null;
            try
            {
                File.WriteAllText(source, "add-on 18");
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\GRAPHISOFT\ArchiCAD-64\18\Add-On Manager"))
                    key.SetValue("Actual Path", folder);

                Installer installer = Installer.GetInstance();
                Assert.False(installer.AnyAddOnInstalled());
                File.Copy(source, Path.Combine(folder, apx));
                Assert.True(installer.AllAddOnInstalledAndUpToDate());
                File.WriteAllText(Path.Combine(folder, apx), "add-on 17");
                Assert.True(installer.AnyAddOnInstalled());
                Assert.False(installer.AllAddOnInstalledAndUpToDate());
            }
            finally
            {
                File.Delete(source);
                Directory.Delete(folder, true);
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(createdGraphisoft ? @"Software\GRAPHISOFT" : @"Software\GRAPHISOFT\ArchiCAD-64\18", false);
            }
        }
    }
}
