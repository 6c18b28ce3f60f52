/*
 * Represents a component classification as a folder and fetches two kinds of data for it. The
 * first is the files attached to its components. The second is the list of components the current
 * user may edit, loaded one by one from a single SQL query. Both use the classification id
 * together with the contract, system classification and file folder limits that the folder
 * carries. Each limit can narrow the results.
 */
namespace Torvoza.Galtenix.Classes {
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;


	public class TdbComponentClassificationFolder : TdbCompOrSysClassificationFolder {
		public TdbComponentClassificationFolder(__Usual nId, __Usual cName, Project oProject) : base(nId, cName, oProject) {
		}


		// ******** Start protected variables of TdbComponentClassificationFolder
		protected string cClassificationId;
		// ******** End   protected variables of TdbComponentClassificationFolder

		//******** Start common methods ***********************************************************

		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] args) {
			__Array result;
			// Passes the work to a metadata file query object. It asks for component files of this
			// classification, narrowed by the LimitToSystemClassification, LimitToFileFolder and
			// LimitToContract values, and returns whatever array that object produces.
			GetTdbFilesForMetaDataManager oGetTdbFilesForMetaDataManager = new GetTdbFilesForMetaDataManager(this, oProject);
			oGetTdbFilesForMetaDataManager.FileTypesToGet = "componentFiles";
			oGetTdbFilesForMetaDataManager.CompClassification = this.cClassificationId;
			oGetTdbFilesForMetaDataManager.SystemClassification = this.LimitToSystemClassification;
			oGetTdbFilesForMetaDataManager.FolderId = this.LimitToFileFolder;
			oGetTdbFilesForMetaDataManager.ContractNo = this.LimitToContract;
			result = oGetTdbFilesForMetaDataManager.GetFiles();
			return result;
		}

		/// <summary>
		/// Builds the SQL in pieces: a fixed select list, then a WHERE clause plus parameters that
		/// grow with each active limit. It runs the query once and turns each row into a loaded
		/// TdbComponent. Components come back in component_number order. Only rows for which
		/// can_user_edit_in_tdb_contract is true are included.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetSuggestionForTdbItems(params __Usual[] args) {
			__Array result;
			string cSQL1 = "";
			string cContractSQL = "";
			string cSQL2 = "";
			string cWhereSQL = "";
			// The file_count subquery adds a component's own mapped files to the files of its
			// standard component, with a missing side counted as 0. For example, 2 own files and 3
			// standard files give a document_count of 5. The classification table is joined by a
			// comma and tied to the component in the WHERE clause.
			cSQL1 = " SELECT c.*"+
			", cl.name AS classification_name"+
			", sys.location"+
			", sup.name AS supplier_name"+
			", sup.organization_no AS supplier_org_no"+
			", m.name AS manufacturer_name"+
			", m.organization_no AS manufacturer_org_no"+
			", r.room_func_no, r.arcitect_no, r.user_room_no"+
			", r.name AS room_name"+
			", r.description AS room_description"+
			", can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable"+
			", contr.no || ' - ' || contr.name as contract_text"+
			",  std.name AS std_name"+
			", std_man.name::text AS std_manufacturer_name"+
			", std_man.organization_no::text AS std_manufacturer_org_no"+
			", std_sup.name::text AS std_supplier_name"+
			", std_sup.organization_no::text AS std_supplier_org_no"+
			", std.product_name AS std_product_name"+
			", std.alternative_no AS std_alternative_no"+
			", file_count.file_count AS document_count "+
			" FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
			" LEFT JOIN room r ON (r.id=c.room_id)"+
			" LEFT JOIN supplier sup ON sup.supplier_id=c.supplier"+
			" LEFT JOIN supplier m ON m.supplier_id=c.manufacturer"+
			" LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id)"+
			" LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id"+
			" LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier"+
			" LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer"+
			" LEFT JOIN ("+
			"SELECT"+
			" component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count"+
			" FROM"+
			" ("+
			"SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1"+
			") AS unique_files"+
			" FULL OUTER JOIN"+
			" ("+
			"SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id)"+
			" GROUP BY 1"+
			") AS std_files USING (component_id)"+
			") AS file_count ON (file_count.item_id = c.id)"+
			", tdb_component_classification cl ";
			// The placeholders are filled in the order the values are added to aParamArray:
			// project number, then classification id. Any extra condition added below must add its
			// value in the same order as its "?".
			cWhereSQL = " WHERE (cl.classification=c.classification) "+
			" AND c.project_id = ? AND c.classification = ? AND can_user_edit_in_tdb_contract(c.contract_no, c.project_id) IS TRUE ";
			__Array aParamArray = new __Array(oProject.Number, this.cClassificationId);
			cContractSQL = LimitToContract;
			int nStandardAreaIndex = LimitToSystemClassification;
			// The system classification filter applies only to an index above zero. It adds the
			// classification table to the FROM list and matches its parent against the index,
			// which becomes the next parameter.
			if(nStandardAreaIndex > 0) {
				cSQL1 += ", tdb_system_classification sys_class ";
				cWhereSQL += " AND c.system = sys.id AND sys_class.id=sys.classification_id AND sys_class.parent = ? ";
				VulcanRTFuncs.Functions.AAdd(aParamArray, nStandardAreaIndex);
			}
			// An empty contract limit means no contract filter. The literal "ISNULL" selects
			// components that have no contract and adds no parameter. Any other value is matched
			// exactly through a parameter.
			if(VulcanRTFuncs.Functions.Empty(cContractSQL) == false) {
				if(cContractSQL != "ISNULL") {
					cWhereSQL += " AND c.contract_no = ? ";
					VulcanRTFuncs.Functions.AAdd(aParamArray, cContractSQL);
				} else {
					cWhereSQL += " AND c.contract_no IS NULL ";
				}
			}
			__Array aComponentArray = new __Array();
			cSQL2 = cSQL1 + cWhereSQL + " ORDER BY c.component_number ";
			SQLQuery oQuery = new SQLQuery(this.oProject.Connection , cSQL2 , aParamArray, false);
			// A failed query gives an empty array, not null, so callers can always take its
			// length.
			if(oQuery.Success == false) {
				oQuery.Close();
				result = new __Array();
				return result;
			}
			while(!(oQuery.EOF)) {
				TdbComponent oComponent = new TdbComponent((int)oQuery.FieldGetByName("id"), oProject);
				// If any row fails to load, an error box is shown and only the components
				// collected before that row are returned.
				if(oComponent.Load(oQuery) == false) {
					new ErrorBox(__Usual._NIL, "ERROR: Unable to load component. ").Show();
					result = aComponentArray;
					return result;
				}
				VulcanRTFuncs.Functions.AAdd(aComponentArray, oComponent);
				oQuery.Skip(1);
			}
			oQuery.Close();
			result = aComponentArray;
			return result;
		}
		//******** End common methods *************************************************************

		//******** Start properties ***************************************************************
		public virtual string ClassificationId {
			get => this.cClassificationId;
		
			set => this.cClassificationId = value;
		}
		//******** End properties *****************************************************************

	}

}
