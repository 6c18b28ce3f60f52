using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ArchiCAD;
using Npgsql;
using Torvoza.Galtenix.AddOns.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Xunit;

namespace Galtenix.Tests
{
    /// <summary>
    /// A test over the native callbacks: their error block (ErrorDescription) and element records
    /// (AcElementInfo, ExternalParameter) carry BStr fields, which Mono does not marshal in
    /// structures ("marshaling conversion 3 not implemented"); they run under .NET Framework.
    /// </summary>
    public sealed class NativeCallbackFactAttribute : FactAttribute
    {
        public NativeCallbackFactAttribute()
        {
            if (Type.GetType("Mono.Runtime") != null)
                Skip = "Mono does not marshal BStr fields of structures (the add-on's COM contract)";
        }
    }

    /// <summary>The ArchiCAD add-on (005) driven by the native add-on's stand-in (stubs/ArchiCAD).</summary>
    public class ArchiCADTests
    {
        [Fact]
        public void ZoneParameterDefinitionsKeepComputedValuesReadOnly()
        {
            // A2: model parameters as attribute definitions of a configuration; area is read-only even
            // when reported writable, a parameter without description is labelled by its id.
            var area = new ACExternalAttributeDefinition(new ExternalParameter { Id = "ROOM_AREA", Description = "Area" });
            var custom = new ACExternalAttributeDefinition(new ExternalParameter { Id = "MY_PARAM" });
            Assert.True(area.IsReadOnly);
            Assert.False(custom.IsReadOnly);
            Assert.Equal("MY_PARAM", custom.Label);
            Assert.Equal("Zone", custom.GroupLabel);

            // Object parameters plus the library part name and object info; one with an equal id is listed once.
            var manager = new AcExternalArticleAttributeManager(new[] { custom, new ACExternalAttributeDefinition(new ExternalParameter { Id = "__OBJECT_INFO__" }) });
            Assert.Equal(new[] { "MY_PARAM", "__OBJECT_INFO__", "__LIBPART_NAME__" }, manager.GetAllExternalAttributeDefinitions().Select(d => d.StringId));
        }

        [Fact]
        public void RoomProviderAnswersNativeCallbackWithRoomToLink()
        {
            // A1: the native side hands IRoomProvider a function pointer; it is called back with the room.
            string linked = null;
            LinkZoneToRoomId callback = room => linked = room;
            IRoomProvider provider = new RoomProvider();
            provider.SelectRoomToLink(Marshal.GetFunctionPointerForDelegate(callback));
            GC.KeepAlive(callback);
            Assert.Equal("01.001", linked);
        }

        [NativeCallbackFact]
        public void ZoneOptionAndLabelComeThroughCallbacks()
        {
            using (var addOn = ArchiCADAddOn.SampleModel())
            {
                addOn.CurrentFloor = 1;
                var key = new ACExternalAttributeDefinition(ArchiCADAddOn.ZoneParameters[0]);
                AcZoneItem zone = Assert.Single(addOn.CallbackHandler.GetZones(GetZoneOption.CurrentFloor, key));
                Assert.Equal(addOn.Zones[2].Guid, zone.Guid);
                Assert.Equal("2.001 - Storage", zone.Label);
            }
        }

        [NativeCallbackFact]
        public void FailedCallbackThrowsAddOnExceptionWithItsMessage()
        {
            using (var addOn = ArchiCADAddOn.SampleModel())
            {
                var e = Assert.Throws<AddOnException>(() => addOn.CallbackHandler.GetParameters("no-such-guid", new[] { "ROOM_NAME" }));
                Assert.Equal("Element no-such-guid not found.", e.Message);
            }
        }

        [NativeCallbackFact]
        public void CommitSkipsReadOnlyParameterAndRemembersIt()
        {
            using (var addOn = ArchiCADAddOn.SampleModel())
            {
                var handler = addOn.CallbackHandler;
                var zone = new AcZoneItem(handler, handler.GetElementLinkInfo(addOn.Zones[0].Guid, "ROOM_NUMBER"));
                var area = new ACExternalAttributeDefinition(ArchiCADAddOn.ZoneParameters[2]);
                var name = new ACExternalAttributeDefinition(ArchiCADAddOn.ZoneParameters[1]);
                zone.SetElementValue(99.5, area);
                zone.SetElementValue("Open office", name);

                Assert.False(zone.CommitChanges(true, false));
                Assert.True(zone.CommitChanges(true, true));
                Assert.Equal("Open office", addOn.Zones[0].Params["ROOM_NAME"]);
                Assert.Equal("18.5", addOn.Zones[0].Params["ROOM_AREA"]);
                Assert.Contains(area, zone.ReadOnlyAttributes);
                Assert.True(zone.SetElementValue(1, area));
            }
        }

        [Fact]
        public void InstallerFindsAddOnFolderAndChecksInstalledFile()
        {
            // A4: an ArchiCAD 64-bit instance registered with its Add-On folder; the add-on file counts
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
