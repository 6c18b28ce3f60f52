using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A level of the room tree standing for model objects of one kind under a parent (the sites,
    /// buildings or storeys of the model, cChildClassName): its child elements (ChildElements, the
    /// IfcObjects it holds, added by AddChildElement). The room list lists the spaces of all of
    /// them when it is chosen. (nId, cChildClassName, cLabel, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcSpatialStructureElementContainer : LevelItem
    {
        protected string cChildClassName;
        protected __Array aChildElements = new __Array();

        public IfcSpatialStructureElementContainer(int nId, string cChildClassName, string cLabel, Project oProject) : base(nId, cLabel, oProject)
        {
            this.cChildClassName = cChildClassName ?? "";
        }

        /// <summary>The model objects of the level, in the order they were added.</summary>
        public virtual __Array ChildElements
        {
            get { return aChildElements; }
        }

        public virtual void AddChildElement(IfcObject oElement)
        {
            VulcanRTFuncs.Functions.AAdd(aChildElements, new __Usual(oElement));
        }

        /// <summary>The IFC class of the level's objects (IFCSITE, IFCBUILDING, IFCBUILDINGSTOREY).</summary>
        public virtual string GetChildClassName()
        {
            return cChildClassName;
        }

        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

        public override bool Save()
        {
            return false;
        }
    }
}
