/*
 * Models one technical system record in a project's technical database and keeps it in step with
 * the tdb_system table and its related tables. Load fills the protected fields from a query row,
 * either one the caller passes in or one it runs itself. The property setters change those fields
 * and raise lHasChanged. Save then chooses INSERT, DELETE or UPDATE from the lNew, lDeleted and
 * lHasChanged flags, and reads back the values the database derives. Components, Relations and
 * GetFiles run their own queries to build child objects on demand. Copy chains several of these to
 * clone a system together with its components, specification, maintenance links and file links.
 */
using System;
using System.Collections;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix;
using Functions = Library.Functions;
using RTFunctions = VulcanRTFuncs.Functions;


namespace Torvoza.Galtenix.Classes
{
    public class TdbSystem : TdbAbstractSystem
    {
		/// <summary>
		/// The attribute names the three parameters, nId, cName and oProject, that callers pass in
		/// the untyped usual array. The array goes to the base constructor unchanged.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbSystem(params Vulcan.__Usual[] a) : base(a) {
		}

		/// <summary>
		/// Plain text location fields, written by Load and Save and carried over by Copy.
		/// </summary>
		protected string cLocation;
		protected string cLocationDescription;
		/// <summary>
		/// Zero means no room. Load builds oRoom only when this id is non-zero, and the Room setter
		/// keeps the two fields in step.
		/// </summary>
		protected int nRoomId;
		protected Room oRoom;
		protected string cResponsibility;
		protected string cStatus;
		/// <summary>
		/// Not read or written by any member shown here; the QuantityUnit property ignores it.
		/// </summary>
		protected string cQuantityUnit;
		protected string cContractNo;
		protected string cContractText;
		protected string cClassificationNumber;
		/// <summary>
		/// Count of rows in tdb_system_file_map for this system, taken from the document_count
		/// column at load time; it is not refreshed after files change.
		/// </summary>
		protected int nDocumentCount;
		protected string cNS3420Code;
		protected string cNS3420Text;
		protected string cNS3420SubText;
		protected string cNS3420Version;
		protected int nNS3420PostNo;
		protected int nManufacturerId;
		protected int nSupplierId;
		/// <summary>
		/// The name and org-number fields come from joined supplier rows. Save does not write them,
		/// so their setters do not raise lHasChanged.
		/// </summary>
		protected string cManufacturerName;
		protected string cSupplierName;
		protected string cManufacturerOrgNo;
		protected string cSupplierOrgNo;
        /// <summary>
        /// Always returns an empty string and the setter discards the value.
        /// </summary>
        public virtual string AlternativeNo
		{
			get
			{
				string strRetval = "";
				return strRetval;

			}
         set
			{
			}
		}


        public override __Array Components
		{
			get
			{
				// Empty counts an empty array as well as null. A system with no components
				// therefore runs this query again on every read.
				if (RTFunctions.Empty(aComponents))
				{
					// The cache is set to an empty array before querying, so AddComponent below
					// appends to it. If the query fails, the cache stays empty.
					aComponents = new __Array(new __Usual[]{});
					// The query joins the component's room, supplier, manufacturer, contract and
					// standard component. document_count adds files mapped to the component itself
					// to files mapped to its standard component. For example, 2 own files plus 3
					// standard files gives 5. The FULL OUTER JOIN with COALESCE keeps a component
					// that has only one of the two kinds.
					SQLQuery qComponents = new SQLQuery(oProject.Connection, " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " + 
						" LEFT JOIN room r ON (r.id=c.room_id)"+
						" LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl "+
						" WHERE (cl.classification=c.classification)"+
						"  AND c.system =?" +
						" ORDER BY c.component_number",new __Array(new __Usual[]{ID}), false);
					if(!qComponents.Success)
					{
						qComponents.Close();
						return new __Array(new __Usual[]{});
					}
					while (!qComponents.EOF)
					{
						// Each component is built with its row id and then filled from the same
						// row by Load, so no extra query runs per component.
						TdbComponent oTdbComponent = new TdbComponent((int)qComponents.FieldGetByName("id"), oProject);
						if (!oTdbComponent.Load(qComponents))
						{
							new ErrorBox(__Usual._NIL, "ERROR: Unable to load component. TdbSystem:Components").Show();
							// Stops at the first component that fails to load. Components added
							// before it stay in the cache.
							break;
						}
						this.AddComponent(oTdbComponent);
						qComponents.Skip(1);
					}
				}
				return aComponents;
			}
		}

       	/// <summary>
       	/// When oQuery is empty, this runs its own query for this system's id within the current
       	/// project. lLocalQuery records that ownership, so only a query opened here is closed here.
       	/// A caller's query is left open at its current row.
       	/// </summary>
       	public override bool Load(SQLQuery oQuery)
		{
			bool lLocalQuery = false;
			if (RTFunctions.Empty(oQuery))
			{
				lLocalQuery = true;
				oQuery = new SQLQuery(oProject.Connection, "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count "+
						" FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " + 
						" LEFT JOIN room r ON (r.id=t.room_id)"+
						" LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " + 
						" WHERE t.project_id=?" +
						"  AND t.id = ?",new __Array(new __Usual[]{oProject.Number, nID}), false);
				// A failed local query is closed and false is returned before base.Load is
				// reached.
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
			}
			if (base.Load(oQuery))
			{
				cLocation	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("location"))	;
				cLocationDescription	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("location_description"))	;
				nRoomId	=	(int)Functions.FromDBToInt(oQuery.FieldGetByName("room_id"))	;
				// The room is built from the joined room columns of the same row rather than read
				// separately. A room_id of 0 leaves oRoom as it was.
				if (!RTFunctions.Empty(nRoomId))
				{
					oRoom = new Room(nRoomId, oProject, null, false);
					oRoom.RoomFunctionNumber = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
					oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
					oRoom.Name = Functions.FromDBToString(oQuery.FieldGetByName("room_name"));
					oRoom.Description = Functions.FromDBToString(oQuery.FieldGetByName("room_description"));
					oRoom.UserRoomNumber = Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
				}
				cStatus	=	(string)oQuery.FieldGetStringByName("status"	);
				cResponsibility	=	(string)oQuery.FieldGetStringByName("responsibility"	);
				cContractNo	=	(string)oQuery.FieldGetStringByName("contract_no"	);
				cContractText	=	(string)oQuery.FieldGetStringByName("contract_text"	);
				cClassificationNumber	=	(string)oQuery.FieldGetStringByName("classification_number"	);
				nDocumentCount	=	(int)oQuery.FieldGetIntByName("document_count"	);
				cNS3420Code	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("ns3420_code"))	;
				cNS3420Text	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("ns3420_text"))	;
				// The ns3420_revision column is stored in cNS3420Version, and Save writes it back
				// to the same column.
				cNS3420Version	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("ns3420_revision"))	;
				cNS3420SubText	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("ns3420_sub_text"))	;
				nNS3420PostNo	=	(int)Functions.FromDBToInt(oQuery.FieldGetByName("ns3420_runno"))	;
				nManufacturerId	=	(int)Functions.FromDBToInt(oQuery.FieldGetByName("manufacturer"))	;
				cManufacturerName	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name"))	;
				cManufacturerOrgNo	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_org_no"))	;

				nSupplierId	=	(int)Functions.FromDBToInt(oQuery.FieldGetByName("supplier"))	;
				cSupplierName	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"))	;
				cSupplierOrgNo	=	(string)Functions.FromDBToString(oQuery.FieldGetByName("supplier_org_no"))	;

				// The editable column is used only when the user's TdbRights is below 3. For
				// example, rights 2 takes the value from can_user_edit_in_tdb_contract, and rights
				// 3 or more forces false.
				if (oProject.User.TdbRights < 3)
				{
					lEditable	=	Functions.FromDBToLogic(oQuery.FieldGetByName("editable"))	;
				}
				else
				{
					lEditable = false;
				}
				if (lLocalQuery)
					oQuery.Close();
				// The fields were assigned directly, but the flag is cleared anyway so that a
				// freshly loaded record counts as unchanged.
				lHasChanged = false;
				return true;
			}
			else if (lLocalQuery)
				oQuery.Close();
			return false;
		}

        /// <summary>
        /// The arguments are ignored. The new file has id 0, is tied to this system and shares the
        /// project's file service manager. Copy calls this to link existing files to a new system.
        /// </summary>
        public override FileRecord NewFile(params __Usual[] _p1)
		{
			FileRecord strRetval;
			FileServiceManager oFSM = oProject.FileServiceManager;
			TdbSystemFile oFile = new TdbSystemFile(0, this, oProject);
			oFile.FileServiceManager = oFSM;
			strRetval = oFile;
			return strRetval;
		}

        public override Ifc4.IfcObject IfcObject
		{
			get
			{
				Ifc4.IfcObject strRetval;
				((TdbManager) oProject.TdbManager).GetIfcDataForSystem(this);
				strRetval = base.IfcObject;
				return strRetval;

			}
		}

		public virtual string ClassificationNumber
		{
			get
			{
				string strRetval;
				// When a parent is set, its Number wins and cClassificationNumber is not
				// consulted. The setter therefore affects the getter only for a system without a
				// parent.
				if (!RTFunctions.Empty(oParent))
				{
					TdbSystemClassification oParentNumber = (TdbSystemClassification) oParent;
					strRetval = oParentNumber.Number;
				}
				else
				{
					strRetval = cClassificationNumber;
				}
				return strRetval;

			}
         // Only a different value marks the record changed. Note that Save does not pass this
         // field in its parameters.
         set
			{
				if (!Functions.StrEquals(cClassificationNumber, value))
				{
					lHasChanged = true;
					cClassificationNumber = value;
				}
			}
		}

        public virtual string NS3420Code
		{
			get
			{
				string strRetval = cNS3420Code;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(value, cNS3420Code))
				{
					cNS3420Code = value;
					lHasChanged = true;
				}
			}
		}

        public virtual object[] GetComponents()
		{
			// Reading Components here triggers the lazy load when needed, then converts the result
			// to a plain object array.
			object[] strRetval = Functions.ToDotNetArray(Components);
			return strRetval;
		}

		public virtual TdbSystemClassification Classification
		{
			get
			{
				TdbSystemClassification strRetval;
				TdbManager oManager = (TdbManager) oProject.TdbManager;
				System.Collections.Hashtable hClassifications = oManager.GetSystemClassificationsHashTable();
				// The lookup key is ClassificationNumber, so the parent's number takes precedence.
				// Hashtable returns null for a missing key, and so does this property.
				strRetval = (TdbSystemClassification)hClassifications[ClassificationNumber];
				return strRetval;
			}
		}
		public virtual string ManufacturerName
		{
			get
			{
				string strRetval = cManufacturerName;
				return strRetval;
			}
         set
			{
				cManufacturerName = value;
			}
		}
		public virtual int NS3420PostNo
		{
			get
			{
				int strRetval = nNS3420PostNo;
				return strRetval;
			}
         set
			{
				if (value != nNS3420PostNo)
				{
					nNS3420PostNo = value;
					lHasChanged = true;
				}
			}
		}

        public override __Array ContextMenuAIDs
		{
			get
			{
				// Each entry is {id, label, enabled}. The first two use NIL as the label and are
				// always enabled. The third is enabled only when the project has an EDM connection
				// whose type is not noConnection.
				var strRetval = new __Array(new __Usual[]{new __Array(new __Usual[]{1230, __Usual._NIL, true}),
							new __Array(new __Usual[]{1247, __Usual._NIL, true}),
							new __Array(new __Usual[]{1372, Language.Language.GetLang("LANG_IFC_SYNC"), (oProject.EDM != null && oProject.EDM.ConnectionType != EDMConnectionType.noConnection)})});
				return strRetval;
			}
		}
		public virtual string ContractNo
		{
			get
			{
				string strRetval = cContractNo;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(value, cContractNo))
				{
					cContractNo = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Always returns an empty string and the setter discards the value.
		/// </summary>
		public virtual string ProductName
		{
			get
			{
				string strRetval = "";
				return strRetval;
			}
         set
			{
			}
		}
		public virtual string RoomName
		{
			get
			{
				string strRetval;
				// FullName comes from the Room object built in Load or set through the Room
				// property. Without a room the result is an empty string.
				if (!RTFunctions.Empty(oRoom))
				{
					strRetval = oRoom.FullName;
				}
				else
				{
					strRetval = "";
				}
				return strRetval;
			}
		}

        public override __Array GetFiles(params __Usual[] _p1)
		{
			__Array strRetval;
			// File lookup is delegated to a manager built for this system; TdbItem is set to this
			// system again before GetFiles is called.
			var oManager = new GetTdbFilesForSystemManager(this, oProject);
			oManager.TdbItem = this;
			__Array aFiles = oManager.GetFiles();
			strRetval = aFiles;
			return strRetval;
		}
		public virtual string ContractText
		{
			get
			{
				string strRetval = cContractText;
				return strRetval;
			}
		}

        public override DBRecord Copy(params __Usual[] _p1)
		{
			DBRecord strRetval;
			TdbSystem oNew;
			TdbComponent oComponent;
			uint i;

			TdbManager oManager = (TdbManager) oProject.TdbManager;
			// The copy gets the same name, parent and classification id. A null result ends the
			// copy with null, and nothing else has been created at that point.
			oNew = oManager.CreateNewSystem( cName, oParent, ClassificationId );
			if ( RTFunctions.Empty(oNew) )
			{
				Functions.DebugOutput("ERROR empty system");
				return null;
			}

			// The new system is appended to the parent's children so that it appears beside the
			// source.
			if ( !RTFunctions.Empty(oParent) )
				oParent.AppendChild( oNew );

			// This iterates the Components property, so components not yet loaded into the cache
			// are read before they are copied.
			__Array aSourceComponents = Components;
			// The new system has no components yet: its list is made (empty) for AddComponent.
			oNew.ClearComponents();
			for ( i = 1; i <= RTFunctions.ALen(aSourceComponents); i++ )
			{
				// Each component is copied through its own Copy, and the source's RunNo is then
				// put on the copy. The copy is added to the new system's list before Save so that
				// it belongs to the new system when written.
				oComponent = (TdbComponent)__Usual.ToObject(RTFunctions.__InternalSend(aSourceComponents[(int) i - 1], "Copy", new __Usual[0]));
				oComponent.RunNo = (string)RTFunctions.IVarGet(__Usual.ToObject(aSourceComponents[(int) i - 1]), "RunNo");
				oNew.AddComponent(oComponent);
				oComponent.Save();
			}

			// Runs after the components are copied and uses the source id nID as the source. It
			// copies into oNew's own id, via the tdb_copy_system_spesification database function.
			oNew.CopySpesificationFrom(nID);

			// system data
			oNew.Description = cDescription;
			oNew.Guid = cGuid;
			oNew.Location = cLocation;
			oNew.LocationDescription = cLocationDescription;
			oNew.Room = oRoom;
			// The contract number passes through the manager's GetContractNo instead of being
			// copied verbatim.
			oNew.ContractNo = oManager.GetContractNo(cContractNo);
			oNew.Responsibility = cResponsibility;
			oNew.NS3420Code = cNS3420Code;
			oNew.NS3420Text = cNS3420Text;
			oNew.NS3420Version = cNS3420Version;
			oNew.NS3420PostNo = nNS3420PostNo;
			oNew.NS3420SubText = cNS3420SubText;
			oNew.ManufacturerName = cManufacturerName;
			oNew.ManufacturerOrgNo = cManufacturerOrgNo;
			oNew.ManufacturerId = nManufacturerId;
			oNew.SupplierName = cSupplierName;
			oNew.SupplierOrgNo = cSupplierOrgNo;
			oNew.SupplierId = nSupplierId;
			// The copy is marked editable regardless of the source's lEditable.
			oNew.Editable = true;

			// A single INSERT ... SELECT copies every maintenance link of the source to the new
			// id. For example, source links to maintenance 7 and 9 become new rows (newId, 7) and
			// (newId, 9). The query is closed without checking Success.
			var aTdbMaintenanceSystems = new SQLQuery(oProject.Connection, "INSERT INTO tdb_maintenance_system(system_id, maintenance_id) SELECT ?, maintenance_id FROM tdb_maintenance_system WHERE system_id = ?", new __Array(new __Usual[]{oNew.ID, nID}), false);
			aTdbMaintenanceSystems.Close();

			// Copy files 
			__Array aFiles = GetFiles();
			for ( i=1; i <= RTFunctions.ALen(aFiles); i++)
			{
				FileRecord oNewFile;
				FileRecord oFile = (FileRecord)__Usual.ToObject(aFiles[(int)i - 1]);
                // Read-only files are skipped. Other files are not duplicated: a new file record
                // for the copy is mapped to the existing file id.
                if ( !oFile.ReadOnly )
                {
                    oNewFile = oNew.NewFile();
                    oNewFile._InsertInFileMap(oFile.ID);
                }
            }

			strRetval = oNew;
			return strRetval;
		}
		public virtual bool CopySpesificationFrom(int nFromId)
		{
			// Empty treats 0 as empty, so an id of 0 is rejected with false before any query runs.
			if (RTFunctions.Empty(nFromId))
			{
				Functions.DebugOutput(new __Usual[]{"ERROR: Unable to copy spec from empty id"});
				return false;
			}
			else if (nFromId == nID)
			{
				// Copying from itself shows an error for 3 time units but still returns true, and
				// no query is run.
				new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_UNABLE_TO_COPY_SPESIFICATION_FROM_SELF")).Show(3);
				return true;
			}


			// The database function takes the source id first and the target, this system, second.
			SQLQuery q = new SQLQuery(oProject.Connection, "SELECT tdb_copy_system_spesification(?,?)", new __Array(new __Usual[]
			{
				nFromId,
				nID
			}), false);
			bool lSuccess = q.Success;
			q.Close();
			return lSuccess;
		}
        public override LevelItemFactory Factory
		{
			get
			{
				// A new factory object is returned on every read.
				LevelItemFactory strRetval = new TdbSystemLevelItemFactory();
				return strRetval;
			}
		}
		/// <summary>
		/// Write-only with an empty setter, so assignments have no effect.
		/// </summary>
		public virtual bool IsTypeUnique
		{
         set
			{
			}
		}
		public virtual string IsTypeUniqueText
		{
			get
			{
				string strRetval = "";
				return strRetval;
			}
		}
		public virtual string Location
		{
			get
			{
				string strRetval = cLocation;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(cLocation, value))
				{
					lHasChanged = true;
					cLocation = value;
				}
			}
		}
		public virtual string LocationDescription
		{
			get
			{
				string strRetval = cLocationDescription;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(cLocationDescription, value))
				{
					lHasChanged = true;
					cLocationDescription = value;
				}
			}
		}
		/// <summary>
		/// Joins the room's function number with the architect and user numbers, adding each only
		/// when it is non-empty. For example, "101", "A12" and "" give "101 / A12". An empty
		/// function number with "A12" gives " / A12". Without a room the result is "".
		/// </summary>
		public virtual string RoomFuncNoAndArchitectNo
		{
			get
			{
				string strRetval;
				string sRet = "";
				sRet = "";
				if (!RTFunctions.Empty(oRoom))
				{
					sRet = oRoom.RoomFunctionNumber;
					if (!RTFunctions.Empty(oRoom.ArcitectNumber))
					{
						sRet = sRet + " / " + oRoom.ArcitectNumber;
					}
					if (!RTFunctions.Empty(oRoom.UserRoomNumber))
					{
						sRet = sRet + " / " + oRoom.UserRoomNumber;
					}
				}
				strRetval = sRet;
				return strRetval;
			}
		}
		public virtual int ManufacturerId
		{
            get
			{
				int strRetval = nManufacturerId;
				return strRetval;
			}
         set
			{
				if (value != nManufacturerId)
				{
					nManufacturerId = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string ManufacturerOrgNo
		{
            get
			{
				string strRetval = cManufacturerOrgNo;
				return strRetval;
			}
         // Like the name setters, this does not raise lHasChanged because Save does not write the
         // column.
         set
			{
				cManufacturerOrgNo = value;
			}
		}

		public virtual string NS3420SubText
		{
            get
			{
				string strRetval = cNS3420SubText;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(value, cNS3420SubText))
				{
					cNS3420SubText = value;
					lHasChanged = true;
				}
			}
		}

        public override bool MoveTo(DBRecord oDBRecord)
		{
			// Only TdbComponent records can be moved here, and any other record type returns
			// false. A component already in this system also returns false without saving.
			if (RTFunctions.IsInstanceOfUsual(new __Usual(oDBRecord), "TDBCOMPONENT"))
			{
				TdbComponent oComponent = (TdbComponent) oDBRecord;
				if (oComponent.System == this)
					return false;
				// HasChanged is forced so that the component's Save writes the new system. The
				// result of that Save becomes the result of this method.
				oComponent.System = this;
				oComponent.HasChanged = true;
				if (oComponent.Save())
					return true;
			}
			return false;
		}
		/// <summary>
		/// Write-only with an empty setter, so assignments have no effect.
		/// </summary>
		public virtual int Quantity
		{
         set
			{
			}
		}
		public virtual string NS3420Version
		{
			get
			{
				string strRetval = cNS3420Version;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(value, cNS3420Version))
				{
					cNS3420Version = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string NS3420Text
		{
			get
			{
				string strRetval = cNS3420Text;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(value, cNS3420Text))
				{
					cNS3420Text = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string RoomFuncNo
		{
			get
			{
				string strRetval;
				if (!RTFunctions.Empty(oRoom))
				{
					strRetval = oRoom.RoomFunctionNumber;
				}
				else
				{
					strRetval = "";
				}
				return strRetval;
			}
		}
		/// <summary>
		/// QuantityStrVal and QuantityUnit always return empty strings, and the QuantityUnit setter
		/// discards its value.
		/// </summary>
		public virtual string QuantityStrVal
		{
			get
			{
				string strRetval = "";
				return strRetval;
			}
		}
		public virtual string QuantityUnit
		{
			get
			{
				string strRetval = "";
				return strRetval;
			}
         set
			{
			}
		}
        
        public override bool Save()
		{
			SQLQuery qSave;
			__Array aParams;
			__Array aParamTypes;
			// A new system always starts with the first entry of the manager's status options, or
			// "" when that list is null or empty, replacing any status set earlier.
			if (lNew)
			{
				// set first status
				__Array aStatusOptions = ((TdbManager) oProject.TdbManager).ElementStatusOptions;
				cStatus = (string)((aStatusOptions != null && (RTFunctions.ALen(aStatusOptions) != 0)) ? aStatusOptions[0] : (__Usual)string.Empty);
			}
			// This order must match the column lists of both the INSERT and the UPDATE after id.
			// nParentID is stored as classification_id.
			aParams = new __Array(new __Usual[]{nParentID,
						oProject.Number,
						cName,
						cDescription,
						cRunNo,
						cLocation,
						cLocationDescription,
						cResponsibility,
						cStatus,
						cContractNo,
						nRoomId,
						cNS3420Code,
						cNS3420Text,
						cNS3420Version,
						cNS3420SubText,
						nNS3420PostNo,
						nSupplierId,
						nManufacturerId,
						cGuid});
			// Flag array parallel to aParams, one entry per value, passed as the query's second
			// array. The entry for cRunNo follows lNew. Adding a column needs an entry in both
			// arrays at the same position.
			aParamTypes = new __Array(new __Usual[]{false,
						false,
						true,
						true,
						lNew,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true,
						true});
			if (lNew)
			{
				// The id is taken from the sequence before the INSERT, so the new row and the
				// in-memory nID agree. If this fails, nothing has been written.
				qSave = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[]{"public.tdb_system_id_seq"}));
				if (!qSave.Success)
				{
					qSave.Close();
					return false;
				}
				nID = Functions.FromDBToInt(qSave.FieldGet(1));
				qSave.Close();
				// The id and its flag are prepended to the shared arrays to fill the first column.
				qSave = new SQLQuery(oProject.Connection, "INSERT INTO tdb_system " + 
						"(id, classification_id, project_id, name, description, no, location, location_description, responsibility, status, contract_no, room_id, ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno, supplier, manufacturer, guid) "+
						"VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", Functions.ArrayMerge(new __Array(new __Usual[]{nID}),aParams), Functions.ArrayMerge(new __Array(new __Usual[]{false}),aParamTypes));
				if (!qSave.Success)
				{
					qSave.Close();
					return false;
				}
				// Cleared before the read-back so that a later Save takes the UPDATE path, even
				// though the read-back is not checked for Success.
				lNew = false;
				qSave.Close();
				// Reads back the values the database fills in on insert: system_number, no,
				// contract_text and ns3420_runno.
				qSave = new SQLQuery(oProject.Connection, "SELECT system_number, t.no, contr.no || ' - ' || contr.name as contract_text, ns3420_runno FROM tdb_system t" + 
						" LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " + 
						"WHERE t.id=?",new __Array(new __Usual[]{nID}));
				cNumber	=	(string)Functions.FromDBToString(qSave.FieldGetByName("system_number"))	;
				cRunNo	=	(string)Functions.FromDBToString(qSave.FieldGetByName("no"))	;
				cContractText	=	(string)Functions.FromDBToString(qSave.FieldGetByName("contract_text"))	;
				nNS3420PostNo	=	(int)Functions.FromDBToInt(qSave.FieldGetByName("ns3420_runno"))	;
				qSave.Close();
				// Cached components are saved only after the system row exists. For a new system,
				// components added before its first Save are written here.
				for (uint nComp = 1; nComp <= RTFunctions.ALen(aComponents); nComp++)
				{
					RTFunctions.__InternalSend(aComponents[(int) nComp - 1], "save", new __Usual[0]);
				}
			}
			else if (lDeleted)
			{
				// Slett Inst i TDB
				qSave = new SQLQuery(oProject.Connection, "DELETE FROM tdb_system WHERE id = ?",new __Array(new __Usual[]{nID}), false);
				if (!qSave.Success)
				{
					qSave.Close();
					return false;
				}
				qSave.Close();
				return true;
			}
			else if (lHasChanged)
			{
				// The id is appended as the last parameter to fill the WHERE id=? placeholder. A
				// record that is neither new, deleted nor changed skips all queries and returns
				// true.
				qSave = new SQLQuery( oProject.Connection, "UPDATE tdb_system " + 
						"SET classification_id=?, project_id=?, name=?, description=?, no=?, location=?, location_description=?, responsibility=?, status=?, contract_no=?, room_id=?, ns3420_code=?, ns3420_text=?, ns3420_revision=?, ns3420_sub_text=?, ns3420_runno=?, supplier=?, manufacturer=?, guid=? " + 
						"WHERE id=?", Functions.ArrayMerge(aParams,new __Array(new __Usual[]{nID})), Functions.ArrayMerge(aParamTypes,new __Array(new __Usual[]{false})));
				if (!qSave.Success)
				{
					qSave.Close();
					return false;
				}
				qSave.Close();
				// Members of system are connected by its project.number & system.number
				// If system-number connected to a member has been changed
				// we must update the system-member number
				qSave = new SQLQuery(oProject.Connection, "SELECT system_number, no FROM tdb_system WHERE id=?", new __Array(new __Usual[]{this.nID}));
				// A missing row means the record was deleted elsewhere. The user is told and false
				// is returned, with lHasChanged still set.
				if (!qSave.Success || qSave.EOF)
				{
					qSave.Close();
					new InfoBox(__Usual._NIL, Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_DATA_DELETED")).Show();
					return false;
				}
				// Component numbers are tied to the system number, so each cached component gets
				// UpdateComponentNo when the number changes. Components not yet loaded into
				// aComponents are not touched.
				if (!Functions.StrEquals(cNumber, Functions.FromDBToString(qSave.FieldGetByName("system_number"))))
				{
					cNumber = Functions.FromDBToString(qSave.FieldGetByName("system_number"));
					for (uint nComp = 1; nComp <= RTFunctions.ALen(aComponents); nComp++)
					{
						RTFunctions.__InternalSend(aComponents[(int) nComp - 1], "UpdateComponentNo", new __Usual[0]);
					}
				}
				lHasChanged = false;
				qSave.Close();
			}
			return true;

		}
		public virtual int DocumentCount
		{
			get
			{
				int strRetval = nDocumentCount;
				return strRetval;
			}
		}
		public virtual string RoomUserRoomNo
		{
			get
			{
				string strRetval;
				if (!RTFunctions.Empty(oRoom))
				{
					strRetval = oRoom.UserRoomNumber;
				}
				else
				{
					strRetval = "";
				}
				return strRetval;
			}
		}
		public virtual __Array Relations
		{
			get
			{
				__Array strRetval;
				SQLQuery qRelations;
				TdbSystem oSystem;
				__Array aAllRelations = new __Array(new __Usual[]{});
				TdbManager oManager = (TdbManager) oProject.TdbManager;
				// The two halves of the UNION ALL return the systems on the far side of
				// tdb_system_relation: first where this system is relating_system, then where it
				// is related_system. Both halves select the same column list so that the UNION
				// lines up and CreateSystem can read every row.
				qRelations = new SQLQuery(oProject.Connection, "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count , rel.*  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " + 
							" LEFT JOIN room r ON (r.id=t.room_id)"+
							" LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " + 
							", tdb_system_relation rel " + 

							" WHERE relating_system = ? AND rel.related_system = t.id " + 
							" UNION ALL" + 
							" SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count , rel.*  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " + 
							" LEFT JOIN room r ON (r.id=t.room_id)"+
							" LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " + 

							", tdb_system_relation rel " + 
							" WHERE related_system = ? AND rel.relating_system = t.id " + 

							" ORDER BY system_number", new __Array(new __Usual[]{this.nID, this.nID}), false);
				if (qRelations.Success)
				{
					while (!qRelations.EOF)
					{
						// Reading stops at the first row CreateSystem cannot turn into a system.
						// Connections built before it are still returned.
						oSystem = oManager.CreateSystem(qRelations);
						if (RTFunctions.Empty(oSystem))
							break;
						TdbConnection oCon;
						// The related side is always passed first and the relating side second.
						// Example: a row with relating_system = this id gives (other, this). A row
						// with related_system = this id gives (this, other).
						if (qRelations.FieldGetByName("relating_system") == this.nID)
						{
							oCon = new TdbSystemConnection(oSystem, this, Functions.FromDBToString(qRelations.FieldGetByName("role")), oProject);
						}
						else
						{
							oCon = new TdbSystemConnection(this, oSystem, Functions.FromDBToString(qRelations.FieldGetByName("role")), oProject);
						}
						// The connections come from existing rows, so they are marked not new.
						oCon.IsNew = false;
						RTFunctions.AAdd(aAllRelations, oCon);
						qRelations.Skip(1);
					}
				}
				// A failed query is closed and yields an empty array.
				qRelations.Close();
				strRetval = aAllRelations;
				return strRetval;
			}
		}
		public virtual string Responsibility
		{
			get
			{
				string strRetval = cResponsibility;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(value, cResponsibility))
				{
					cResponsibility = value;
					lHasChanged = true;
				}
			}
		}
		public virtual int SupplierId
		{
			get
			{
				int strRetval = nSupplierId;
				return strRetval;
			}
         set
			{
				if (value != nSupplierId)
				{
					nSupplierId = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Write-only. An empty value clears both the object and the id to 0, otherwise both are
		/// taken from the room. lHasChanged is set even when the room is the same.
		/// </summary>
		public virtual Room Room
		{
         set
			{
				if (RTFunctions.Empty(value))
				{
					oRoom = null;
					nRoomId = 0;
				}
				else
				{
					oRoom = value;
					nRoomId = value.ID;
				}
				lHasChanged = true;
			}
		}
		public virtual string RoomArchitectNumber
		{
			get
			{
				string strRetval;
				if (!RTFunctions.Empty(oRoom))
				{
					strRetval = oRoom.ArcitectNumber;
				}
				else
				{
					strRetval = "";
				}
				return strRetval;
			}
		}
		public virtual int RoomId
		{
			get
			{
				int strRetval = nRoomId;
				return strRetval;
			}
         // Changes only the id. oRoom and the room getters keep the earlier room object until the
         // next Load or Room assignment.
         set
			{
				if (value != nRoomId)
				{
					lHasChanged = true;
					nRoomId = value;
				}
			}
		}
		public virtual string Status
		{
			get
			{
				string strRetval = cStatus;
				return strRetval;
			}
         set
			{
				if (!Functions.StrEquals(cStatus, value))
				{
					lHasChanged = true;
					cStatus = value;
				}
			}
		}
		public override string StrId
		{
			get
			{
				// Example: id 42 gives "TdbSystem42".
				string strRetval = "TdbSystem" + RTFunctions.AsString(nID);
				return strRetval;
			}
		}
		public virtual string SupplierName
		{
			get
			{
				string strRetval = cSupplierName;
				return strRetval;
			}
         set
			{
				cSupplierName = value;
			}
		}
		public virtual string SupplierOrgNo
		{
			get
			{
				string strRetval = cSupplierOrgNo;
				return strRetval;
			}
         set
			{
				cSupplierOrgNo = value;
			}
		}
		public override int TreeImageIndex
		{
			get
			{
				int strRetval = 2;
				return strRetval;
			}
		}
		public override string TypeText
		{
			get
			{
				string strRetval = Language.Language.GetLang("LANG_SYSTEM");
				return strRetval;
			}
		}


	}  // TdbSystem
}
