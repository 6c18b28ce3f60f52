using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.ProjectLibrary.IFC.Helpers
{
    /*
     * Base-class for ifc-exports where tdb-objects are exported.
     * Contains core code for handling Supplement-data.
     * 
     * Specific exports should subclass this class and implement the abstract methods.
     */
    public abstract class IfcTdbSupplementWriter : IFCWriter
    {
        /*
         * Specific exports must implement these methods
         */
        protected abstract bool _IfcExportSupplementCore(__Usual aSystemIds, __Array aComponentIds);
        /// <summary>
        /// Text shown on both progress steps of IfcSyncTidaObjectSupplements.
        /// </summary>
        protected abstract string GetProgressDescription { get; }
        protected abstract bool _IfcBindSupplementToTidaObjects(__Usual aSystemIds, __Array aComponentIds);

        // Our constructor must be declared to satisfy the subclasses
        public IfcTdbSupplementWriter(Project oProject): base(oProject) { }

        // Helper functions for updating progressbar for different dataSets.
        // Specific writers must implement this as well in IfcSyncTidaObject
        public virtual int GetProgressSteps(__Array aObjects)
        {
            int iSteps = 0;
            // One step for preparing supplement-data and one for binding it
            iSteps = 2;

            return iSteps;
        }

        /*
         * Run the Ifc-sync
         * first sync suplement-data, then component-data
         */
        public virtual bool IfcSyncTidaObjectSupplements(__Array aObjects, IProgress oProgress)
        {
            __Array aSystemIds = new __Array();
            __Array aComponentIds = new __Array();

            if (VulcanRTFuncs.Functions.Empty(oProject.EDM) || VulcanRTFuncs.Functions.Empty(oProject.EDM.Query))
            {
                new ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
                return false;
            }

            if (VulcanRTFuncs.Functions.Empty(aObjects))
            {
                global::Library.Functions.DebugOutput("ERROR: No data to export");
                return false;
            }

            // First prepare the data we need for the export
            // Loop all objects and put them in the correct array
            for (int iCounter = 1; iCounter <= aObjects.Length; iCounter++)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aObjects.__GetElement(iCounter - 1), "TDBSYSTEM"))
                {
                    // System 
                    VulcanRTFuncs.Functions.AAdd(aSystemIds, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aObjects.__GetElement(iCounter - 1)), "Id"));

                }
                else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aObjects.__GetElement(iCounter - 1), "TDBCOMPONENT"))
                {
                    // Component
                    VulcanRTFuncs.Functions.AAdd(aComponentIds, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aObjects.__GetElement(iCounter - 1)), "Id"));
                }
            }

            // Export *core data: information from the database.
            // different exports may use different queries
            oProgress.AdvanceAndProgress(GetProgressDescription);
            if (_IfcExportSupplementCore(aSystemIds, aComponentIds) != true)
            {
                return false;
            }

            // Advances a second time before binding, which matches the two steps counted by
            // GetProgressSteps.
            oProgress.AdvanceAndProgress(GetProgressDescription);
            // SUPPLEMENT: Bind the information to the right objects.
            // different exports may have different types and different groupings
            if (_IfcBindSupplementToTidaObjects(aSystemIds, aComponentIds) != true)
            {
                return false;
            }
            return true;
        }

    } // End class
}
