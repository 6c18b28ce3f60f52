using System;
using System.Collections;
using System.Collections.Generic;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Functions = Library.Functions;
using RTFunctions = VulcanRTFuncs.Functions;


/// <summary>
/// The project's manager of the TIDA (Tdb) data: systems, components, standard components, system
/// and component classifications, contracts, file folders, maintenance routine options, the search
/// over components and systems, and the IFC data of the items. One manager per project
/// (Project:TdbManager); what it reads once is kept until Clear (the Tdb window calls it when it
/// closes), so a second read costs no query.
/// </summary>
public class TdbManager : OldManager
{
	// Columns every system query gives, in the form TdbSystem:Load reads them.
	protected const string SYSTEM_SELECT = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
		"can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
		"m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
		"file_count.file_count AS document_count " +
		" FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
		" LEFT JOIN room r ON (r.id=t.room_id) " +
		" LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
		" LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
		" LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) ";

	// Columns every component query gives, in the form TdbComponent:Load reads them. The
	// classification is joined (not listed after a comma), so the joins of an advanced search
	// can follow.
	protected const string COMPONENT_SELECT = "SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, " +
		"r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " +
		"can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, " +
		"std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, " +
		"file_count.file_count AS document_count " +
		" FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
		" JOIN tdb_component_classification cl ON (cl.classification=c.classification) " +
		" LEFT JOIN room r ON (r.id=c.room_id) " +
		" LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
		" LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
		" LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
		" LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
		" LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
		"FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
		"FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files " +
		"USING (component_id)) AS file_count ON (file_count.item_id = c.id) ";

	// Columns TdbStandardComponent:Load reads.
	protected const string STANDARD_COMPONENT_SELECT = "SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
		" FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer ";

	// The classification given and all classifications below it.
	protected const string SUB_CLASSIFICATIONS = "WITH RECURSIVE sub_class(id) AS (SELECT ?::integer UNION SELECT sc.id FROM tdb_system_classification sc JOIN sub_class ON (sc.parent = sub_class.id)) ";

	// The calendar intervals (days) offered for a maintenance routine; intervals already stored
	// are offered too.
	protected static readonly int[] MAINTENANCE_CALENDAR_DAYS = new int[] { 1, 7, 14, 30, 60, 90, 180, 365, 730 };

	protected global::HashMap oSystems;
	protected global::HashMap oFolders;
	protected Hashtable hSystemClassifications;
	protected Hashtable hComponentClassifications;
	protected __Array aContracts;
	protected string cDefaultContractNo;
	protected bool lDefaultContractNoLoaded;
	protected __Array aElementStatusOptions;
	protected __Array aLocations;
	protected __Array aMaintenanceIntervalOptions;
	protected __Array aMaintenanceStaffs;
	protected __Array aMaintenanceInternalControlOptions;
	protected __Array aMaintenanceInternalActionTypes;
	protected string cDefaultMaintenanceInternalControlOption;
	protected bool lRunningAsTidaExe;
	protected Vulcan.VO.Window oTidaAppWindow;
	protected bool lLoadIfcDataToItems;
	// IFC caches: the model GUIDs stored for each component (tdb_component_import_instances), and
	// the objects of the IFC model by GlobalId.
	protected Dictionary<int, List<string>> hComponentGuids;
	protected Hashtable hIfcObjectsByGuid;

	public TdbManager(Project oProject) : base(oProject)
	{
		// The attributes are written with the table alias XX, which is the component table c in
		// every query of this manager.
		cColumnPrefix = "c";
		cSearchPrefix = "c";
		cExportPrefix = "c";
		cReportSavedType = "TdbComponent";
		lLoadIfcDataToItems = true;
		Clear();
	}

	//******** Start common methods ***********************************************************

	/// <summary>
	/// Forgets everything read so far (systems, folders, classifications, contracts, options and
	/// the IFC caches); the next read queries the database again.
	/// </summary>
	public virtual void Clear()
	{
		oSystems = new global::HashMap();
		oFolders = new global::HashMap();
		hSystemClassifications = null;
		hComponentClassifications = null;
		aContracts = null;
		cDefaultContractNo = "";
		lDefaultContractNoLoaded = false;
		aElementStatusOptions = null;
		aLocations = null;
		aMaintenanceIntervalOptions = null;
		aMaintenanceStaffs = null;
		aMaintenanceInternalControlOptions = null;
		aMaintenanceInternalActionTypes = null;
		cDefaultMaintenanceInternalControlOption = null;
		ClearIfcCache();
	}

	/// <summary>
	/// The attributes of a component, from which OldManager makes the search, list, export and
	/// import attributes (009 matches the import attributes by name).
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override __Array _BuildAttribs(params __Usual[] args)
	{
		__Array aAttribs = new __Array(new __Usual[0]);
		AllAttribInfo oAttrib;

		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_CLASSIFICATION_NUMBER"), 1, new __Symbol("NUMBER"), 12, "C", "XX.component_number", "component_number", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_COMPONENT_RUN_NO"), 4, new __Symbol("RUNNO"), 6, "C", "XX.no", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TFM_TYPE"), 3, new __Symbol("CLASSIFICATIONID"), 8, "C", "XX.classification", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), 3, new __Symbol("NAME"), 28, "C", "XX.name", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), 4, new __Symbol("DESCRIPTION"), 28, "C", "XX.description", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOCATION"), 4, new __Symbol("LOCATIONDESCRIPTION"), 14, "C", "XX.location_description", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY"), 4, new __Symbol("QUANTITY"), 6, "N", "XX.quantity", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNIT"), 4, new __Symbol("QUANTITYUNIT"), 6, "C", "XX.quantity_unit", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_RESPONSIBILITY"), 4, new __Symbol("RESPONSIBILITY"), 10, "C", "XX.responsibility", "", 3));
		// The status is chosen from the element status options.
		oAttrib = new AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS"), 0, 4, new __Symbol("STATUS"), 0, default(__Symbol), __Usual._NIL, 10, "S", "XX.status", "", "", false, null, ElementStatusOptions, 3);
		RTFunctions.AAdd(aAttribs, oAttrib);
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTRACT"), 3, new __Symbol("CONTRACTNO"), 8, "C", "XX.contract_no", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_NS3420") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_CODE"), 4, new __Symbol("NS3420CODE"), 8, "C", "XX.ns3420_code", "", 3));
		RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_NS3420") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_TEXT"), 4, new __Symbol("NS3420TEXT"), 14, "C", "XX.ns3420_text", "", 3));
		// Product name and alternative number belong to the DV columns (see EnableDV).
		if (EnableDV)
		{
			RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_NAME"), 4, new __Symbol("PRODUCTNAME"), 14, "C", "XX.product_name", "", 3));
			RTFunctions.AAdd(aAttribs, new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), 4, new __Symbol("ALTERNATIVENO"), 8, "C", "XX.alternative_no", "", 3));
		}
		return aAttribs;
	}

	//******** Systems ************************************************************************

	/// <summary>
	/// The system of the current row of oQuery (a query giving the columns of SYSTEM_SELECT), kept
	/// as the project's system with that id: one already kept is loaded from the row again, so the
	/// system tree, the list and GetOrCreateSystem share one object. The query is not moved.
	/// Returns null when the row cannot be loaded.
	/// </summary>
	public virtual TdbSystem CreateSystem(SQLQuery oQuery)
	{
		TdbSystem oSystem;
		if (RTFunctions.Empty(oQuery) || oQuery.EOF)
		{
			return null;
		}
		uint nId = (uint)Functions.FromDBToInt(oQuery.FieldGetByName("id"));
		oSystem = oSystems.ContainsKey(nId) ? (TdbSystem)__Usual.ToObject(oSystems.Get(nId)) : new TdbSystem(oQuery.FieldGetByName("id"), new __Usual(Functions.FromDBToString(oQuery.FieldGetByName("name"))), new __Usual(oProject));
		oSystem.Name = Functions.FromDBToString(oQuery.FieldGetByName("name"));
		if (!oSystem.Load(oQuery))
		{
			Functions.DebugOutput("ERROR: Unable to load system. TdbManager:CreateSystem");
			return null;
		}
		oSystems.Put((uint)oSystem.ID, oSystem);
		return oSystem;
	}

	/// <summary>
	/// The system with id nId: the one already made by this manager, else read from the database.
	/// Returns null for id 0 or a system not in the project.
	/// </summary>
	public virtual TdbSystem GetOrCreateSystem(uint nId)
	{
		SQLQuery oQuery;
		TdbSystem oSystem;
		if (nId == 0)
		{
			return null;
		}
		if (oSystems.ContainsKey(nId))
		{
			return (TdbSystem)__Usual.ToObject(oSystems.Get(nId));
		}
		oQuery = new SQLQuery(oProject.Connection, SYSTEM_SELECT + " WHERE t.project_id=? AND t.id=?", new __Array(new __Usual[] { oProject.Number, (int)nId }), false);
		if (!oQuery.Success || oQuery.EOF)
		{
			oQuery.Close();
			return null;
		}
		oSystem = CreateSystem(oQuery);
		oQuery.Close();
		return oSystem;
	}

	/// <summary>
	/// Creates and saves a new system cName in the classification nClassificationId (oParent is
	/// its classification level, if any; the caller appends it there). It gets the user's default
	/// contract. Returns null when the save fails.
	/// </summary>
	public virtual TdbSystem CreateNewSystem(string cName, LevelItem oParent, int nClassificationId)
	{
		TdbSystem oSystem;
		oSystem = new TdbSystem(new __Usual(0), new __Usual(cName ?? ""), new __Usual(oProject));
		// The classification id is set before the parent, so the parent is not dropped as a
		// different classification.
		oSystem.ClassificationId = nClassificationId;
		oSystem.Parent = oParent;
		oSystem.ContractNo = DefaultContractNo;
		oSystem.Editable = true;
		if (!oSystem.Save())
		{
			Functions.DebugOutput("ERROR: Unable to save new system. TdbManager:CreateNewSystem");
			return null;
		}
		oSystems.Put((uint)oSystem.ID, oSystem);
		return oSystem;
	}

	/// <summary>
	/// Makes one system per row of a SYSTEM_SELECT query with the parameters aParams.
	/// </summary>
	protected virtual List<TdbSystem> _GetSystems(string cWhereAndOrder, __Array aParams)
	{
		List<TdbSystem> aSystems = new List<TdbSystem>();
		TdbSystem oSystem;
		SQLQuery oQuery = new SQLQuery(oProject.Connection, SYSTEM_SELECT + cWhereAndOrder, aParams, false);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				oSystem = CreateSystem(oQuery);
				// A row that cannot be loaded ends the list; the systems read before it are kept.
				if (oSystem == null)
				{
					break;
				}
				aSystems.Add(oSystem);
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		return aSystems;
	}

	/// <summary>All systems of the project, by system number.</summary>
	public virtual List<TdbSystem> GetAllSystems()
	{
		return _GetSystems(" WHERE t.project_id=? ORDER BY t.system_number", new __Array(new __Usual[] { oProject.Number }));
	}

	/// <summary>The systems of the project in the classification nClassificationId (not below it).</summary>
	public virtual List<TdbSystem> GetSystemsByClassificationId(int nClassificationId)
	{
		return _GetSystems(" WHERE t.project_id=? AND t.classification_id=? ORDER BY t.system_number", new __Array(new __Usual[] { oProject.Number, nClassificationId }));
	}

	/// <summary>
	/// Where part of the systems of a classification: in it, or with lRecursive also in the
	/// classifications below it, and with a filter only those whose number matches it ("*" is
	/// any text). Adds the parameters to aParams in order; cAlias is the system table.
	/// </summary>
	protected virtual string _ClassificationWhere(string cAlias, int nClassificationId, string cSystemFilter, bool lRecursive, __Array aParams)
	{
		string cWhere;
		if (lRecursive)
		{
			cWhere = " AND " + cAlias + ".classification_id IN (SELECT id FROM sub_class) ";
		}
		else
		{
			cWhere = " AND " + cAlias + ".classification_id = ? ";
			RTFunctions.AAdd(aParams, nClassificationId);
		}
		if (!RTFunctions.Empty(cSystemFilter))
		{
			cWhere = cWhere + " AND " + cAlias + ".system_number ILIKE ? ";
			RTFunctions.AAdd(aParams, _SearchPattern(cSystemFilter));
		}
		return cWhere;
	}

	/// <summary>
	/// The systems of the classification nClassificationId (with lRecursive also those of the
	/// classifications below it) whose number matches cSystemFilter, by system number.
	/// </summary>
	public virtual __Array GetSystemsByClassification(int nClassificationId, string cSystemFilter, bool lRecursive)
	{
		string cQuery = "";
		__Array aParams = new __Array(new __Usual[0]);
		__Array aReturn = new __Array(new __Usual[0]);
		if (lRecursive)
		{
			cQuery = SUB_CLASSIFICATIONS;
			RTFunctions.AAdd(aParams, nClassificationId);
		}
		RTFunctions.AAdd(aParams, oProject.Number);
		string cWhere = " WHERE t.project_id=? " + _ClassificationWhere("t", nClassificationId, cSystemFilter, lRecursive, aParams) + " ORDER BY t.system_number";
		SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery + SYSTEM_SELECT + cWhere, aParams, false);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				TdbSystem oSystem = CreateSystem(oQuery);
				if (oSystem == null)
				{
					break;
				}
				RTFunctions.AAdd(aReturn, oSystem);
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		return aReturn;
	}

	/// <summary>
	/// The components of the systems GetSystemsByClassification gives for the same arguments, by
	/// component number.
	/// </summary>
	public virtual __Array GetComponentsByClassification(int nClassificationId, string cSystemFilter, bool lRecursive)
	{
		string cQuery = "";
		__Array aParams = new __Array(new __Usual[0]);
		if (lRecursive)
		{
			cQuery = SUB_CLASSIFICATIONS;
			RTFunctions.AAdd(aParams, nClassificationId);
		}
		RTFunctions.AAdd(aParams, oProject.Number);
		string cWhere = " WHERE sys.project_id=? " + _ClassificationWhere("sys", nClassificationId, cSystemFilter, lRecursive, aParams) + " ORDER BY c.component_number";
		return _GetComponents(cQuery + COMPONENT_SELECT + cWhere, aParams);
	}

	/// <summary>Makes one component per row of a COMPONENT_SELECT query.</summary>
	protected virtual __Array _GetComponents(string cQuery, __Array aParams)
	{
		__Array aReturn = new __Array(new __Usual[0]);
		TdbComponent oComponent;
		SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				oComponent = new TdbComponent(Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
				// As in TdbSystem:Components, the first row that cannot be loaded ends the list.
				if (!oComponent.Load(oQuery))
				{
					new Vulcan.VO.ErrorBox(__Usual._NIL, "ERROR: Unable to load component. TdbManager").Show();
					break;
				}
				RTFunctions.AAdd(aReturn, oComponent);
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		return aReturn;
	}

	/// <summary>The systems placed in oRoom, then the components placed in it, each by number.</summary>
	public virtual __Array GetSystemAndComponentsForRoom(Room oRoom)
	{
		__Array aReturn = new __Array(new __Usual[0]);
		if (RTFunctions.Empty(oRoom))
		{
			return aReturn;
		}
		foreach (TdbSystem oSystem in _GetSystems(" WHERE t.project_id=? AND t.room_id=? ORDER BY t.system_number", new __Array(new __Usual[] { oProject.Number, oRoom.ID })))
		{
			RTFunctions.AAdd(aReturn, oSystem);
		}
		Functions.AAppend(aReturn, _GetComponents(COMPONENT_SELECT + " WHERE c.project_id=? AND c.room_id=? ORDER BY c.component_number", new __Array(new __Usual[] { oProject.Number, oRoom.ID })));
		return aReturn;
	}

	//******** Classifications ****************************************************************

	/// <summary>All system classifications, keyed by classification number (system_number).</summary>
	public virtual Hashtable GetSystemClassificationsHashTable()
	{
		TdbSystemClassification oClassification;
		if (hSystemClassifications != null)
		{
			return hSystemClassifications;
		}
		Hashtable hTable = new Hashtable();
		// The parent is read as -1 when null, as TdbSystemClassification:Load expects.
		SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT id, coalesce(parent, -1) as parent, name, description, guid, system_number FROM tdb_system_classification ORDER BY parent, system_number", new __Array(new __Usual[0]), false);
		if (!oQuery.Success)
		{
			oQuery.Close();
			// Not kept, so the next call tries again.
			return hTable;
		}
		while (!oQuery.EOF)
		{
			oClassification = new TdbSystemClassification(oQuery.FieldGetByName("id"), (__Usual)RTFunctions.AllTrim(Functions.FromDBToString(oQuery.FieldGetByName("name"))), oProject);
			if (oClassification.Load(oQuery))
			{
				hTable[oClassification.Number ?? ""] = oClassification;
			}
			oQuery.Skip(1);
		}
		oQuery.Close();
		hSystemClassifications = hTable;
		return hSystemClassifications;
	}

	/// <summary>All component classifications (types), keyed by the classification code.</summary>
	public virtual Hashtable GetComponentClassificationRecordsHashTable()
	{
		TdbComponentClassificationRecord oRecord;
		if (hComponentClassifications != null)
		{
			return hComponentClassifications;
		}
		Hashtable hTable = new Hashtable();
		SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_component_classification ORDER BY classification", new __Array(new __Usual[0]), false);
		if (!oQuery.Success)
		{
			oQuery.Close();
			return hTable;
		}
		while (!oQuery.EOF)
		{
			oRecord = new TdbComponentClassificationRecord(Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
			if (oRecord.Load(oQuery) && oRecord.Classification != null)
			{
				hTable[oRecord.Classification] = oRecord;
			}
			oQuery.Skip(1);
		}
		oQuery.Close();
		hComponentClassifications = hTable;
		return hComponentClassifications;
	}

	/// <summary>
	/// The system classifications suggested for components of the types aComponentClassifications
	/// (tdb_system_component_classification_suggestion), the one suggested for most of the types
	/// first. Null when there is none.
	/// </summary>
	public virtual ArrayList GetSystemClassificationSuggestions(string[] aComponentClassifications)
	{
		ArrayList aReturn = new ArrayList();
		__Array aParams = new __Array(new __Usual[0]);
		string cIn = "";
		if (aComponentClassifications == null || aComponentClassifications.Length == 0)
		{
			return null;
		}
		foreach (string cCode in aComponentClassifications)
		{
			cIn = cIn + (cIn.Length == 0 ? "?" : ",?");
			RTFunctions.AAdd(aParams, cCode ?? "");
		}
		Hashtable hById = new Hashtable();
		foreach (TdbSystemClassification oClassification in GetSystemClassificationsHashTable().Values)
		{
			hById[oClassification.ID] = oClassification;
		}
		SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT system_classification::text AS system_classification, count(DISTINCT component_classification) AS hits " +
			"FROM tdb_system_component_classification_suggestion WHERE component_classification IN (" + cIn + ") " +
			"GROUP BY 1 ORDER BY 2 DESC, 1", aParams, false);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				int nId = Functions.FromDBToInt(RTFunctions.Val(Functions.FromDBToString(oQuery.FieldGetByName("system_classification"))));
				if (hById.ContainsKey(nId))
				{
					aReturn.Add(hById[nId]);
				}
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		return aReturn.Count == 0 ? null : aReturn;
	}

	//******** Standard components ************************************************************

	/// <summary>Makes one standard component per row of a STANDARD_COMPONENT_SELECT query.</summary>
	protected virtual __Array _GetStandardComponents(string cQuery, __Array aParams)
	{
		__Array aReturn = new __Array(new __Usual[0]);
		TdbStandardComponent oStdComp;
		SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);
		if (oQuery.Success)
		{
			while (!oQuery.EOF)
			{
				oStdComp = new TdbStandardComponent(Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
				if (!oStdComp.Load(oQuery))
				{
					new Vulcan.VO.ErrorBox(__Usual._NIL, "ERROR: Unable to load standard component. TdbManager").Show();
					break;
				}
				RTFunctions.AAdd(aReturn, oStdComp);
				oQuery.Skip(1);
			}
		}
		oQuery.Close();
		return aReturn;
	}

	/// <summary>
	/// The standard components whose name, product name, description, supplier or manufacturer
	/// contains cSearch ("*" is any text; "*" alone or an empty text gives all), by name. At most
	/// nMaxRows are returned; 0 means no limit.
	/// </summary>
	public virtual __Array SearchStandardComponents(string cSearch, uint nMaxRows)
	{
		string cQuery = STANDARD_COMPONENT_SELECT;
		__Array aParams = new __Array(new __Usual[0]);
		string cPattern = _SearchPattern(cSearch);
		if (cPattern != "%")
		{
			cQuery = cQuery + " WHERE (c.name ILIKE ? OR c.product_name ILIKE ? OR c.description ILIKE ? OR sup.name ILIKE ? OR m.name ILIKE ?) ";
			for (int i = 1; i <= 5; i++)
			{
				RTFunctions.AAdd(aParams, cPattern);
			}
		}
		cQuery = cQuery + " ORDER BY c.name";
		if (nMaxRows > 0)
		{
			cQuery = cQuery + " LIMIT ?";
			RTFunctions.AAdd(aParams, (int)nMaxRows);
		}
		return _GetStandardComponents(cQuery, aParams);
	}

	/// <summary>The standard components of the component type of oFolder, by name.</summary>
	public virtual __Array GetStandardComponentsForComponentClassification(TdbComponentClassificationFolder oFolder)
	{
		if (RTFunctions.Empty(oFolder) || RTFunctions.Empty(oFolder.ClassificationId))
		{
			return new __Array(new __Usual[0]);
		}
		return _GetStandardComponents(STANDARD_COMPONENT_SELECT + " JOIN tdb_standard_component_classification std_class ON (std_class.standard_component = c.id) WHERE std_class.classification = ? ORDER BY c.name",
			new __Array(new __Usual[] { oFolder.ClassificationId }));
	}

	//******** Search *************************************************************************

	/// <summary>A search text as an ILIKE pattern: trimmed, "*" as any text, contained anywhere.</summary>
	protected virtual string _SearchPattern(string cSearch)
	{
		string cPattern = "%" + RTFunctions.AllTrim(cSearch ?? "").Replace("*", "%") + "%";
		// "*" alone, or "a**b", gives one "%" where the stars were.
		while (cPattern.Contains("%%"))
		{
			cPattern = cPattern.Replace("%%", "%");
		}
		return cPattern;
	}

	/// <summary>
	/// The quick search: the systems whose number contains cSystemSearch, then the components
	/// whose number contains cComponentSearch (an empty text leaves that kind out); with
	/// lSearchNameAndDescription also those whose name or description contains it. cContractNo and
	/// cLocation, when given, limit to that contract and location; lOnlyEditable to items the user
	/// may edit. At most nMaxRows of each kind; 0 means no limit.
	/// </summary>
	public virtual __Array SearchComponentsAndSystems(string cSystemSearch, string cComponentSearch, string cContractNo, string cLocation, uint nMaxRows, bool lOnlyEditable, bool lSearchNameAndDescription)
	{
		__Array aReturn = new __Array(new __Usual[0]);
		__Array aParams;
		string cWhere;
		string cPattern;

		if (!RTFunctions.Empty(cSystemSearch))
		{
			cPattern = _SearchPattern(cSystemSearch);
			aParams = new __Array(new __Usual[] { oProject.Number, cPattern });
			cWhere = " WHERE t.project_id=? AND (t.system_number ILIKE ? ";
			if (lSearchNameAndDescription)
			{
				cWhere = cWhere + " OR t.name ILIKE ? OR t.description ILIKE ? ";
				RTFunctions.AAdd(aParams, cPattern);
				RTFunctions.AAdd(aParams, cPattern);
			}
			cWhere = cWhere + ") " + _SearchLimits("t", cContractNo, cLocation, lOnlyEditable, aParams) + " ORDER BY t.system_number";
			if (nMaxRows > 0)
			{
				cWhere = cWhere + " LIMIT ?";
				RTFunctions.AAdd(aParams, (int)nMaxRows);
			}
			foreach (TdbSystem oSystem in _GetSystems(cWhere, aParams))
			{
				RTFunctions.AAdd(aReturn, oSystem);
			}
		}

		if (!RTFunctions.Empty(cComponentSearch))
		{
			cPattern = _SearchPattern(cComponentSearch);
			aParams = new __Array(new __Usual[] { oProject.Number, cPattern });
			cWhere = " WHERE c.project_id=? AND (c.component_number ILIKE ? ";
			if (lSearchNameAndDescription)
			{
				cWhere = cWhere + " OR c.name ILIKE ? OR c.description ILIKE ? ";
				RTFunctions.AAdd(aParams, cPattern);
				RTFunctions.AAdd(aParams, cPattern);
			}
			cWhere = cWhere + ") " + _SearchLimits("c", cContractNo, cLocation, lOnlyEditable, aParams) + " ORDER BY c.component_number";
			if (nMaxRows > 0)
			{
				cWhere = cWhere + " LIMIT ?";
				RTFunctions.AAdd(aParams, (int)nMaxRows);
			}
			Functions.AAppend(aReturn, _GetComponents(COMPONENT_SELECT + cWhere, aParams));
		}
		return aReturn;
	}

	/// <summary>Contract, location and edit limits of the quick search on the table cAlias.</summary>
	protected virtual string _SearchLimits(string cAlias, string cContractNo, string cLocation, bool lOnlyEditable, __Array aParams)
	{
		string cWhere = "";
		if (!RTFunctions.Empty(cContractNo))
		{
			cWhere = cWhere + " AND " + cAlias + ".contract_no = ? ";
			RTFunctions.AAdd(aParams, cContractNo);
		}
		if (!RTFunctions.Empty(cLocation))
		{
			// Components have their location through their system.
			cWhere = cWhere + " AND " + (cAlias == "c" ? "sys" : cAlias) + ".location = ? ";
			RTFunctions.AAdd(aParams, cLocation);
		}
		if (lOnlyEditable)
		{
			cWhere = cWhere + " AND can_user_edit_in_tdb_contract(" + cAlias + ".contract_no, " + cAlias + ".project_id) IS TRUE ";
		}
		return cWhere;
	}

	/// <summary>
	/// The components of the project that meet the conditions of the advanced search oRes (made
	/// from SearchAttribs, table alias c), by component number.
	/// </summary>
	public virtual __Array SearchAdvanced(SearchViewWindowResult oRes)
	{
		string cQuery = COMPONENT_SELECT;
		__Array aParams = new __Array(new __Usual[0]);
		if (RTFunctions.Empty(oRes))
		{
			return new __Array(new __Usual[0]);
		}
		// The joins of the search come after the component joins, with their parameters first,
		// as their placeholders come first in the query; its TIDA data joins name the component COMMON.
		cQuery = cQuery + " JOIN tdb_component COMMON ON (COMMON.id = c.id) " + oRes.FromPart;
		Functions.AAppend(aParams, oRes.FromParams);
		cQuery = cQuery + " " + oRes.LeftFromPart;
		Functions.AAppend(aParams, oRes.LeftFromParams);
		cQuery = cQuery + " WHERE c.project_id=? ";
		RTFunctions.AAdd(aParams, oProject.Number);
		if (!RTFunctions.Empty(oRes.WherePart))
		{
			cQuery = cQuery + " AND " + oRes.WherePart;
			Functions.AAppend(aParams, oRes.WhereParams);
		}
		cQuery = cQuery + " ORDER BY c.component_number";
		return _GetComponents(cQuery, aParams);
	}

	//******** Contracts **********************************************************************

	/// <summary>
	/// The contracts of the project the user may edit in, as {text, number} pairs for a combo box
	/// (text is "number - name"), by number.
	/// </summary>
	public virtual __Array Contracts
	{
		get
		{
			if (aContracts != null)
			{
				return aContracts;
			}
			__Array aReturn = new __Array(new __Usual[0]);
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT no, no || ' - ' || COALESCE(name, '') AS contract_text FROM tdb_contract WHERE project_id=? AND can_user_edit_in_tdb_contract(no, project_id) IS TRUE ORDER BY no", new __Array(new __Usual[] { oProject.Number }), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return aReturn;
			}
			while (!oQuery.EOF)
			{
				RTFunctions.AAdd(aReturn, new __Array(new __Usual[] { Functions.FromDBToString(oQuery.FieldGetByName("contract_text")), Functions.FromDBToString(oQuery.FieldGetByName("no")) }));
				oQuery.Skip(1);
			}
			oQuery.Close();
			aContracts = aReturn;
			return aContracts;
		}
	}

	/// <summary>
	/// The contract number new systems and components get: the user's choice for the project
	/// (user preference "tida-default-contract-no", which the Tdb window writes), or empty. The
	/// setter changes only the value kept here.
	/// </summary>
	public virtual string DefaultContractNo
	{
		get
		{
			if (!lDefaultContractNoLoaded)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT value FROM user_preference WHERE project_id=? AND key=? AND username=CURRENT_USER ORDER BY id DESC LIMIT 1", new __Array(new __Usual[] { oProject.Number, "tida-default-contract-no" }), false);
				if (oQuery.Success)
				{
					lDefaultContractNoLoaded = true;
					cDefaultContractNo = oQuery.EOF ? "" : Functions.FromDBToString(oQuery.FieldGetByName("value"));
				}
				oQuery.Close();
			}
			return cDefaultContractNo ?? "";
		}
		set
		{
			cDefaultContractNo = value ?? "";
			lDefaultContractNoLoaded = true;
		}
	}

	/// <summary>
	/// The contract number a copy of an item gets: cContractNo when the user may edit in that
	/// contract, else the default contract.
	/// </summary>
	public virtual string GetContractNo(string cContractNo)
	{
		__Array aUserContracts = Contracts;
		for (uint i = 1; i <= RTFunctions.ALen(aUserContracts); i++)
		{
			__Array aContract = (__Array)aUserContracts.__GetElement((int)i - 1);
			if (Functions.StrEquals((string)aContract.__GetElement(1), cContractNo))
			{
				return cContractNo;
			}
		}
		return DefaultContractNo;
	}

	//******** Options ************************************************************************

	/// <summary>Reads the first column of a query as a list of texts, leaving out empty ones.</summary>
	protected virtual __Array _ReadTexts(string cQuery, __Array aParams)
	{
		__Array aReturn = new __Array(new __Usual[0]);
		SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);
		if (!oQuery.Success)
		{
			oQuery.Close();
			return null;
		}
		while (!oQuery.EOF)
		{
			string cText = Functions.FromDBToString(oQuery.FieldGet(1));
			if (!RTFunctions.Empty(cText))
			{
				RTFunctions.AAdd(aReturn, cText);
			}
			oQuery.Skip(1);
		}
		oQuery.Close();
		return aReturn;
	}

	/// <summary>The statuses of systems and components (tdb_element_status); the first is given to new ones.</summary>
	public virtual __Array ElementStatusOptions
	{
		get
		{
			if (aElementStatusOptions == null)
			{
				aElementStatusOptions = _ReadTexts("SELECT status FROM tdb_element_status ORDER BY id", new __Array(new __Usual[0]));
			}
			return aElementStatusOptions;
		}
	}

	/// <summary>The location codes (tdb_location) as {"no - name", no} pairs for a combo box, by number.</summary>
	public virtual __Array Locations
	{
		get
		{
			if (aLocations != null)
			{
				return aLocations;
			}
			__Array aReturn = new __Array(new __Usual[0]);
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT no, name FROM tdb_location ORDER BY no", new __Array(new __Usual[0]), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				return aReturn;
			}
			while (!oQuery.EOF)
			{
				string cNo = RTFunctions.AsString(oQuery.FieldGetByName("no"));
				RTFunctions.AAdd(aReturn, new __Array(new __Usual[] { cNo + " - " + Functions.FromDBToString(oQuery.FieldGetByName("name")), cNo }));
				oQuery.Skip(1);
			}
			oQuery.Close();
			aLocations = aReturn;
			return aLocations;
		}
	}

	/// <summary>
	/// The calendar intervals (number of days, as text) offered for a maintenance routine: the
	/// usual ones and those already stored, in increasing order.
	/// </summary>
	public virtual __Array MaintenanceIntervalOptions
	{
		get
		{
			if (aMaintenanceIntervalOptions != null)
			{
				return aMaintenanceIntervalOptions;
			}
			List<int> aDays = new List<int>(MAINTENANCE_CALENDAR_DAYS);
			__Array aStored = _ReadTexts("SELECT DISTINCT maintenance_interval FROM tdb_maintenance WHERE interval_type = ?", new __Array(new __Usual[] { "c" }));
			for (uint i = 1; i <= RTFunctions.ALen(aStored); i++)
			{
				int nDays = Functions.FromDBToInt(RTFunctions.Val((string)aStored.__GetElement((int)i - 1)));
				if (nDays > 0 && !aDays.Contains(nDays))
				{
					aDays.Add(nDays);
				}
			}
			aDays.Sort();
			aMaintenanceIntervalOptions = new __Array(new __Usual[0]);
			foreach (int nDays in aDays)
			{
				RTFunctions.AAdd(aMaintenanceIntervalOptions, RTFunctions.AsString(nDays));
			}
			return aMaintenanceIntervalOptions;
		}
	}

	/// <summary>The staff already named as responsible for a maintenance routine, by name.</summary>
	public virtual __Array MaintenanceStaffs
	{
		get
		{
			if (aMaintenanceStaffs == null)
			{
				aMaintenanceStaffs = _ReadTexts("SELECT DISTINCT responsible_staff FROM tdb_maintenance ORDER BY 1", new __Array(new __Usual[0]));
			}
			return aMaintenanceStaffs ?? new __Array(new __Usual[0]);
		}
	}

	/// <summary>The internal control types already used by maintenance routines, by name.</summary>
	public virtual __Array MaintenanceInternalControlOptions
	{
		get
		{
			if (aMaintenanceInternalControlOptions == null)
			{
				aMaintenanceInternalControlOptions = _ReadTexts("SELECT DISTINCT internal_control_type FROM tdb_maintenance ORDER BY 1", new __Array(new __Usual[0]));
			}
			return aMaintenanceInternalControlOptions ?? new __Array(new __Usual[0]);
		}
	}

	/// <summary>
	/// The internal control type a new maintenance routine gets: the preference
	/// "tida-default-maintenance-internal-control", else the first of the control types in use.
	/// </summary>
	public virtual string DefaultMaintenanceInternalControlOption
	{
		get
		{
			if (cDefaultMaintenanceInternalControlOption == null)
			{
				__Array aOptions = MaintenanceInternalControlOptions;
				string cFirst = RTFunctions.ALen(aOptions) != 0 ? (string)aOptions.__GetElement(0) : "";
				cDefaultMaintenanceInternalControlOption = oProject.AppData.GetPreferenceValue2("tida-default-maintenance-internal-control", cFirst) ?? "";
			}
			return cDefaultMaintenanceInternalControlOption;
		}
	}

	/// <summary>
	/// The actions (events) that start maintenance routines of interval type "a": those stored and
	/// those given to AddMaintenanceInternalActionType since, in that order.
	/// </summary>
	public virtual __Array MaintenanceInternalActionTypes
	{
		get
		{
			if (aMaintenanceInternalActionTypes == null)
			{
				aMaintenanceInternalActionTypes = _ReadTexts("SELECT DISTINCT maintenance_interval_action FROM tdb_maintenance WHERE interval_type = ? ORDER BY 1", new __Array(new __Usual[] { "a" })) ?? new __Array(new __Usual[0]);
			}
			return aMaintenanceInternalActionTypes;
		}
	}

	/// <summary>Offers the action cAction for other routines too (ignored when empty or known).</summary>
	public virtual void AddMaintenanceInternalActionType(string cAction)
	{
		__Array aActions = MaintenanceInternalActionTypes;
		if (RTFunctions.Empty(cAction) || RTFunctions.AScanExact(aActions, (__Usual)cAction) != 0)
		{
			return;
		}
		RTFunctions.AAdd(aActions, cAction);
	}

	//******** Settings ***********************************************************************

	/// <summary>
	/// Preference "tida-enable-dv": the FDV (operation and maintenance) data of components is
	/// used: product name, alternative number, manufacturer, supplier, documents.
	/// </summary>
	public virtual bool EnableDV
	{
		get
		{
			return oProject.AppData.GetPreferenceValueAsLogic("tida-enable-dv");
		}
	}

	/// <summary>Preference "tida-disable-responsibility" (the exporter reads it as: show the responsibility column).</summary>
	public virtual bool DisableResponsibility
	{
		get
		{
			return oProject.AppData.GetPreferenceValueAsLogic("tida-disable-responsibility");
		}
	}

	/// <summary>Preference "tida-disable-type-unique" (the exporter reads it as: show the type-unique column).</summary>
	public virtual bool DisableTypeUnique
	{
		get
		{
			return oProject.AppData.GetPreferenceValueAsLogic("tida-disable-type-unique");
		}
	}

	/// <summary>Set by the separate TIDA program: its windows are then owned by TidaAppWindow.</summary>
	public virtual bool RunningAsTidaExe
	{
		get
		{
			return lRunningAsTidaExe;
		}
		set
		{
			lRunningAsTidaExe = value;
		}
	}

	/// <summary>The main window of the separate TIDA program, on which its dialogs are centred.</summary>
	public virtual Vulcan.VO.Window TidaAppWindow
	{
		get
		{
			return oTidaAppWindow;
		}
		set
		{
			oTidaAppWindow = value;
		}
	}

	//******** File folders *******************************************************************

	/// <summary>The file folder with id nId made before (AddFolder), or null.</summary>
	public virtual TdbFileFolder GetFolder(uint nId)
	{
		if (!oFolders.ContainsKey(nId))
		{
			return null;
		}
		return (TdbFileFolder)__Usual.ToObject(oFolders.Get(nId));
	}

	/// <summary>Keeps oFolder, so each folder id has one object (see TdbFileFolderFactory).</summary>
	public virtual void AddFolder(TdbFileFolder oFolder)
	{
		if (!RTFunctions.Empty(oFolder))
		{
			oFolders.Put((uint)oFolder.ID, oFolder);
		}
	}

	//******** IFC data ***********************************************************************

	/// <summary>
	/// Whether the items show their objects of the IFC model (the Tdb window's IFC data view);
	/// turning it off drops the IFC caches.
	/// </summary>
	public virtual bool LoadIfcDataToItems
	{
		get
		{
			return lLoadIfcDataToItems;
		}
		set
		{
			lLoadIfcDataToItems = value;
			if (!value)
			{
				ClearIfcCache();
			}
		}
	}

	/// <summary>
	/// Drops the IFC data kept for the components and systems in aItems (after their model GUIDs
	/// changed), or with no items all of it, so it is read again.
	/// </summary>
	public virtual void ClearIfcCache(__Array aItems = null)
	{
		if (aItems == null)
		{
			hComponentGuids = null;
			hIfcObjectsByGuid = null;
			return;
		}
		for (uint i = 1; i <= RTFunctions.ALen(aItems); i++)
		{
			object oItem = __Usual.ToObject(aItems.__GetElement((int)i - 1));
			if (oItem is TdbComponent && hComponentGuids != null)
			{
				hComponentGuids.Remove(((TdbComponent)oItem).ID);
			}
		}
		// The GUIDs of the other components stay; a component removed above is read again on
		// its next request.
	}

	/// <summary>The model GUIDs stored for the component nId, read once per project for all components.</summary>
	protected virtual List<string> _GetComponentGuids(int nId)
	{
		List<string> aGuids;
		if (hComponentGuids == null)
		{
			hComponentGuids = new Dictionary<int, List<string>>();
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT i.component, i.instance_guid FROM tdb_component_import_instances i JOIN tdb_component c ON (c.id = i.component) WHERE c.project_id=? ORDER BY i.id", new __Array(new __Usual[] { oProject.Number }), false);
			if (oQuery.Success)
			{
				while (!oQuery.EOF)
				{
					int nComponent = Functions.FromDBToInt(oQuery.FieldGetByName("component"));
					if (!hComponentGuids.TryGetValue(nComponent, out aGuids))
					{
						aGuids = new List<string>();
						hComponentGuids[nComponent] = aGuids;
					}
					aGuids.Add(Functions.FromDBToString(oQuery.FieldGetByName("instance_guid")));
					oQuery.Skip(1);
				}
			}
			oQuery.Close();
		}
		if (!hComponentGuids.TryGetValue(nId, out aGuids))
		{
			// A component removed by ClearIfcCache, or one with no GUIDs: read it alone.
			aGuids = new List<string>();
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT instance_guid FROM tdb_component_import_instances WHERE component=? ORDER BY id", new __Array(new __Usual[] { nId }), false);
			if (oQuery.Success)
			{
				while (!oQuery.EOF)
				{
					aGuids.Add(Functions.FromDBToString(oQuery.FieldGetByName("instance_guid")));
					oQuery.Skip(1);
				}
			}
			oQuery.Close();
			hComponentGuids[nId] = aGuids;
		}
		return aGuids;
	}

	/// <summary>
	/// The objects of the project's IFC model by GlobalId, read once from the model store while
	/// IFC data is shown and the project has an EDM connection; else null.
	/// </summary>
	protected virtual Hashtable _GetIfcObjectsByGuid()
	{
		if (hIfcObjectsByGuid != null)
		{
			return hIfcObjectsByGuid;
		}
		if (!lLoadIfcDataToItems || RTFunctions.Empty(oProject.EDM) || oProject.EDM.Query == null)
		{
			return null;
		}
		Hashtable hTable = new Hashtable();
		Torvoza.Edm.IfcObjectStore oStore = Torvoza.Edm.IfcObjectStore.GetInstance(oProject.EDM.Query);
		foreach (Torvoza.Edm.IfcClasses.IfcObject oIfcObject in oStore.GetAllWithSubtypes<Torvoza.Edm.IfcClasses.IfcObject>())
		{
			string cGuid = oIfcObject.GlobalId;
			if (!RTFunctions.Empty(cGuid))
			{
				hTable[cGuid] = oIfcObject;
			}
		}
		hIfcObjectsByGuid = hTable;
		return hIfcObjectsByGuid;
	}

	/// <summary>
	/// Fills aGuidsInDb with the model GUIDs stored for oComponent and aIfcObjectsMatched with the
	/// objects of the IFC model that have them (none when no model is connected).
	/// </summary>
	public virtual void GetIfcDataForComponent(TdbComponent oComponent, IList<string> aGuidsInDb, __Array aIfcObjectsMatched)
	{
		if (RTFunctions.Empty(oComponent) || oComponent.IsNew)
		{
			return;
		}
		List<string> aGuids = _GetComponentGuids(oComponent.ID);
		Hashtable hObjects = _GetIfcObjectsByGuid();
		foreach (string cGuid in aGuids)
		{
			aGuidsInDb.Add(cGuid);
			if (hObjects != null && hObjects.ContainsKey(cGuid))
			{
				RTFunctions.AAdd(aIfcObjectsMatched, hObjects[cGuid]);
			}
		}
	}

	/// <summary>
	/// Gives oSystem the object of the IFC model with the system's GUID (kept in its oIfcObject,
	/// which its IfcObject returns), when a model is connected and has it.
	/// </summary>
	public virtual void GetIfcDataForSystem(TdbSystem oSystem)
	{
		if (RTFunctions.Empty(oSystem) || RTFunctions.Empty(oSystem.Guid))
		{
			return;
		}
		Hashtable hObjects = _GetIfcObjectsByGuid();
		if (hObjects != null && hObjects.ContainsKey(oSystem.Guid))
		{
			RTFunctions.IVarPut(oSystem, "oIfcObject", new __Usual(hObjects[oSystem.Guid]));
		}
	}
}
