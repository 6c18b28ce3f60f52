/*
 * Keeps a system's list of components and its link to a classification, and loads and tracks the
 * system's fields from SQL query rows. AddComponent and DeleteComponent keep each component's
 * System reference and the owning list in step. The classification is stored in the inherited
 * parent ID, so ClassificationId and ParentStrId both read and write nParentID. Change details
 * come from a per-subclass query held in cLastChangedQuery. Dynamic field values are delegated to
 * an assigned field data manager.
 */
using System;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

namespace Torvoza.Galtenix.Classes
{
    public abstract class TdbAbstractSystem : TdbLevelItem
    {
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbAbstractSystem(params Vulcan.__Usual[] a) : base(a) {
		}

        protected String cRunNo;
        protected String cLastChangedQuery;

        /// <summary>
        /// Components listed here have their System pointing back to this object; AddComponent and
        /// DeleteComponent maintain both sides together.
        /// </summary>
        protected __Array aComponents;
        protected Ifc4.IfcObject oIfcObject;

        protected ListWindowFieldDataManager oListWindowFieldDataManager;

        // ---------------------------------------------------------------------

        /// <summary>The IFC object of the model the system is linked to (by its GUID).</summary>
        public virtual Ifc4.IfcObject IfcObject
        {
            get { return oIfcObject; }
            set { oIfcObject = value; }
        }

        public virtual void AddComponent(TdbComponent oComponent)
        {
            // A component owned by another system is removed there first, so it sits in one list
            // at a time; one already in this system is deleted and re-appended, moving it to the
            // end instead of duplicating it.
            if (!Empty(oComponent.System))
            {
                oComponent.System.DeleteComponent(oComponent);
            }
            
            AAdd(aComponents, oComponent);
            oComponent.System = this;
        }

        public virtual String ClassificationCode { get { return ""; } }

        public virtual __Usual GetDynData(String cFieldId)
        {
            // Without a manager the lookup cannot be done, so an empty string is returned for
            // every field id.
            if (Empty(oListWindowFieldDataManager))
            {
                DebugOutput("Empty listWindowFieldDataManager - either set this or overwrite this method");
                return "";
            }
            return oListWindowFieldDataManager.Get(cFieldId, this);
        }

        //! Do *not* use to change classification id for existing level item, class will handle that
        public virtual Int32 ClassificationId
        {
            get
            {
                return nParentID;
            }
            set
            {
                // Example: with nParentID 5 and a loaded parent of ID 5, setting 7 detaches this
                // item from that parent, stores 7 and flags a change; setting 5 again does
                // nothing.
                if (value != nParentID)
                {
                    if (!Empty(oParent) && (value != oParent.ID))
                    {
                        DebugOutput("WARNING: new classification id is different than existing parent - removing parent object");
                        oParent.RemoveChild(this);
                        oParent = null;
                    }
                    nParentID = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual __Array Components
        {
            get
            {
                return aComponents;
            }
        }

        public virtual void ClearComponents(params __Usual[] a)
        {
            aComponents = new __Array(new __Usual[0]);
        }

        public virtual void DeleteComponent(TdbComponent oComponent)
        {
            // AScan gives a 1-based position, or 0 when the component is not in the list.
            UInt32 n = AScan(aComponents, oComponent);
            if (n != 0)
            {
                // ADel shifts later elements left and leaves an empty slot at the end, which ASize
                // trims: [a, b, c] minus b becomes [a, c].
                ADel(aComponents, n);
                ASize(aComponents, ALen(aComponents) - 1);
            }
        }

        public override void GetLastChanged(params __Usual[] a)
        {
            if (Empty(cLastChangedQuery))
            {
                DebugOutput("ERROR - last changed query must be set by all subclasses");
                return;
            }
            // The subclass query receives this item's nID as its only parameter, and only the
            // first returned row is read.
            SQLQuery oQuery =new SQLQuery(oProject.Connection, cLastChangedQuery, new __Array(new __Usual[] { nID }), false);
            if (oQuery.Success && !oQuery.EOF)
            {
                cChanged = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                cChangedBy = FromDBToString(oQuery.FieldGetByName("username"));
            }
            // Closed whether or not a row was found.
            oQuery.Close();
        }

        public override String Label { get { return cNumber + " - " + cName; } }

        public override Boolean Load(SQLQuery oQuery)
        {
            // The base Load returns false for an empty or exhausted query, so these fields are
            // read only after the shared columns loaded.
            if (base.Load(oQuery))
            {
                cRunNo = FromDBToString(oQuery.FieldGetByName("no"));
                cCreatedBy = FromDBToString(oQuery.FieldGetByName("created_by"));
                cCreated = FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
                // The classification id column fills the parent ID, which ClassificationId and
                // ParentStrId then expose.
                nParentID = FromDBToInt(oQuery.FieldGetByName("classification_id"));
                return true;
            }
            return false;
        }

        public virtual ListWindowFieldDataManager ListWindowFieldDataManager {
            set { oListWindowFieldDataManager = value; }
	    }

        /// <summary>
        /// Example: classification 12 gives "TdbSystemClassification12".
        /// </summary>
        public override String ParentStrId { get { return "TdbSystemClassification" + AsString(nParentID); } }

        public virtual String RunNo
        {
            get
            {
                return cRunNo;
            }
            set
            {
                // Only a real difference marks the item changed, so assigning the same run number
                // leaves lHasChanged as it was.
                if (!StrEquals(cRunNo, value))
                {
                    lHasChanged = true;
                    cRunNo = value;
                }
            }
        }

    }
}
