/*
 * Pushes selected TdbComponent objects to the project's EDM connection for IFC use.
 * IfcSyncComponents sets the tdb-classification-code session option to the project's
 * classification type name, or "TFM" when that is empty, runs _DoIfcSync, then clears the session
 * options. _DoIfcSync checks the connection and input, and can size the progress bar and update
 * the project. _IfcSyncComponents builds an "c.id=? OR ..." filter with one parameter per
 * component, sends the grouped core query through _IfcSyncComponentCore, and then writes spec data
 * for each component bound to its IFC GUIDs. Each step that returns false stops the chain and
 * makes the whole sync return false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    /*
     * Ifc-export that prepares tda-data for syncing with EDM-connection
     */
    public class IfcTdbComponentWriter : IFCWriter
    {
        // Our constructor must be declared to satisfy the subclasses
        public IfcTdbComponentWriter(Project oProject) : base(oProject) { }

        // Helper functions for updating progressbar for different dataSets.
        public virtual int GetProgressSteps(__Array aComponents)
        {
            // One step for the project plus one per component, so 3 components give 4.
            int iSteps = 0;

            // First add steps we will allways do

            // Sync the project
            iSteps++;
            // Add one pr object we will create core data for (e.g. system/component)
            iSteps += aComponents.Length;     // components

            return iSteps;
        }

        private bool _DoIfcSync(__Array aComponents, EDMIConnection oEDMIConnection, IProgress oProgress, __Usual lSyncProject)
        {
            if (VulcanRTFuncs.Functions.Empty(oEDMIConnection) || VulcanRTFuncs.Functions.Empty(oEDMIConnection.Query))
            {
                new ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
                return false;
            }

            // An empty component array fails here before the project or any component is touched.
            if (VulcanRTFuncs.Functions.Empty(aComponents))
            {
                global::Library.Functions.DebugOutput("ERROR: No data to export");
                return false;
            }

            // The progress range is set only when the project is synced as well; otherwise it is
            // left as the caller configured it. For 3 components the range is 5, matching the
            // advances that follow: project, core data and one per component.
            if (lSyncProject == true)
            {
                // Update number of steps
                oProgress.Initialize(0, GetProgressSteps(aComponents) + 1); // +1 project update
                oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_PROJECT"));
                if (_UpdateProject() != true)
                {
                    return false;
                }
            }

            if (_IfcSyncComponents(aComponents, oProgress) != true)
            {
                return false;
            }
            return true;
        }
    
        public virtual bool IfcSyncComponents(__Array aComponents, IProgress oProgress, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lSyncProject)
        {
            string classificationTypeForHangarFiles;

            // ensure the classification is corrent set
            classificationTypeForHangarFiles = !VulcanRTFuncs.Functions.Empty(oProject.TdbClassificationTypeName) ? oProject.TdbClassificationTypeName : "TFM";
            // The option is set only when a connection exists; _DoIfcSync then rejects an empty
            // connection or query on its own.
            EDMIConnection mainConnection = this.oProject.EDM;
            if (mainConnection != null)
            {
                mainConnection.AddSessionOption("tdb-classification-code", classificationTypeForHangarFiles, true);
            }
            // go
            var ret = _DoIfcSync(aComponents, this.oProject.EDM, oProgress, lSyncProject);
            // clean up
            if (mainConnection != null)
            {
                // Session options are cleared once the sync returns, whether it succeeded or
                // failed.
                mainConnection.ClearSessionOptions();
            }
            return ret;
        }

        private bool _IfcSyncComponents(__Array aComponents, IProgress oProgress)
        {
            string cWhere = "";
            __Array aParams = new __Array();

            // First prepare the data we need for the export
            // Loop all objects and put them in the correct array
            cWhere += " (c.id=? " + VulcanRTFuncs.Functions.Replicate(" OR c.id=?", VulcanRTFuncs.Functions.ALen(aComponents) - 1u) + ")";
            // For 3 components the filter reads "(c.id=? OR c.id=? OR c.id=?)". The codeblock
            // appends each component's Id to aParams in array order, so the values line up with
            // the placeholders.
            VulcanRTFuncs.Functions.AEval(aComponents, new AddIdCodeblock(aParams));

            // Prepare the data for the export
            uint cTotal = VulcanRTFuncs.Functions.ALen(aComponents);
            if (cTotal == 0)
            {
                return true;
            }

            oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_CORE_INFORMATION"));
            if (_IfcSyncComponentCore(cWhere, aParams) != true)
            {
                return false;
            }


            // Set the flags for our spec-data
            __Array aFlags = _GetSpecFlagsToDelete("tdb");

            System.Collections.Generic.IList<string> arrAnchorIds;
            // Loop all objects and put them in the correct array
            for (int iEDMLoopCounter = 1; iEDMLoopCounter <= (int)cTotal; iEDMLoopCounter++)
            {

                // Each element is cast directly to TdbComponent, so any other object type throws
                // an InvalidCastException.
                Torvoza.Galtenix.Classes.TdbComponent oObject = (Torvoza.Galtenix.Classes.TdbComponent)__Usual.ToObject(aComponents.__GetElement(iEDMLoopCounter - 1));


                __Array aBindids = new __Array();

                // The component's IFC GUIDs are copied into a Vulcan array to serve as the bind
                // ids for its spec data.
                arrAnchorIds = oObject.IfcGuids;
                for (int counter = 0; counter <= arrAnchorIds.Count - 1; ++counter)
                {
                    VulcanRTFuncs.Functions.AAdd(aBindids, arrAnchorIds[counter]);
                }

                if (!VulcanRTFuncs.Functions.Empty(oProgress))
                {
                    oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_SPESIFICATION"));
                }
                // Spec data is written against the tdb_component table, using the flags fetched
                // once before the loop. The first failure stops the remaining components.
                if (_UpdateSpecData("tdb_component", aFlags, oObject.ID, aBindids) != true)
                {
                    return false;
                }

            }
            return true;
        }

        private bool _IfcSyncComponentCore(string cLimitWhereClause, __Array aWhereParams)
        {
            string cQuery = "";

            // Get component data

            cQuery = "SELECT array_agg(imp.instance_guid) as guids, c.component_number, c.name, c.description, "
                + "cc.classification, cc.name as classification_name, "
                + "COALESCE(ss.name, std_ss.name) AS manufacturer, COALESCE(c.product_name, stdComp.product_name) AS model_number "
                + "FROM tdb_component c "
                + "JOIN tdb_component_classification cc USING (classification) "
                + "JOIN tdb_component_import_instances imp ON (imp.component = c.id) "
                + "LEFT JOIN supplier ss ON (ss.supplier_id = c.manufacturer) "
                + "LEFT JOIN tdb_standard_component stdComp ON (c.standard_component_id=stdComp.id) "
                + "LEFT JOIN supplier std_ss ON (stdComp.manufacturer=std_ss.supplier_id) ";
            // Add between "where-clause"
            if (!VulcanRTFuncs.Functions.Empty(cLimitWhereClause))
            {
                // The filter is wrapped in parentheses so its OR terms stay together ahead of the
                // GROUP BY.
                cQuery += "WHERE (" + cLimitWhereClause + ") ";
            }
            // Grouping on every selected column except the first makes array_agg gather all import
            // instance GUIDs of a component into one row.
            cQuery += " GROUP BY 2,3,4,5,6,7,8";

            // Now do the update..
            if (_UpdateModelUsingQueryFunction(cQuery, aWhereParams, "galteNix.galteNix_component", new __Array(), "UpdateIfcComponents") != true)
            {
                return false;
            }

            return true;
        }

        // Codeblock that adds the id of each evaluated object to the target array
        private sealed class AddIdCodeblock : Codeblock
        {
            private readonly __Array aTarget;

            /// <summary>
            /// base(1) declares one argument; Eval reads that object's Id and adds it to the array
            /// given at construction.
            /// </summary>
            internal AddIdCodeblock(__Array aTarget) : base(1)
            {
                this.aTarget = aTarget;
            }

            public override __Usual Eval(params __Usual[] aArgs)
            {
                return VulcanRTFuncs.Functions.AAdd(aTarget, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "Id"));
            }
        }
    }
    // End: class
}
