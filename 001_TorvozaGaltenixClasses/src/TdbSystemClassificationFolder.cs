/*
 * Represents a folder for one system classification within a project, used to list the systems and
 * files that belong to it. ClassificationId should be assigned first, because both GetFiles and
 * GetSuggestionForTdbItems filter on nClassificationId. GetFiles delegates to
 * GetTdbFilesForMetaDataManager. GetSuggestionForTdbItems builds SQL itself and turns each row
 * into a system through the project's TdbManager.
 */
using Vulcan;
using VulcanRTFuncs;
using Library;
using VulcanVOSystemClasses;
using VulcanRT;

namespace Torvoza.Galtenix.Classes
{
	public class TdbSystemClassificationFolder : TdbCompOrSysClassificationFolder
	{
		public TdbSystemClassificationFolder(__Usual nId, __Usual cName, Project oProject) : base(nId, cName, oProject) {
		}

		/// <summary>
		/// Starts at 0, so queries made before ClassificationId is set filter on classification 0.
		/// </summary>
		protected int nClassificationId;
		/// <summary>
		/// Asks the file fetcher for system files of this classification, with the component
		/// classification left empty. The fetcher is also limited by the folder's file-folder and
		/// contract limits.
		/// </summary>
		public override __Array GetFiles(params __Usual[] args)
		{
			var oGetTdbFiles = new GetTdbFilesForMetaDataManager(this, oProject ) ;
			oGetTdbFiles.FileTypesToGet = "systemFiles" ;
			oGetTdbFiles.CompClassification = "" ;
			oGetTdbFiles.SystemClassification	= nClassificationId ;
			oGetTdbFiles.FolderId = LimitToFileFolder ;
			oGetTdbFiles.ContractNo = LimitToContract ;
			var aRes = oGetTdbFiles.GetFiles() ;
			return aRes ;
		}
		public virtual int ClassificationId {
			set {
				nClassificationId	= value ;
			}
		}
		public override __Array GetSuggestionForTdbItems(params __Usual[] args)

		{
			string 	cContract		= "" 	;
			string 	cQuery			= "" 	;
			string	cWhereExtra		= ""	;
			string	cFinalQuery		= ""	;
			__Array aRes;

			// The LEFT JOIN on the grouped file map yields a null document_count for systems that
			// have no mapped files.
			cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
			"can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
			"contr.no || ' - ' || contr.name as contract_text, " +
			"m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
			"sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
			"file_count.file_count AS document_count " +
			" FROM tdb_system t " +
			"JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
			 " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
			  "LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
			  "LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) ";



			// Only systems whose contract the current user may edit are returned, even though the
			// same function is also selected as the editable column.
			cWhereExtra		= " WHERE t.project_id=?  AND t.classification_id = ? " +
							  "AND can_user_edit_in_tdb_contract(t.contract_no, t.project_id) IS TRUE ";

	 		// The parameter order must match the placeholders: project number, then classification
	 		// id, then an optional contract number.
	 		var aParams					= new __Array(new __Usual[] { (__Usual)oProject.Number, (__Usual)nClassificationId }) ;
			cContract	= LimitToContract ;
	 		var sManager				= (TdbManager)(object)oProject.TdbManager ;

			if (! VulcanRTFuncs.Functions.Empty((__Usual)cContract))
			{
				// Here we allow a contract with ISNULL as value.
				// This is a work-arround to avoid hits on the FI
				if (cContract != "ISNULL")
				{
					// An empty cContract adds no contract filter at all; any other value apart
					// from "ISNULL" must equal t.contract_no exactly.
					cWhereExtra	+= " AND t.contract_no = ? " ;
					VulcanRTFuncs.Functions.AAdd(aParams, (__Usual)cContract) ;
				}
				else
				{
					cWhereExtra	+= " AND t.contract_no IS NULL " ;
				}
			}

			aRes = new __Array(new __Usual[0]) ;

			cFinalQuery	= cQuery + cWhereExtra + " ORDER BY t.system_number " ;

			var oQuery					= new SQLQuery(oProject.Connection,cFinalQuery,aParams,false) ;
			// A failed query yields an empty array instead of an error.
			if (! oQuery.Success)
			{
				oQuery.Close() ;
				return new __Array(new __Usual[0]);
			}

			while (! oQuery.EOF)
			{
				// Each row is converted by TdbManager.CreateSystem in system_number order.
				VulcanRTFuncs.Functions.AAdd(aRes,sManager.CreateSystem(oQuery)) ;
				oQuery.Skip(1) ;
			}
			oQuery.Close() ;

			return aRes ;

		}


	}


}
