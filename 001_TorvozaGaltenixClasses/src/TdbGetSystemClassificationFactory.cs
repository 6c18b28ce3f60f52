/*
 * Groups a project's systems by the parent of their system classification and produces one folder
 * per parent class. BuildQueryAndParams joins each system to its classification and that
 * classification's parent. It can also keep only systems that have mapped files, directly, through
 * a component or through a standard component, and it can filter by contract on either the system
 * or its components. Create stores the parent class id as LimitToSystemClassification, which the
 * other factories match against sys_class.parent.
 */
using System.Linq;
using Torvoza.Galtenix.Library;
using Vulcan;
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
	public class TdbGetSystemClassificationFactory : TdbGroupByFolderFactory
	{
		public override void BuildQueryAndParams(params __Usual[] aParamsAsUsual)
		{
			string cQueryCompComp = "";

			string cQueryFromMain = "";
			string cQueryWhere = "";

			if (!Empty(oCreateItemsForLI))
			{
				cQueryCompComp = oCreateItemsForLI.LimitToContract;
			}

			cQueryFromMain = "SELECT sys_class_parent.id as sys_class_id, sys_class_parent.system_number || ' - ' || sys_class_parent.name as name FROM tdb_system sys JOIN tdb_system_classification sys_class ON (sys_class.id=sys.classification_id) JOIN tdb_system_classification sys_class_parent ON (sys_class_parent.id = sys_class.parent) ";

			cQueryWhere = "WHERE sys.project_id = ? ";
			aExtraParams = new __Array(new __Usual[] { oProject.Number });

			// Tracks whether the component LEFT JOIN is already in FROM. The contract filter needs
			// the same join, and adding the alias comp twice would make the SQL invalid.
			bool lLeftJoinSysNeed = false;

			if (lLimitToOnlyDocumentedFolders)
			{
				lLeftJoinSysNeed = true;
				cQueryFromMain += " LEFT JOIN tdb_component comp ON (comp.system = sys.id) ";

				// A system passes if any one of the three file maps has an entry: one for the
				// system itself, one for any of its components, or one for those components'
				// standard component.
				cQueryWhere += " AND (  EXISTS (select * from tdb_system_file_map sys_map WHERE sys_map.system_id = sys.id) OR  EXISTS (select * from tdb_component_file_map comp_map WHERE comp_map.component_id = comp.id) OR  EXISTS (select * from tdb_standard_component_file_map std_map WHERE std_map.component_id = comp.standard_component_id)) ";
			}

			if (!Empty(cQueryCompComp))
			{
				if (!lLeftJoinSysNeed)
				{
					cQueryFromMain += " LEFT JOIN tdb_component comp ON (comp.system = sys.id) ";
				}
				if (cQueryCompComp != "ISNULL")
				{
					// The same contract value is bound twice because the condition has two
					// placeholders, one for the component and one for the system.
					cQueryWhere += " AND (comp.contract_no = ? OR sys.contract_no = ?) ";
					AAdd(aExtraParams, cQueryCompComp);
					AAdd(aExtraParams, cQueryCompComp);
				}
				else
				{
					cQueryWhere += " AND (comp.contract_no IS NULL OR sys.contract_no IS NULL) ";
				}
			}

			// Joining components can repeat a system once per component. GROUP BY 1,2 reduces the
			// rows to one per parent classification.
			cQuery = cQueryFromMain + cQueryWhere + " GROUP BY 1,2 ORDER BY name ";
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
				// sys_class_id is the parent classification id, so child levels built under this
				// folder filter on sys_class.parent equal to this value.
				oGroupByFolder.LimitToSystemClassification = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("sys_class_id"));

				PostCreate(oGroupByFolder);
				oLevelItem = oGroupByFolder;
			}

			return oLevelItem;
		}
	}
}
