/*
 * Lists the contracts used in a project as group-by folders. BuildQueryAndParams unions contract
 * numbers taken from components and from systems. Items with no contract get the localized "not
 * set" label and the marker value 'ISNULL', which the classification factories test for when
 * filtering. Create makes one TdbGroupByFolder per row and stores the contract marker on it as
 * LimitToContract.
 */
using Vulcan;
using Torvoza.Galtenix.Library;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VO = Vulcan;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Language;

using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbGetContractsFactory : TdbGroupByFolderFactory
	{
		public override void BuildQueryAndParams(params __Usual[] aParamsAsUsual)
		{
			int nLimitToSysClass = 0;

			string cQueryFrom = "";
			string cQueryWhere = "";

			if (!Empty(oCreateItemsForLI))
			{
				nLimitToSysClass = oCreateItemsForLI.LimitToSystemClassification;
			}

			// The first placeholder is in the SELECT list, which is why the localized "not set"
			// text is the first parameter. When contract_no is NULL the concatenation is NULL, so
			// COALESCE falls back to that text.
			cQueryFrom = "SELECT COALESCE(comp.contract_no || ' - ' || COALESCE(contract.name,''), ?) as name, COALESCE(comp.contract_no, 'ISNULL') as contract_no FROM tdb_component comp LEFT JOIN tdb_contract contract ON (contract.no = comp.contract_no) ";
			cQueryWhere = " WHERE comp.project_id = ? ";
			aExtraParams = new __Array(new __Usual[] { Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_SET") });

			if (lLimitToOnlyDocumentedFolders)
			{
				// An inner join with the file-count function drops components that have no count
				// row. Its two arguments follow the SELECT parameter because they appear next in
				// the SQL text.
				cQueryFrom = cQueryFrom + " JOIN tdb_component_file_count(?, ?) file_count ON (file_count.item_id = comp.id) ";
				AAdd(aExtraParams, oProject.Number);
				AAdd(aExtraParams, oCreateItemsForLI.LimitToFileFolder);
			}

			// The project number is added after the optional join arguments because its
			// placeholder is in WHERE.
			AAdd(aExtraParams, oProject.Number);

			if (nLimitToSysClass > 0)
			{
				cQueryFrom = cQueryFrom + " JOIN tdb_system sys ON (comp.system = sys.id)  JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) ";
				cQueryWhere = cQueryWhere + " AND sys_class.parent = ? ";
				AAdd(aExtraParams, nLimitToSysClass);
			}

			// The trailing UNION, not UNION ALL, removes duplicate (name, contract_no) rows. A
			// contract used by both components and systems therefore yields a single folder.
			cQuery = cQueryFrom + cQueryWhere + " GROUP BY comp.contract_no, contract.name UNION ";

			cQueryFrom = " SELECT COALESCE(sys.contract_no || ' - ' || COALESCE(contract.name,''), ?) as name, COALESCE(sys.contract_no, 'ISNULL') as contract_no FROM tdb_system sys LEFT JOIN tdb_contract contract ON (contract.no = sys.contract_no) ";
			cQueryWhere = " WHERE sys.project_id = ? ";
			// The second half repeats the parameter pattern in the same order: "not set" text,
			// optional file-count arguments, project, optional parent class.
			AAdd(aExtraParams, Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_SET"));

			if (lLimitToOnlyDocumentedFolders)
			{
				cQueryFrom = cQueryFrom + " JOIN tdb_system_file_count(?, ?) file_count ON (file_count.item_id = sys.id) ";
				AAdd(aExtraParams, oProject.Number);
				AAdd(aExtraParams, oCreateItemsForLI.LimitToFileFolder);
			}

			AAdd(aExtraParams, oProject.Number);

			if (nLimitToSysClass > 0)
			{
				cQueryFrom = cQueryFrom + " JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) ";
				cQueryWhere = cQueryWhere + " AND sys_class.parent = ? ";
				AAdd(aExtraParams, nLimitToSysClass);
			}

			// ORDER BY contract_no sorts the whole union, so the 'ISNULL' row is placed by its
			// text among the contract numbers.
			cQuery += cQueryFrom + cQueryWhere + " GROUP BY sys.contract_no, contract.name ORDER BY contract_no ";
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			LevelItem oLevelItem;

			if (Empty(oQuery))
			{
				oLevelItem = null;
			}
			else
			{
				TdbGroupByFolder oGroupByFolder = new TdbGroupByFolder(oSerial.NextVal, ((cSQLSelect)oQuery).FieldGetByName("name"), oProject);
				// FromDBToString turns the 'ISNULL' marker or the contract number into the
				// folder's own limit, which child folders inherit through the LimitToContract
				// getter.
				oGroupByFolder.LimitToContract = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("contract_no"));

				PostCreate(oGroupByFolder);
				oLevelItem = oGroupByFolder;
			}

			return oLevelItem;
		}
	}
}
