/*
 * Builds one grouped query that lists component classifications and system classifications side by
 * side, and turns each result row into a folder of the matching kind. BuildQueryAndParams joins a
 * component half and a system half with UNION ALL. Each half carries a 'comp' or 'sys' type tag, a
 * classification id, a count of items with files and a total count. It narrows both halves by the
 * parent folder's system classification and contract where these are set. Create reads the type
 * tag to decide which folder class to build and copies the two counts onto it.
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
	public class TdbGetClassificationsFactory : TdbGroupByFolderFactory
	{
		public override void BuildQueryAndParams(params __Usual[] aParamsAsUsual)
		{
			string cQueryCompComp = "";

			string cQueryFrom = "";
			string cQueryWhere = "";
			string cQueryComp = "";
			string cQuerySys = "";

			int nLimitToSysClass = 0;

			if (!Empty(oCreateItemsForLI))
			{
				// hier kommen oft systemklassifizieruing oder Contract rein
				// Nur bei beiden müssen extra Bedingungen erfüllt werden
				cQueryCompComp = oCreateItemsForLI.LimitToContract;
				// A value of 0 means no system-classification filter, and the
				// parent-classification join and condition below are then left out.
				nLimitToSysClass = oCreateItemsForLI.LimitToSystemClassification;
			}

			cQueryFrom = "SELECT cc.classification, cc.classification || ' - ' || cc.name as name, 'comp' as type, 0 as classification_id,  count(file_count.item_id) as counts_with_file, count(*) as counts FROM tdb_component_classification cc JOIN tdb_component comp USING (classification)JOIN tdb_system sys ON (comp.system = sys.id) ";

			cQueryWhere = " WHERE sys.project_id = ? ";
			aExtraParams = new __Array(new __Usual[] { });
			// WHERE parameters for the component half are gathered here on their own. The
			// file_count join that is added to FROM later has its own two placeholders, and these
			// must come first in parameter order. The list is appended after them at the AAppend
			// below.
			__Array aExtraParamsSys = new __Array(new __Usual[] { });
			AAdd(aExtraParamsSys, oProject.Number);

			if (lLimitToOnlyDocumentedFolders)
			{
				// Keeps only rows whose joined file_count row has a count above zero. A component
				// with no matching row from the LEFT JOIN has a NULL count and fails this test.
				cQueryWhere += " AND file_count.file_count > 0 ";
			}

			if (nLimitToSysClass > 0)
			{
				cQueryFrom += " JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) ";
				cQueryWhere += " AND sys_class.parent = ? ";
				AAdd(aExtraParamsSys, nLimitToSysClass);
			}

			// These two placeholders sit in FROM, ahead of every WHERE placeholder in the SQL
			// text, so their values go straight into aExtraParams.
			cQueryFrom += " LEFT JOIN tdb_component_file_count(?, ?) file_count ON (file_count.item_id = comp.id) ";
			AAdd(aExtraParams, oProject.Number);
			AAdd(aExtraParams, oCreateItemsForLI.LimitToFileFolder);

			if (!Empty(cQueryCompComp))
			{
				// "ISNULL" is the marker that TdbGetContractsFactory stores for rows with no
				// contract. It becomes an IS NULL test rather than a bound value.
				if (cQueryCompComp != "ISNULL")
				{
					cQueryWhere += " AND comp.contract_no = ? ";
					AAdd(aExtraParamsSys, cQueryCompComp);
				}
				else
				{
					cQueryWhere += " AND comp.contract_no IS NULL ";
				}
			}
			// Grouping on the first four columns collapses the joined component rows into one row
			// per classification. count(*) then counts its components, and
			// count(file_count.item_id) counts only those that have a file-count row.
			cQueryComp = cQueryFrom + cQueryWhere + "GROUP BY 1,2,3,4 ";

			// After this call the component half's values run: project, file folder, then project,
			// optional parent class, optional contract. This matches the order of its
			// placeholders.
			global::Library.Functions.AAppend(aExtraParams, aExtraParamsSys);

			cQueryFrom = "SELECT sys_class.system_number AS classification, sys_class.system_number || ' - ' || sys_class.name, 'sys' as type,  sys.classification_id as classification_id, count(file_count.item_id) as counts_with_file, count(*) as counts FROM tdb_system sys JOIN tdb_system_classification sys_class ON (sys_class.id = sys.classification_id) LEFT JOIN tdb_system_file_count(?, ?) file_count ON (file_count.item_id = sys.id) ";
			cQueryWhere = " WHERE sys.project_id = ? ";
			// The order matches the SQL text of the system half: the two tdb_system_file_count
			// arguments in FROM come first, then the project in WHERE.
			AAdd(aExtraParams, oProject.Number);
			AAdd(aExtraParams, oCreateItemsForLI.LimitToFileFolder);
			AAdd(aExtraParams, oProject.Number);

			if (lLimitToOnlyDocumentedFolders)
			{
				cQueryWhere += " AND file_count.file_count > 0 ";
			}

			if (nLimitToSysClass > 0)
			{
				cQueryWhere += " AND sys_class.parent = ? ";
				AAdd(aExtraParams, nLimitToSysClass);
			}

			if (!Empty(cQueryCompComp))
			{
				if (cQueryCompComp != "ISNULL")
				{
					cQueryWhere += " AND sys.contract_no = ? ";
					AAdd(aExtraParams, cQueryCompComp);
				}
				else
				{
					cQueryWhere += " AND sys.contract_no IS NULL ";
				}
			}
			cQuerySys = cQueryFrom + cQueryWhere + "GROUP BY 1,2,3,4 ";

			// ORDER BY 1, 2 sorts the combined rows by classification and then by label, so
			// component and system rows with the same classification number sit next to each
			// other.
			cQuery = cQueryComp + " UNION ALL " + cQuerySys + " ORDER BY 1, 2 ";
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			LevelItem oLevelItem;

			TdbCompOrSysClassificationFolder oLevelItemTyp;
			TdbComponentClassificationFolder oCompFolder;
			TdbSystemClassificationFolder oSysFolder;
			string cName = "";
			int nCounter, nCounterWithFiles;

			if (Empty(oQuery))
			{
				oLevelItem = null;
			}
			else
			{
				// Both counts are read before the label is built, because the label can include
				// them.
				nCounterWithFiles = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("counts_with_file"));
				nCounter = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("counts"));

				if (lLimitToOnlyDocumentedFolders)
				{
					cName = (string)((cSQLSelect)oQuery).FieldGetByName("name");
				}
				else
				{
					// Without the documented-only filter the label shows files over total, e.g. a
					// row named "X - Name" with 3 of 5 items having files becomes "X - Name 3/5".
					cName = (string)((cSQLSelect)oQuery).FieldGetByName("name") + " " + AsString(nCounterWithFiles) + "/" + AsString(nCounter);
				}

				// Rows tagged 'comp' become component classification folders. Every other row,
				// which here means 'sys', becomes a system classification folder.
				if (((cSQLSelect)oQuery).FieldGetByName("type") == (__Usual)"comp")
				{
					oCompFolder = new TdbComponentClassificationFolder(oSerial.NextVal, cName, oProject);
					// Component folders are keyed by the classification text column. Their
					// classification_id column is always 0 in the query.
					oCompFolder.ClassificationId = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("classification"));
					oLevelItemTyp = oCompFolder;
				}
				else
				{
					oSysFolder = new TdbSystemClassificationFolder(oSerial.NextVal, cName, oProject);
					// System folders are keyed by the numeric classification_id, taken from
					// sys.classification_id.
					oSysFolder.ClassificationId = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("classification_id"));
					oLevelItemTyp = oSysFolder;
				}

				oLevelItemTyp.NoComponents = nCounter;
				oLevelItemTyp.NoComponentsWithFiles = nCounterWithFiles;
				// PostCreate attaches the next-level factory and sets the parent item, and the
				// folder's inherited limits depend on that parent.
				PostCreate(oLevelItemTyp);

				oLevelItem = oLevelItemTyp;
			}

			return oLevelItem;
		}
	}
}
