using System.Runtime.InteropServices;
using Torvoza.Galtenix.Library;
using Vulcan;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An element of the model's spatial structure (IfcProject, IfcSite, IfcBuilding,
    /// IfcBuildingStorey: the subclasses, named like the IFC entity so that the room tree tells them
    /// apart by class name) as the room tree holds it under its containers: labelled by its name,
    /// it moves model spaces into itself (MoveSpaces) and makes a new element of the next kind below
    /// itself (CreateChild). Both write through the model server's galtenix query functions, as the
    /// IFC writers do.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcSpatialStructureElement : IfcObject
    {
        protected string cDescription = "";

        public IfcSpatialStructureElement(int nId, string cName, Project oProject) : base(nId, oProject)
        {
            this.cName = cName ?? "";
        }

        public override string Label
        {
            get { return cName; }
        }

        public virtual string Description
        {
            get { return cDescription; }
            set { cDescription = value ?? ""; }
        }

        /// <summary>
        /// Places the model spaces aSpaces (IfcSpace) in this element of the model; they then belong
        /// to it (Spaces). False when the model refuses it (read-only, no such function).
        /// </summary>
        public virtual bool MoveSpaces(__Array aSpaces)
        {
            EDMIConnection oEdm = oProject.EDM;
            if (oEdm == null || oEdm.ReadOnly || Functions.ALen(aSpaces) == 0)
                return false;
            __Array aArgs = new __Array(new __Usual[] { nID });
            foreach (__Usual uSpace in aSpaces)
            {
                IfcSpace oSpace = __Usual.ToObject(uSpace) as IfcSpace;
                if (oSpace != null)
                    Functions.AAdd(aArgs, oSpace.ID);
            }
            oEdm.ExecuteQuerySimpleWithSession("galtenix", "MoveSpacesToSpatialElement", aArgs, true);
            if (!oEdm.Success())
                return false;
            foreach (__Usual uSpace in aSpaces)
            {
                if (Functions.AScan(this.Spaces, uSpace) == 0)
                    Functions.AAdd(this.Spaces, uSpace);
            }
            return true;
        }

        /// <summary>
        /// Makes a new element of the IFC kind cType (IFCSITE, IFCBUILDING, IFCBUILDINGSTOREY) named
        /// cName below this one in the model; null when the model refuses it.
        /// </summary>
        public virtual IfcSpatialStructureElement CreateChild(string cType, string cName, string cDescription)
        {
            EDMIConnection oEdm = oProject.EDM;
            if (oEdm == null || oEdm.ReadOnly)
                return null;
            __Array aResult = oEdm.GetQueryResultAsArray(oEdm.ExecuteQuerySimpleWithSession("galtenix", "CreateSpatialElement",
                new __Array(new __Usual[] { nID, cType, cName, cDescription }), true));
            if (!oEdm.Success() || Functions.ALen(aResult) == 0)
                return null;
            __Usual uId = aResult.__GetElement(0);
            if (Functions.IsArray(uId))
                uId = ((__Array)__Usual.ToObject(uId)).__GetElement(0);
            IfcSpatialStructureElement oChild = IfcSpatialStructureElement.CreateOfType(cType, global::Library.Functions.FromDBToInt(uId), cName, oProject);
            oChild.Description = cDescription;
            return oChild;
        }

        /// <summary>An element of the IFC kind cType (a class named like the entity; the base for another kind).</summary>
        public static IfcSpatialStructureElement CreateOfType(string cType, int nId, string cName, Project oProject)
        {
            switch ((cType ?? "").ToUpperInvariant())
            {
                case "IFCPROJECT": return new IfcProject(nId, cName, oProject);
                case "IFCSITE": return new IfcSite(nId, cName, oProject);
                case "IFCBUILDING": return new IfcBuilding(nId, cName, oProject);
                case "IFCBUILDINGSTOREY": return new IfcBuildingStorey(nId, cName, oProject);
            }
            return new IfcSpatialStructureElement(nId, cName, oProject);
        }
    }
}
