using System.Runtime.InteropServices;
using edmiNET.edmiCOM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    /// <summary>
    /// What the room tree (RoomLevelTreeWindow) reads from the model through IfcRoomReader: the
    /// functional zones (IfcZone, one per room level, named by its full number) and the spatial
    /// structure (IfcProject → sites → buildings → storeys) as level items: each project with a
    /// container per kind and name below it (elements of equal name share one container).
    /// </summary>
    public static class IfcRoomReaderRoomTree
    {
        /// <summary>The model's zones (IfcZone) with their names; empty without a model.</summary>
        public static __Array GetFunctionalZones(this IfcRoomReader oReader)
        {
            __Array aZones = new __Array();
            Project oProject = oReader.Project;
            QueryResult oQ = _Select(oProject, "IfcZone");
            if (oQ == null)
                return aZones;
            for (int n = 0; n < oQ.NumberOfRows; n++)
                Functions.AAdd(aZones, new __Usual(new IfcZone(oQ.RowInstanceId(n), Functions.AllTrim(oQ.CellTextByName(n, "Name")), oProject)));
            return aZones;
        }

        /// <summary>
        /// The model's IfcProjects, each with its sites, buildings and storeys in containers (a
        /// container per kind and name, under the container of the kind above); the first project's
        /// ContainerCounter is the id the next container takes. Empty without a model.
        /// </summary>
        public static __Array GetSpatialStructure(this IfcRoomReader oReader)
        {
            __Array aProjects = new __Array();
            Project oProject = oReader.Project;
            QueryResult oQ = _Select(oProject, "IfcProject");
            if (oQ == null)
                return aProjects;
            int nCounter = 1;
            string[] aKinds = new string[] { "IFCSITE", "IFCBUILDING", "IFCBUILDINGSTOREY" };
            for (int n = 0; n < oQ.NumberOfRows; n++)
            {
                IfcProject oIfcProject = new IfcProject(oQ.RowInstanceId(n), Functions.AllTrim(oQ.CellTextByName(n, "Name")), oProject);
                LevelItem oParent = oIfcProject;
                foreach (string cKind in aKinds)
                {
                    QueryResult oKind = _Select(oProject, cKind);
                    if (oKind == null || oKind.NumberOfRows == 0)
                        break;
                    IfcSpatialStructureElementContainer oLast = null;
                    for (int k = 0; k < oKind.NumberOfRows; k++)
                    {
                        IfcSpatialStructureElement oElement = IfcSpatialStructureElement.CreateOfType(cKind, oKind.RowInstanceId(k), Functions.AllTrim(oKind.CellTextByName(k, "Name")), oProject);
                        IfcSpatialStructureElementContainer oContainer = _FindContainer(oParent, oElement.Label);
                        if (oContainer == null)
                        {
                            oContainer = new IfcSpatialStructureElementContainer(nCounter++, cKind, oElement.Label, oProject);
                            oParent.AppendChild(oContainer);
                        }
                        oContainer.AddChildElement(oElement);
                        oLast = oContainer;
                    }
                    oParent = oLast;
                }
                Functions.AAdd(aProjects, new __Usual(oIfcProject));
            }
            if (Functions.ALen(aProjects) > 0)
                ((IfcProject)__Usual.ToObject(aProjects.__GetElement(0))).ContainerCounter = nCounter;
            return aProjects;
        }

        private static IfcSpatialStructureElementContainer _FindContainer(LevelItem oParent, string cLabel)
        {
            foreach (__Usual uChild in oParent.Children)
            {
                IfcSpatialStructureElementContainer oChild = __Usual.ToObject(uChild) as IfcSpatialStructureElementContainer;
                if (oChild != null && oChild.Label == cLabel)
                    return oChild;
            }
            return null;
        }

        private static QueryResult _Select(Project oProject, string cEntity)
        {
            EDMIConnection oEdm = oProject == null ? null : oProject.EDM;
            if (oEdm == null || oEdm.Query == null)
                return null;
            QueryResult oQ = oEdm.Query.SelectInstances(cEntity, "GlobalId, Name", "", 0, 0, "", "", "", 0);
            return oEdm.Success() ? oQ : null;
        }
    }
}
