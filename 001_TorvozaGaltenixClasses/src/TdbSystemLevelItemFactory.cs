/*
 * Supplies the system nodes under a classification. Query selects a project's systems in one
 * classification, with room, contract, supplier, manufacturer and document-count columns. Create
 * hands each row to the project's TdbManager to build the system. CreateChildComponent creates and
 * saves a new component under a system, copying several values from that system.
 */
using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbSystemLevelItemFactory : LevelItemFactory {
		protected bool lFilter ;

		public override LevelItem Create( SQLQuery oQuery, Project oProject ) {
			if (VulcanRTFuncs.Functions.Empty(new __Usual((object)oQuery))) {
				return null ;
			}
			LevelItem oChild ;
			TdbManager oTdbManager ;
			oTdbManager = (TdbManager)oProject.TdbManager ;
			// The row is passed as it is, with every column Query selects, to
			// TdbManager.CreateSystem.
			oChild = oTdbManager.CreateSystem(oQuery) ;
			return oChild ;
		}

		public virtual TdbComponent CreateChildComponent( TdbSystem oParent, Project oProject, TdbComponentClassificationRecord oClassification, string cName ) {
			if (VulcanRTFuncs.Functions.Empty(new __Usual((object)oParent))) {
				global::Library.Functions.DebugOutput((__Usual)"ERROR: parent is empty - not creating component") ;
				return null ;
			}
			TdbComponent oNew ;
			TdbSystem oSystem ;
			oSystem = oParent ;
			// Both the parent and the classification must be present. If either is missing, a
			// debug message is logged and null is returned before anything is created.
			if (VulcanRTFuncs.Functions.Empty(new __Usual((object)oClassification))) {
				global::Library.Functions.DebugOutput((__Usual)"ERROR - classification is not TdbComponentClassificationRecord", new __Usual((object)oClassification)) ;
				return null ;
			}
			Room oRoom ;
			oNew = new TdbComponent(0, oProject) ;
			oNew.System = oSystem ;
			oNew.ClassificationRec = oClassification ;
			oNew.Name = cName ;
			// Responsibility is copied from the system, and the contract number is resolved
			// through TdbManager from the system's own, so the component starts with its system's
			// values.
			oNew.Responsibility = oSystem.Responsibility ;
			oNew.ContractNo = ((TdbManager)oProject.TdbManager).GetContractNo(oSystem.ContractNo) ;
			oNew.Editable = true ;
			// A room is attached only when the system has a room ID. The Room object is built from
			// that ID and takes the room function and architect numbers already stored on the
			// system.
			if (!VulcanRTFuncs.Functions.Empty((__Usual)oSystem.RoomId)) {
				oRoom = new Room(oSystem.RoomId, oProject, (SQLQuery)null, false) ;
				oRoom.RoomFunctionNumber = oSystem.RoomFuncNo ;
				oRoom.ArcitectNumber = oSystem.RoomArchitectNumber ;
				oNew.Room = oRoom ;
			}
			// Null is returned when Save fails, the same value as for missing input.
			if (oNew.Save()) {
				return oNew ;
			}
			return null ;
		}

		public override string Query { get{ 
			string Retval ;
			string cQuery ;
			cQuery = "SELECT t.*, cl.system_number as classification_number, " ;
			cQuery = cQuery + "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, " ;
			cQuery = cQuery + "r.user_room_no, " ;
			cQuery = cQuery + "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " ;
			cQuery = cQuery + "contr.no || ' - ' || contr.name as contract_text, " ;
			cQuery = cQuery + "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " ;
			cQuery = cQuery + "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " ;
			// Systems without files find no match in the grouped file-map subquery, so their
			// document_count is NULL rather than 0.
			cQuery = cQuery + "file_count.file_count AS document_count " ;
			cQuery = cQuery + " FROM tdb_system t " ;
			// The inner join drops systems whose classification row does not exist. The other
			// joins are outer, so a missing room, contract, supplier or manufacturer only leaves
			// those columns NULL.
			cQuery = cQuery + "JOIN tdb_system_classification cl ON (t.classification_id=cl.id)  " ;
			cQuery = cQuery + "LEFT JOIN room r ON (r.id=t.room_id) " ;
			cQuery = cQuery + "LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " ;
			cQuery = cQuery + "LEFT JOIN supplier sup ON sup.supplier_id=t.supplier " ;
			cQuery = cQuery + "LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " ;
			cQuery = cQuery + "LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id)  " ;
			// Parameters bind in order: the project ID, the classification ID and, when
			// SystemFilter was set to true, the ILIKE pattern for system_number.
			cQuery = cQuery + "WHERE t.project_id=? " ;
			cQuery = cQuery + " AND classification_id=? " ;
			if (lFilter) {
				cQuery = cQuery + " AND t.system_number ILIKE ?" ;
			}
			cQuery = cQuery + " ORDER BY t.classification_id, t.system_number" ;
			Retval = cQuery ;
			return Retval ;
		}}

		public virtual bool SystemFilter { set{ 
			lFilter = value ;
		}}
	}
}
