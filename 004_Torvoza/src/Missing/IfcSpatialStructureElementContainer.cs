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

        /// <summary>The room tree's menu on the level: a new element below its first one where AddLevel makes one (below a project,
        /// site or building; not below a storey), delete its elements from the model (DeleteLevelItem).</summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                object oFirst = VulcanRTFuncs.Functions.ALen(aChildElements) > 0 ? __Usual.ToObject(aChildElements.__GetElement(0)) : null;
                __Array aDelete = new __Array(new __Usual[] { 1062, Language.Language.GetLang("LANG_DELETE"), true });
                if (!(oFirst is IfcProject || oFirst is IfcSite || oFirst is IfcBuilding))
                    return new __Array(new __Usual[] { aDelete });
                return new __Array(new __Usual[] { new __Array(new __Usual[] { 1032, Language.Language.GetLang("LANG_NEW"), true }), aDelete });
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

        public override bool Save()
        {
            return false;
        }
    
        /// <summary>The container below this one labelled cLabel (the kind below's objects of that name); null when none.</summary>
        public virtual IfcSpatialStructureElementContainer FindChildContainer(string cLabel)
        {
            foreach (__Usual uChild in aChildren)
            {
                IfcSpatialStructureElementContainer oChild = __Usual.ToObject(uChild) as IfcSpatialStructureElementContainer;
                if (oChild != null && oChild.Label == cLabel)
                    return oChild;
            }
            return null;
        }

        /// <summary>Takes oElement out of the level (it was deleted from the model).</summary>
        public virtual void RemoveChildElement(IfcObject oElement)
        {
            uint nPos = VulcanRTFuncs.Functions.AScan(aChildElements, new __Usual(oElement));
            if (nPos > 0)
            {
                VulcanRTFuncs.Functions.ADel(aChildElements, nPos);
                VulcanRTFuncs.Functions.ASize(aChildElements, VulcanRTFuncs.Functions.ALen(aChildElements) - 1);
            }
        }

        /// <summary>
        /// After its objects were edited: takes the first object's name as the level's label when it
        /// changed. True when the label changed (the tree shows it again).
        /// </summary>
        public virtual bool CheckIfUpdateLabel()
        {
            if (VulcanRTFuncs.Functions.ALen(aChildElements) == 0)
                return false;
            LevelItem oFirst = __Usual.ToObject(aChildElements.__GetElement(0)) as LevelItem;
            if (oFirst == null || oFirst.Name == cName)
                return false;
            cName = oFirst.Name;
            return true;
        }
    
        /// <summary>On the first top container the reader makes: the id the next container made in the tree takes.</summary>
        public virtual int ContainerCounter
        {
            get { return nContainerCounter; }
            set { nContainerCounter = value; }
        }

        private int nContainerCounter;
    }
}
