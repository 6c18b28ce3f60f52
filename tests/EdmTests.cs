/*
 * Loads a small IFC2X3 model into a fresh model store for each test and checks that the typed IFC
 * classes read it back as one connected graph of shared instances, covering attribute values,
 * references between entities and inverse relations. The constructor passes the folder and the
 * model text to Part004Tests.ModelStore and keeps the RemoteQuery it returns.
 * IfcObjectStore.GetInstance then reads every object through that query. Dispose clears
 * EDMI_STANDIN_HOME and deletes the folder, which is why the class shares its collection with the
 * upload tests that set the same variable.
 */
using System;
using System.IO;
using System.Linq;
using edmiNET.edmiCOM;
using Torvoza.Edm;
using Torvoza.Edm.IfcClasses;
using Xunit;

namespace Galtenix.Tests
{
    /// <summary>Typed IFC classes (013) over the EDM model store (stand-in reading an IFC file).</summary>
    [Collection("EDM store")] // EDMI_STANDIN_HOME is process-wide
    public class EdmTests : IDisposable
    {
        /// <summary>
        /// Every rooted entity points at owner history #1. Entities #15 to #18 chain the project,
        /// site, building, storey and the two spaces. #21 groups both spaces into zone #19, #24
        /// gives only space #13 the property set #23, and #40 types wall #20 by #30. The storey #10
        /// is written after #11 and #12, and the chain still resolves, so the graph follows entity
        /// numbers, not file order.
        /// </summary>
        private const string Ifc = @"ISO-10303-21;
HEADER;
FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');
FILE_NAME('test.ifc','2020-01-01T00:00:00',(''),(''),'','','');
FILE_SCHEMA(('IFC2X3'));
ENDSEC;
DATA;
#1=IFCOWNERHISTORY(#2,#5,$,.ADDED.,$,$,$,1217620436);
#2=IFCPERSONANDORGANIZATION(#3,#4,$);
#3=IFCPERSON($,'Berg','Anna',$,$,$,$,$);
#4=IFCORGANIZATION($,'Galtenix',$,$,$);
#5=IFCAPPLICATION(#4,'1.0','Galtenix','GX');
#6=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.E-05,$,$);
#7=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);
#8=IFCUNITASSIGNMENT((#7));
#9=IFCPROJECT('2xQ$n5SLP5MBLyL442paFx',#1,'P-100',$,$,'Sykehus',$,(#6),#8);
#11=IFCSITE('1cwlDi_hLEvPsClAelBNnz',#1,'Tomt',$,$,$,$,$,.ELEMENT.,$,$,$,$,$);
#12=IFCBUILDING('3BjzvPsc5Bqe7B7w8jH4Mm',#1,'Hus A',$,$,$,$,$,.ELEMENT.,$,$,$);
#10=IFCBUILDINGSTOREY('0h$ksovXH3Jeg0w$H7xwOW',#1,'Plan 1',$,$,$,$,$,.ELEMENT.,3.5);
#13=IFCSPACE('0BTBFw6f90Nfh9rP1dlXr2',#1,'101',$,$,$,$,'Kontor',.ELEMENT.,.INTERNAL.,$);
#14=IFCSPACE('0BTBFw6f90Nfh9rP1dlXr3',#1,'102',$,$,$,$,'Lager',.ELEMENT.,.INTERNAL.,$);
#15=IFCRELAGGREGATES('1Ab$0000000000000000a1',#1,$,$,#9,(#11));
#16=IFCRELAGGREGATES('1Ab$0000000000000000a2',#1,$,$,#11,(#12));
#17=IFCRELAGGREGATES('1Ab$0000000000000000a3',#1,$,$,#12,(#10));
#18=IFCRELAGGREGATES('1Ab$0000000000000000a4',#1,$,$,#10,(#13,#14));
#19=IFCZONE('2Zn$0000000000000000z1',#1,'Sone 1',$,$);
#21=IFCRELASSIGNSTOGROUP('1Ag$0000000000000000g1',#1,$,$,(#13,#14),$,#19);
#22=IFCPROPERTYSINGLEVALUE('Category',$,IFCLABEL('Office'),$);
#23=IFCPROPERTYSET('2Ps$0000000000000000p1',#1,'Pset_SpaceCommon',$,(#22));
#24=IFCRELDEFINESBYPROPERTIES('1Dp$0000000000000000d1',#1,$,$,(#13),#23);
#20=IFCWALLSTANDARDCASE('2O2Fr$t4X7Zf8NOew3FLOH',#1,'Vegg A','Yttervegg',$,$,$,'W-01');
#30=IFCWALLTYPE('1xA9$Hjz9B2wGc0dJ4aWYr',#1,'Betong 200',$,$,$,$,$,$,.STANDARD.);
#40=IFCRELDEFINESBYTYPE('3vB2YO$MX4xv5uCqZZG05x',#1,$,$,(#20),#30);
ENDSEC;
END-ISO-10303-21;
";

        /// <summary>
        /// Each instance gets a new GUID, and xUnit builds one instance per test, so no two tests
        /// share a store folder.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "edmtests-" + Guid.NewGuid().ToString("N"));
        private readonly RemoteQuery query;

        public EdmTests()
        {
            query = Part004Tests.ModelStore(store, Ifc);
        }

        public void Dispose()
        {
            // Cleared before the folder is deleted, so later tests in the collection start without
            // it.
            Environment.SetEnvironmentVariable("EDMI_STANDIN_HOME", null);
            Directory.Delete(store, true);
        }

        [Fact]
        public void LoadsInstancesValuesReferencesAndAggregates()
        {
            var objectStore = IfcObjectStore.GetInstance(query);

            // The whole model's objects, as TdbManager reads them by GlobalId: project, spatial
            // structure, spaces, zone and wall.
            Assert.Equal(8, objectStore.GetAllWithSubtypes<IfcObject>().Count);

            // Single throws unless the model holds exactly one project, which is #9.
            var project = objectStore.GetAll<IfcProject>().Single();
            Assert.Equal("Sykehus", project.LongName.ToString());
            // RepresentationContexts comes from the list (#6) in #9, and UnitsInContext from its
            // single reference #8.
            Assert.IsType<IfcGeometricRepresentationContext>(project.RepresentationContexts.Single());
            Assert.IsType<IfcUnitAssignment>(project.UnitsInContext);
            Assert.IsType<IfcPersonAndOrganization>(project.OwnerHistory.OwningUser);
            // Two references deep: #9 leads to owner history #1, which leads to application #5,
            // whose full name is its third attribute.
            Assert.Equal("Galtenix", project.OwnerHistory.OwningApplication.ApplicationFullName.ToString());

            // project > site > building > storey > spaces through IfcRelAggregates
            var site = Assert.IsType<IfcSite>(project.IsDecomposedBy.Single().RelatedObjects.Single());
            var building = Assert.IsType<IfcBuilding>(site.IsDecomposedBy.Single().RelatedObjects.Single());
            var storey = Assert.IsType<IfcBuildingStorey>(building.IsDecomposedBy.Single().RelatedObjects.Single());
            Assert.Equal("Plan 1", storey.Name.ToString());
            // The last attribute of #10, cast to decimal? so it compares exactly with 3.5m.
            Assert.Equal(3.5m, (decimal?)storey.Elevation);
            Assert.Equal(IfcElementCompositionEnum.ELEMENT, storey.CompositionType);
            var decomposition = Assert.IsType<IfcRelAggregates>(storey.IsDecomposedBy.Single());
            // Same rather than Equal, because the inverse and the forward reference must lead to
            // one shared instance.
            Assert.Same(storey, decomposition.RelatingObject);
            var spaces = decomposition.RelatedObjects.Cast<IfcSpace>().ToList();
            // The order follows the list (#13,#14) in #18.
            Assert.Equal(new[] { "101", "102" }, spaces.Select(s => s.Name.ToString()));
            Assert.Equal("Kontor", spaces[0].LongName.ToString());
            // A subtype query over all spatial structure elements returns the very object reached
            // through the relation path.
            Assert.Same(objectStore.GetAllWithSubtypes<IfcSpatialStructureElement>().OfType<IfcSpace>().First(), spaces[0]);

            // the zone groups the spaces; a space's property set is related to it
            var zone = objectStore.GetAll<IfcZone>().Single();
            Assert.Equal(spaces, zone.IsGroupedBy.RelatedObjects.Cast<IfcSpace>());
            // The inverse also works from the second space, #14, back through #21 to the zone.
            Assert.Same(zone, spaces[1].HasAssignments.OfType<IfcRelAssignsToGroup>().Single().RelatingGroup);
            // Only #13 is named by a #24 relation, so its IsDefinedBy holds exactly one entry.
            Assert.IsType<IfcRelDefinesByProperties>(spaces[0].IsDefinedBy.Single());
            // its properties, from the server's getAllProperties, keyed "set.name"
            Assert.Equal("Office", Convert.ToString(spaces[0].GetExProperty("Pset_SpaceCommon.Category").Value));

            // The wall is the model's only IfcElement, and the cast checks that it comes back as
            // the standard-case subtype.
            var wall = (IfcWallStandardCase)objectStore.GetAllWithSubtypes<IfcElement>().Single();
            Assert.Equal("W-01", wall.Tag.ToString());
            Assert.Equal("Yttervegg", wall.Description.ToString());
            // The last attribute of #1, read back as the integer written in the model.
            Assert.Equal(1217620436, (int?)wall.OwnerHistory.CreationDate);
            Assert.Equal(IfcChangeActionEnum.ADDED, wall.OwnerHistory.ChangeAction);
            // Storey and wall both reference #1, so they hold the same owner-history instance.
            Assert.Same(storey.OwnerHistory, wall.OwnerHistory);

            // OfType picks the typing relation #40 out of the wall's IsDefinedBy.
            var byType = wall.IsDefinedBy.OfType<IfcRelDefinesByType>().Single();
            Assert.Same(wall, byType.RelatedObjects.Single());
            var type = Assert.IsType<IfcWallType>(byType.RelatingType);
            Assert.Equal("Betong 200", type.Name.ToString());
        }
    }
}
