using System.Collections.Generic;
using System.Linq;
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
    /// structure (IfcProject → sites → buildings → storeys, IfcRelAggregates) as level items: below
    /// each node a container per kind and name (elements of equal name share one container).
    /// </summary>
    public static class IfcRoomReaderRoomTree
    {
        /// <summary>The model's zones (IfcZone) with their names; empty without a model.</summary>
        public static __Array GetFunctionalZones(this IfcRoomReader oReader)
        {
            __Array aZones = new __Array();
            Project oProject = oReader.Project;
            QueryResult oQ = _Select(oProject, "IfcZone", "GlobalId, Name");
            if (oQ == null)
                return aZones;
            for (int n = 0; n < oQ.NumberOfRows; n++)
                Functions.AAdd(aZones, new __Usual(new IfcZone(oQ.RowInstanceId(n), Functions.AllTrim(oQ.CellTextByName(n, "Name")), oProject)));
            return aZones;
        }

        /// <summary>
        /// The model's IfcProjects, each in a container (the tree's top nodes) with the sites, buildings and
        /// storeys below it (IfcRelAggregates) in containers: below a node, the elements of one kind and name
        /// share a container. Each element holds the model spaces aggregated to it (Spaces). The first
        /// container's ContainerCounter is the id the next container takes. Empty without a model.
        /// </summary>
        public static __Array GetSpatialStructure(this IfcRoomReader oReader)
        {
            __Array aProjects = new __Array();
            Project oProject = oReader.Project;
            Dictionary<int, IfcSpatialStructureElement> hElements = new Dictionary<int, IfcSpatialStructureElement>();
            foreach (string cKind in new string[] { "IFCPROJECT", "IFCSITE", "IFCBUILDING", "IFCBUILDINGSTOREY" })
            {
                QueryResult oKind = _Select(oProject, cKind, "GlobalId, Name");
                for (int n = 0; oKind != null && n < oKind.NumberOfRows; n++)
                    hElements[oKind.RowInstanceId(n)] = IfcSpatialStructureElement.CreateOfType(cKind, oKind.RowInstanceId(n), Functions.AllTrim(oKind.CellTextByName(n, "Name")), oProject);
            }
            if (hElements.Count == 0)
                return aProjects;
            // The parent of each aggregated object (child instance id → parent instance id).
            Dictionary<int, int> hParent = new Dictionary<int, int>();
            QueryResult oRel = _Select(oProject, "IfcRelAggregates", "RelatingObject, RelatedObjects");
            for (int n = 0; oRel != null && n < oRel.NumberOfRows; n++)
            {
                int nParent = global::Library.Functions.FromDBToInt(oRel.CellTextByName(n, "RelatingObject"));
                QueryResult oMembers = oProject.EDM.Query.QueryAggregate(global::Library.Functions.FromDBToInt(oRel.CellTextByName(n, "RelatedObjects")), "", "", 0, 0, "", 0);
                for (int k = 0; oProject.EDM.Success() && k < oMembers.NumberOfRows; k++)
                    hParent[oMembers.RowInstanceId(k)] = nParent;
            }
            foreach (__Usual uSpace in oReader._GetAllSpacesInModel())
            {
                IfcSpace oSpace = (IfcSpace)__Usual.ToObject(uSpace);
                int nParent;
                if (hParent.TryGetValue(oSpace.ID, out nParent) && hElements.ContainsKey(nParent))
                    Functions.AAdd(hElements[nParent].Spaces, uSpace);
            }
            int nCounter = 1;
            foreach (IfcSpatialStructureElement oElement in hElements.Values.OrderBy(o => o.ID))
            {
                IfcProject oIfcProject = oElement as IfcProject;
                if (oIfcProject == null)
                    continue;
                IfcSpatialStructureElementContainer oTop = new IfcSpatialStructureElementContainer(nCounter++, "IFCPROJECT", oIfcProject.Label, oProject);
                oTop.AddChildElement(oIfcProject);
                _AddContainers(oTop, new HashSet<int> { oIfcProject.ID }, hElements, hParent, ref nCounter, oProject);
                Functions.AAdd(aProjects, new __Usual(oTop));
            }
            if (Functions.ALen(aProjects) > 0)
                ((IfcSpatialStructureElementContainer)__Usual.ToObject(aProjects.__GetElement(0))).ContainerCounter = nCounter;
            return aProjects;
        }

        /// <summary>Puts the elements whose parent is one of hParentIds below oNode, a container per kind and name, and so on down.</summary>
        private static void _AddContainers(LevelItem oNode, HashSet<int> hParentIds, Dictionary<int, IfcSpatialStructureElement> hElements, Dictionary<int, int> hParent, ref int nCounter, Project oProject)
        {
            List<IfcSpatialStructureElementContainer> aContainers = new List<IfcSpatialStructureElementContainer>();
            foreach (IfcSpatialStructureElement oElement in hElements.Values.OrderBy(o => o.ID))
            {
                int nParent;
                if (oElement is IfcProject || !hParent.TryGetValue(oElement.ID, out nParent) || !hParentIds.Contains(nParent))
                    continue;
                string cKind = Functions.AsString(Functions.ClassName(oElement));
                IfcSpatialStructureElementContainer oContainer = aContainers.FirstOrDefault(c => c.Label == oElement.Label && c.GetChildClassName() == cKind);
                if (oContainer == null)
                {
                    oContainer = new IfcSpatialStructureElementContainer(nCounter++, cKind, oElement.Label, oProject);
                    oNode.AppendChild(oContainer);
                    aContainers.Add(oContainer);
                }
                oContainer.AddChildElement(oElement);
            }
            foreach (IfcSpatialStructureElementContainer oContainer in aContainers)
            {
                HashSet<int> hIds = new HashSet<int>();
                foreach (__Usual uElement in oContainer.ChildElements)
                    hIds.Add(((IfcSpatialStructureElement)__Usual.ToObject(uElement)).ID);
                _AddContainers(oContainer, hIds, hElements, hParent, ref nCounter, oProject);
            }
        }

        private static QueryResult _Select(Project oProject, string cEntity, string cAttributes)
        {
            EDMIConnection oEdm = oProject == null ? null : oProject.EDM;
            if (oEdm == null || oEdm.Query == null)
                return null;
            QueryResult oQ = oEdm.Query.SelectInstances(cEntity, cAttributes, "", 0, 0, "", "", "", 0);
            return oEdm.Success() ? oQ : null;
        }
    }
}
