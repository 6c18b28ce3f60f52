using System;
using System.IO;
using System.Linq;
using edmiNET.EDMIVBLib;
using edmiNET.edmiCOM;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using Xunit;

namespace Galtenix.Tests
{
    /// <summary>L1: typed IFC classes (013) over the EDM model store (stand-in reading an IFC file).</summary>
    [Collection("EDM store")] // EDMI_STANDIN_HOME is process-wide
    public class EdmTests : IDisposable
    {
        private const string Ifc = @"ISO-10303-21;
HEADER;
FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');
FILE_NAME('test.ifc','2020-01-01T00:00:00',(''),(''),'','','');
FILE_SCHEMA(('IFC2X3'));
ENDSEC;
DATA;
#1=IFCOWNERHISTORY($,$,$,.ADDED.,$,$,$,1217620436);
#10=IFCBUILDINGSTOREY('0h$ksovXH3Jeg0w$H7xwOW',#1,'Plan 1',$,$,$,$,$,.ELEMENT.,3.5);
#20=IFCWALLSTANDARDCASE('2O2Fr$t4X7Zf8NOew3FLOH',#1,'Vegg A','Yttervegg',$,$,$,'W-01');
#30=IFCWALLTYPE('1xA9$Hjz9B2wGc0dJ4aWYr',#1,'Betong 200',$,$,$,$,$,$,.STANDARD.);
#40=IFCRELDEFINESBYTYPE('3vB2YO$MX4xv5uCqZZG05x',#1,$,$,(#20),#30);
ENDSEC;
END-ISO-10303-21;
";

        private readonly string store = Path.Combine(Path.GetTempPath(), "edmtests-" + Guid.NewGuid().ToString("N"));
        private readonly RemoteQuery query = new RemoteQuery();

        public EdmTests()
        {
            Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", store);
            query.InitialiseForTCP("galtenix_admin", "galtenix", "galtenix", 9090, "localhost", "Galtenix.Tests");
            var admin = new RemoteAdmin();
            admin.UseRemoteQuerySettings(query);
            admin.CreateRepository("Workspace");
            query.CreateModel("Workspace", "Model", "IFC2X3");

            var file = Path.Combine(store, "segment.ifc");
            File.WriteAllText(file, Ifc);
            query.SetFileMapping(file, "GetArchiveFile", true);
            query.SetQueryArgumentString(1, "Workspace", tagSdaiPrimitiveType.eSdaiSTRING);
            query.SetQueryArgumentString(2, "Model", tagSdaiPrimitiveType.eSdaiSTRING);
            query.SetQueryArgumentString(3, file, tagSdaiPrimitiveType.eSdaiSTRING);
            Assert.Equal(0, query.ExecuteQuery("IFCSegmentFunctions", "MergeSegments", "", 0, "", 0, 0).GetLastError);
            query.Repository = "Workspace";
            query.Model = "Model";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", null);
            Directory.Delete(store, true);
        }

        [Fact]
        public void L1_LoadsInstancesValuesReferencesAndAggregates()
        {
            var objectStore = IfcObjectStore.GetInstance(query);

            var storey = objectStore.GetAll<IfcBuildingStorey>().Single();
            Assert.Equal("Plan 1", storey.Name.ToString());
            Assert.Equal(3.5m, (decimal?)storey.Elevation);
            Assert.Equal(IfcElementCompositionEnum.ELEMENT, storey.CompositionType);

            var wall = (IfcWallStandardCase)objectStore.GetAllWithSubtypes<IfcElement>().Single();
            Assert.Equal("W-01", wall.Tag.ToString());
            Assert.Equal("Yttervegg", wall.Description.ToString());
            Assert.Equal(1217620436, (int?)wall.OwnerHistory.CreationDate);
            Assert.Equal(IfcChangeActionEnum.ADDED, wall.OwnerHistory.ChangeAction);
            Assert.Same(storey.OwnerHistory, wall.OwnerHistory);

            var byType = wall.IsDefinedBy.OfType<IfcRelDefinesByType>().Single();
            Assert.Same(wall, byType.RelatedObjects.Single());
            var type = Assert.IsType<IfcWallType>(byType.RelatingType);
            Assert.Equal("Betong 200", type.Name.ToString());
        }

        [Fact]
        public void MissingInstanceGivesNullAndMissingQueryFunctionIsReported()
        {
            var command = EdmCommand.CreateCommand(query);
            Assert.Null(command.GetInstance(999));
            Assert.Equal(11268, Assert.Throws<EdmCommandException>(() => command.ExecuteQuery("galtenix", "GetTypeObjects", "IFCWALLTYPE")).Code);
        }
    }
}
