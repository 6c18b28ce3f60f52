/*
 * Pushes project data into an EDM model over an EDMIConnection and edits IFC object attributes
 * stored there. Data is read from the project's SQL connection, turned into XML parameters and
 * passed to named server query functions in the "galteNix" model. The constructor takes the
 * connection from the project's EDM property, and every write method uses it. _UpdateSpecData
 * first sends unit types, then picks the source query and server function for a spec kind and runs
 * both through _UpdateModelUsingQueryFunction. The edit methods read current attribute values,
 * show them in a dynamic dialog and write back each changed value through SetAttributeValue.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;

using Torvoza.Galtenix.Language;
namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Data;
    using global::System.Drawing;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Windows.Forms;
    using global::System.Xml;
    using global::System.Xml.Serialization;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Vulcan.VO;
    using global::edmiNET.edmiCOM;
    using Torvoza.Galtenix.Library;
    using Functions = global::Library.Functions;

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class IFCWriter
    {
        // Fields
        protected __VOFloat nFeetToMeter;
        /// <summary>
        /// Factor from square feet to square metres, applied by _UpdateProject when the project's
        /// area-unit preference is "SF".
        /// </summary>
        protected __VOFloat nSquereFeetToSquareMeter;
        /// <summary>
        /// Supplies both the SQL connection (oProject.Connection) used to read source rows and the
        /// EDM connection kept in oConnection.
        /// </summary>
        protected Project oProject;

        /// <summary>
        /// Set once in the constructor from oProject.EDM; _UpdateModelUsingQueryFunction checks it
        /// for null before building parameters.
        /// </summary>
        protected EDMIConnection oConnection;

        /// <summary>
        /// Returns the property set name of each flag in the prefix's flag table that has at least
        /// one field. The set name is the flag's explicit one or one built from its name.
        /// Unsupported prefixes and failed queries both give an empty array. Only the four base
        /// prefixes are accepted, not compound kinds such as "tdb_system".
        /// </summary>
        public virtual __Array _GetSpecFlagsToDelete(string cSpecTablePrefix)
        {
            string cQuery="";
            SQLQuery qry;
            __Array aFlags = new __Array();
	        // The prefix is spliced into the SQL text, so only these four values are let through.
	        if (cSpecTablePrefix!="tdb" && cSpecTablePrefix!="rfp" && cSpecTablePrefix!="article" && cSpecTablePrefix!="function_program")
            {
                Functions.DebugOutput((__Usual)"ERROR: Unsupported table prefix: ",(__Usual)cSpecTablePrefix);
                return new __Array();
            }
            else
            {
		        // A flag without an explicit property set name gets one built from its name, e.g.
		        // flag "Fire safety" becomes "Pset_galteNix_Fire_safety". GROUP BY 1 drops
		        // duplicate names when several fields share a flag.
		        cQuery=" SELECT  COALESCE (ifc_propertyset_name, 'Pset_galteNix_' || replace(flag.name, ' ', '_')) AS pset_name  FROM XXX_flag flag JOIN XXX_field field USING (flag_no) GROUP BY 1 ";
                // The placeholder becomes the real table prefix, e.g. "tdb" turns XXX_flag into
                // tdb_flag and XXX_field into tdb_field.
                cQuery=VulcanRTFuncs.Functions.StrTran((__Usual)cQuery,(__Usual)"XXX", (__Usual)cSpecTablePrefix);
		        qry=new SQLQuery(oProject.Connection,cQuery);

		        if (qry.Success==false)
                {
			        qry.Close();
			        return new __Array();
                }
                else
                {
			        // Reads rows until EOF, converting each pset_name with FromDBToString and
			        // appending it in query order.
			        while(qry.EOF==false )
                    {
                        VulcanRTFuncs.Functions.AAdd(aFlags,(__Usual)Functions.FromDBToString((__Usual)qry.FieldGetByName("pset_name")));
                        qry.Skip(1);
			        }
			        qry.Close();
			        return aFlags;
                }
            }
        }
        /// <summary>
        /// Stores the project and takes its EDM connection. Both are needed before any update or
        /// edit method is called.
        /// </summary>
        public IFCWriter(Project oProject)
        {
            this.nFeetToMeter = new __VOFloat(0.3048, 0, 4);
            this.nSquereFeetToSquareMeter = new __VOFloat(0.09290304, 0, 8);
            this.oProject = oProject;
            oConnection=this.oProject.EDM;
        }




        /// <summary>
        /// Runs the optional SQL query with its parameters, then turns the result rows into XML for
        /// view type cQueryViewType, adding aExtraParams. It then runs cQueryFunction on the
        /// server, and the return value is what DebugQueryResult makes of the query result. If
        /// cQuery is empty, qry stays null and only the extra parameters shape the XML;
        /// _UpdateSpecData relies on this in clear-only mode.
        /// </summary>
        public virtual bool _UpdateModelUsingQueryFunction(string cQuery, __Array aQueryParams, string cQueryViewType, __Array aExtraParams, string cQueryFunction)
        {
            SQLQuery qry=null;
            string cXMLQueryParams="";
            // A failed SQL query stops here, before the connection is checked or anything is sent.
            if (VulcanRTFuncs.Functions.Empty((__Usual)cQuery)==false)
            {
                qry=new SQLQuery(oProject.Connection,cQuery,aQueryParams);
                if (qry.Success==false)
                {
                    return false;
                }
            }

            if(oConnection==null)
            {
                Functions.DebugOutput((__Usual)"ERROR IFCWriter._UpdateModelUsingQueryFunction() No longer connected");
                return false;
            }
            EDMIConnection oEDMI= oConnection;
            cXMLQueryParams =  oEDMI.BuildXMLParamsFromSQLQuery(qry, cQueryViewType, aExtraParams);
	        // An empty XML string means the parameters could not be built, so the server function
	        // is not called.
	        if (VulcanRTFuncs.Functions.Empty((__Usual)cXMLQueryParams))
            {
		        Functions.DebugOutput((__Usual)"ERROR building query");
		        return false;
	        }
	        QueryResult queryResult=oEDMI.ExecuteQueryXmlParam("galteNix",cQueryFunction,cXMLQueryParams,true);
	        return oConnection.DebugQueryResult(queryResult);
        }

        /// <summary>
        /// Sends the project name and gross programmed area to UpdateOrCreateProject. With
        /// lUpdatePlannedArea the area is the sum of programmed_sqm over the project's non-deleted
        /// rooms, joined through room levels to the function structure.
        /// </summary>
        public virtual bool _UpdateProject(bool lUpdatePlannedArea = false)
	    {
            String cParams="";
            QueryResult queryResult;
            SQLQuery qry;
            __VOFloat nProgrammedAreaGross;

            if (lUpdatePlannedArea)
            {
		        qry=new SQLQuery(oProject.Connection,"SELECT sum(programmed_sqm) as programmed_area_gross from room r join room_function_structure f ON (r.level=f.id) where f.project_id = ? and r.deleted is false" ,new __Array(oProject.Number));
                if (qry.Success==false)
                {
                    Functions.DebugOutput((__Usual)"ERROR gettin programmed area");
                    qry.Close();
			        return false;
                }
		        nProgrammedAreaGross=Functions.FromDBToFloat( qry.FieldGetByName("programmed_area_gross"));
                // Room areas in square feet are converted to square metres, e.g. 1000 SF ×
                // 0.09290304 = 92.90304.
                if(oProject.AppData.GetPreferenceValue("area-unit")=="SF")
                {
                    nProgrammedAreaGross=nProgrammedAreaGross*nSquereFeetToSquareMeter;
                }
            }
	        else
	        {
		        // Without the flag, 0 is still sent as programmed_area_gross.
		        nProgrammedAreaGross=(__VOFloat)0;
	        }

	        // Parameters are name/value pairs for the galteNix_project view.
	        cParams=oConnection.BuildXMLParams("galteNix.galteNix_project",new __Array(new __Array("name",oProject.Name),new __Array("programmed_area_gross",nProgrammedAreaGross)));
            if(VulcanRTFuncs.Functions.Empty((__Usual)cParams))
            {
                Functions.DebugOutput((__Usual)"ERROR building query");
                return false;
            }
            queryResult=oConnection.ExecuteQueryXmlParam("galteNix","UpdateOrCreateProject",cParams,true);
            return  oConnection.DebugQueryResult(queryResult);
	    }

        /// <summary>
        /// Replaces the spec data of one item in the model. uId binds the source query's "?" and
        /// uKey identifies the target item(s); aFlagsToDelete is sent as a list. With lClearOnly no
        /// data rows are read, so only the key and flag list reach the server function.
        /// </summary>
        public virtual bool _UpdateSpecData(string cSpecTablePrefix, __Array aFlagsToDelete, __Usual uId, __Usual uKey, bool lClearOnly = false)
        {
            string cQuery=string.Empty;
            string psetNameQuery="";
            string cQueryMain="";
            string cQueryFieldName="";
            string cQueryFrom=string.Empty;
            string cQueryWhere=string.Empty;
            string cQueryFuncName=string.Empty;

            // An empty key is refused before any server call is made.
            if(VulcanRTFuncs.Functions.Empty(uKey))
            {
                Functions.DebugOutput((__Usual)"ERROR: Empty func no - not updating");
                return false;
            }
	        // Unit types are sent before every spec update; if that call fails, no spec data is
	        // sent. The ORDER BY puts rows without a derived unit first within each id.
	        if (_UpdateModelUsingQueryFunction(
                      "SELECT symbol, ifc_unit_enum, ifc_si_unit_name, ifc_si_prefix, derived_unit "+
		              "FROM data_type WHERE ifc_si_unit_name IS NOT NULL or derived_unit IS NOT NULL "+
		              "ORDER BY id, derived_unit IS NULL DESC",new __Array(),
		              "galteNix.galteNix_unit_type",new __Array(),"CreateUnitTypes")==false)
            {
                return false;
            }

            // Each spec kind selects a data source, an optional WHERE clause and a server
            // function. Compound kinds are folded to their base table prefix, e.g. "tdb_component"
            // reads tdb_component_data(?) joined to the tdb_* tables and calls
            // UpdateOrCreateTidaComponentSpecifications. Any other kind is rejected.
            if (cSpecTablePrefix=="rfp")
            {
		        cQueryFrom="get_rfp2(?) as data";
		        cQueryWhere="";
		        cQueryFuncName="UpdateOrCreateRFPSpesifications";
	        }
            else if(cSpecTablePrefix=="standard_rfp")
            {
		        cQueryFrom="get_rfp2(?) as data";
		        cQueryWhere="";
		        cQueryFuncName="UpdateOrCreateStdRFPSpecifications";
                cSpecTablePrefix="rfp";
	        }
            else if(cSpecTablePrefix=="tdb_system")
            {
		        cQueryFrom="tdb_data_system as data";
		        cQueryWhere="WHERE data.system_id = ?";
		        cQueryFuncName="UpdateOrCreateTidaSystemSpecifications";
                cSpecTablePrefix="tdb";
	        }
            else if(cSpecTablePrefix=="tdb_component")
            {
		        cQueryFrom="tdb_component_data(?) as data";
		        cQueryWhere="";
		        cQueryFuncName="UpdateOrCreateTidaComponentSpecifications";
                cSpecTablePrefix="tdb";
	        }
            else if(cSpecTablePrefix=="article")
            {
		        cQueryFrom="article_data as data";
		        cQueryWhere="WHERE data.article_id = ? ";
		        cQueryFuncName="UpdateOrCreateArticleSpesifications";
	        }
            else if(cSpecTablePrefix=="function_program_level")
            {
                cSpecTablePrefix="function_program";
		        cQueryFrom="function_program_data_function_structure as data";
		        cQueryWhere="WHERE data.level_id = ? ";
		        cQueryFuncName="UpdateOrCreateFunctionProgramSpesificationsZone";
	        }
            else if(cSpecTablePrefix=="function_program_project")
            {
		        cSpecTablePrefix="function_program";
		        cQueryFrom="function_program_data_project as data";
                cQueryWhere="WHERE data.project_no = ? ";
		        cQueryFuncName="UpdateOrCreateFunctionProgramSpesificationsProject";
	        }
	        else
	        {
		        Functions.DebugOutput((__Usual)"ERROR: Unsupported table prefix: ",(__Usual)cSpecTablePrefix);
		        return false;
            }


            // Suffix for built property names: " - " plus the field label, or " (type)" when the
            // label is null. E.g. label "Width" gives " - Width"; a null label with type "numeric"
            // gives " (numeric)".
            cQueryFieldName=" COALESCE(' - ' || field.field_label, ' (' || field.type || ')')";
            // An explicit ifc_property_name wins. Otherwise the name is the group element label,
            // prefixed by the group label when present, then the group label alone, then the flag
            // name, each followed by the field suffix. When a property name is explicit, the set
            // name is ifc_propertyset_name as stored. get_ifc_value converts numeric data and also
            // gives the data type used for the unit join. Rows are ordered by set name, then field
            // GUID.
            psetNameQuery=
		      "SELECT CASE WHEN ifc_property_name IS NULL THEN COALESCE (ifc_propertyset_name, 'Pset_galteNix_' || replace(flag.name, ' ', '_')) ELSE ifc_propertyset_name END AS pset_name, field.guid as ifd_guid, " +" CASE WHEN ifc_property_name IS NOT NULL THEN ifc_property_name "+
                      "      WHEN length(trim(element.group_element_label)) > 0 THEN COALESCE(g.group_label||' - ','') || element.group_element_label || "+cQueryFieldName+
                      "      WHEN length(trim(g.group_label)) > 0 THEN g.group_label || "+ cQueryFieldName+
                      "      ELSE flag.name || "+cQueryFieldName+" END as property_name, "+
                      " field.description as property_desc, "+
                      " field.type as field_type,"+
                      " COALESCE (data.text_data, '') as text_data," +
		              " CASE WHEN field.data_type IS NULL THEN COALESCE (data.numeric_data, 0.0) ELSE (get_ifc_value(data.numeric_data, field.data_type)).retValue END as numeric_data , "+
                      " COALESCE (data.logical_data, FALSE) as logical_data, "+
                      " dt.ifc_value_type, dt.ifc_unit_enum, dt.ifc_si_unit_name, dt.ifc_si_prefix, CASE WHEN dt.derived_unit IS NOT NULL THEN dt.symbol ELSE NULL END AS derived_unit_symbol " +
		              " FROM " + cQueryFrom+" JOIN XXX_flag flag USING (flag_no)"+
                      " JOIN XXX_group g USING (flag_no, group_no)"+
                      " JOIN XXX_group_element element USING (flag_no, group_no, group_element_no)"+
                      " JOIN XXX_field field USING (flag_no, group_no, group_element_no, field_no)"+
		              " LEFT JOIN data_type dt ON (dt.id = CASE WHEN field.data_type IS NOT NULL THEN (get_ifc_value(data.numeric_data, field.data_type)).retDataType ELSE NULL END) "+cQueryWhere+
		              " ORDER BY 1,2 ";
	        // Replaces every XXX table prefix with the folded base prefix, e.g. tdb for both
	        // tdb_system and tdb_component.
	        psetNameQuery=VulcanRTFuncs.Functions.StrTran((__Usual)psetNameQuery,(__Usual)"XXX", (__Usual)cSpecTablePrefix);
	        if (lClearOnly==false)
            {
                cQuery=psetNameQuery;
            }
	        else
            {
                cQuery="";
				
            }

            // A scalar key is sent as-is, while an array key is wrapped as ("LIST", key); the
            // flags always go as ("LIST", flags).
            return _UpdateModelUsingQueryFunction(cQuery, new __Array(uId), "galteNix.galteNix_spec_data", new __Array(!VulcanRTFuncs.Functions.IsArray((__Usual)uKey) ? (__Usual)uKey : (__Usual)new __Array("LIST", uKey),(__Usual)new __Array("LIST", (__Usual)aFlagsToDelete)), cQueryFuncName);
        }

        /// <summary>
        /// Edits several IFC objects in one dialog. The fields are built from the first object's
        /// attributes and the accepted values are applied to every object in aObjects.
        /// </summary>
        public virtual void EditIfcObjects(__Array aObjects)
        {
	        if (!VulcanRTFuncs.Functions.Empty((__Usual)aObjects))
            {
                IfcReader oIfcReader=new IfcRoomReader(new __Usual(oProject));
                // Later objects are read with the same row indices, so their attributes are
                // matched by position to the first object's list.
                IfcRoot rootObj=(IfcRoot)__Usual.ToObject(aObjects[0]);
                __Array aOriginalData=oIfcReader.GetAttributeValues(rootObj.ID);
                bool lMultipleObjects=VulcanRTFuncs.Functions.ALen(aObjects) >1;
                int i, nOriginalCount=(int)VulcanRTFuncs.Functions.ALen(aOriginalData);

                if (nOriginalCount >0)
                {
			        DynamicGUIDrawer d1 = new DynamicGUIDrawer();
			        __Array aOrigNames= new __Array();

			        for (i=1;i<=nOriginalCount;i++)
                    {
                        VulcanRTFuncs.Functions.AAdd(aOrigNames, (__Usual)aOriginalData[i-1, 0]);
                        String cType=(String)aOriginalData[i-1, 2];
                        __Usual val=aOriginalData[i-1, 1];
				        // An unset attribute is shown as an empty field.
				        if (val==((__Usual)"INDETERMINATE"))
					        val=(__Usual)"";

				        GUIElement e;
				        // Integers get a 16-wide numeric field with 0 decimals and reals or
				        // numbers one with 3 decimals, their values converted to float. Strings
				        // get a plain text field. Any other type gets a text element built with
				        // the type name and is always read-only.
				        if (cType=="xpxINTEGER")
                        {
					        e=new GUIElementNumeric((__Usual)16, (__Usual)0, __Usual._NIL, (__Usual)new Dimension(140, 20));
                        }
                        else if (cType=="xpxREAL" || cType=="xpxNUMBER")
                        {
					        e=new GUIElementNumeric((__Usual)16, (__Usual)3, __Usual._NIL, (__Usual)new Dimension(140, 20));
					        val=(__Usual)Functions.FromDBToFloat(val);
				        }
                        else if (cType=="xpxSTRING")
                        {
					        e = new GUIElementText( );
				        }
                        else
                        {
					        e = new GUIElementText(__Usual._NIL, (__Usual)cType);
					        e.SetAlwaysReadOnly(true);
				        }

                        // With more than one object, GlobalId is shown but locked, so every object
                        // keeps its own id.
                        if (lMultipleObjects && (string)aOriginalData[i-1, 0] == "GlobalId") // Not editable for multiple objects (GlobalId)
                        {
					        e.SetAlwaysReadOnly(true);
				        }
                        e.DefaultVal=val;
				        d1.Add((__Usual)aOriginalData[i-1, 0],new __Usual(e));
			        }
                    DynamicGUIDialog d=new DynamicGUIDialog(oProject.ShellWindow, 1, Language.Language.GetLang("LANG_IFC_EDIT_OBJECT"),new __Usual(d1));
                    d.Show(3);
                    // Nothing is written unless the dialog returns 1.
                    if (d.Result==(__Usual)1)
                    {
				        // The values come back in the order the elements were added, so index i
				        // matches aOrigNames[i-1].
				        __Array aValues= d.Values;
				        for (int m=1;m<=VulcanRTFuncs.Functions.ALen(aObjects);m++)
                        {
                            IfcRoot oIfcRoot=(IfcRoot)__Usual.ToObject(aObjects[m-1]);
					        aOriginalData=oIfcReader.GetAttributeValues(oIfcRoot.ID);

					        for (i=1;i<=nOriginalCount;i++)
                            {

						        if (lMultipleObjects && (string)aOriginalData[i-1, 0] == "GlobalId") // Not editable for multiple objects (GlobalId)
                                {
							        continue;
                                }
						        // Comparison is on the string form, and only attributes whose
						        // value changed are written. For the other objects, an untouched
						        // field still overwrites any value that differs from the first
						        // object's value. An unset attribute (INDETERMINATE) counts as the
						        // empty value shown for it.
						        if (aOriginalData[i-1, 1] != VulcanRTFuncs.Functions.AsString(aValues[i-1]) && (aOriginalData[i-1, 1] != (__Usual)"INDETERMINATE" || VulcanRTFuncs.Functions.AsString(aValues[i-1]) != ""))
                                {
							        Functions.DebugOutput((__Usual)"EditIfcObjects() Object: "+VulcanRTFuncs.Functions.AsString((__Usual)oIfcRoot.ID)+" Updating value of " + aOrigNames[i-1] + " Old:'"+aOriginalData[i-1, 1] +"' New: '"+VulcanRTFuncs.Functions.AsString(aValues[i-1])+"'");
							        SetAttributeValue(oIfcRoot.ID,(string) aOrigNames[i-1],aValues[i-1]);

                                    // The in-memory object's Name is also updated so it matches
                                    // the attribute just written.
                                    if (aOrigNames[i-1] == "Name") // ugly hack!
                                    {
                                        oIfcRoot.Name = ((string)aValues[i-1]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-object form of EditIfcObjects. The dialog has no owner window. INDETERMINATE
        /// values are stored as "" in aOrigValues, so an unset attribute left empty is not written
        /// back.
        /// </summary>
        public virtual void EditIfcObject(IfcRoot oObject)
        {

	        if (!VulcanRTFuncs.Functions.Empty((object)oObject))
            {
                IfcReader oIfcReader=new IfcRoomReader(new __Usual(oProject));

                String cType;
                __Array aOriginalData=oIfcReader.GetAttributeValues(oObject.ID);
                int i, count=(int)VulcanRTFuncs.Functions.ALen(aOriginalData);

                if (count >0)
                {
			        DynamicGUIDrawer d1 = new DynamicGUIDrawer();
			        __Array aData=new __Array();
			        __Array aOrigValues=new __Array();
			        for (i=1;i<=count;i++)
                    {
                        VulcanRTFuncs.Functions.AAdd(aData, (__Usual)aOriginalData[i-1, 0]);
                        VulcanRTFuncs.Functions.AAdd(aOrigValues, (__Usual)aOriginalData[i-1, 1]);
                        cType=(String)aOriginalData[i-1, 2];
				        __Usual val=aOriginalData[i-1, 1];
				        if (val==(__Usual)"INDETERMINATE")
				        {
					        val=(__Usual)"";
					        aOrigValues[i-1]=val;
				        }
				        GUIElement e=null;
				        if (cType=="xpxINTEGER")
                        {
					        e=new GUIElementNumeric((__Usual)16, (__Usual)0, __Usual._NIL, (__Usual)new Dimension(140, 20));
				        } else if (cType=="xpxREAL" || cType=="xpxNUMBER")
                        {
					        e=new GUIElementNumeric((__Usual)16, (__Usual)3, __Usual._NIL, (__Usual)new Dimension(140, 20));
					        val=(__Usual)Functions.FromDBToFloat(val);
				        } else if (cType=="xpxSTRING")
                        {
					        e = new GUIElementText();
				        } else
                        {
					        e = new GUIElementText(__Usual._NIL, (__Usual)cType);
					        e.SetAlwaysReadOnly(true);
				        }

				        e.DefaultVal=val;
				        d1.Add((__Usual)aOriginalData[i-1, 0], new __Usual(e));
			        }
                    DynamicGUIDialog d = new DynamicGUIDialog(__Usual._NIL, 1, Language.Language.GetLang("LANG_IFC_EDIT_OBJECT"), new __Usual(d1));
                    d.Show(3);
                    // Only a dialog result of 1 writes anything. Each attribute whose string form
                    // differs from its original value is written with its own SetAttributeValue
                    // call.
                    if (d.Result == (__Usual)1)
                    {
				        __Array v=d.Values;
				        for (i=1;i<=count;i++)
                        {

					        if (aOrigValues[i-1] != VulcanRTFuncs.Functions.AsString(v[i-1]))
                            {
						        SetAttributeValue(oObject.ID,(String) aData[i-1],v[i-1]);
                            }
				        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the server to run DeepDelete on the object's instance id in the "galtenix" model.
        /// The result is the connection's Success() state after the call.
        /// </summary>
        public virtual bool DeleteIfcObject(IfcRoot oObject)
        {
            if (VulcanRTFuncs.Functions.Empty((object)oObject))
            {
                Functions.DebugOutput((__Usual)"ERROR - empty object. Unable to delete");
                return false;
            }
	        oConnection.ExecuteQuerySimple("galtenix","DeepDelete",new __Array(oObject.ID),true);
	        return oConnection.Success();
        }

        /// <summary>
        /// Sends a single SetAttribValue call with instance id, attribute name and new value. No
        /// result is returned to the caller.
        /// </summary>
        public virtual void SetAttributeValue(int nInstanceID, string cAttributeName, __Usual uValue)
        {
	            oConnection.ExecuteQuerySimple("galtenix","SetAttribValue",new __Array(nInstanceID,cAttributeName,uValue),true);
        }
    }
}
