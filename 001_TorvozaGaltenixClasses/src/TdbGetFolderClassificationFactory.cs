/*
 * Lists a project's file folders that have component_folder set, as group-by folders, sorted by
 * position and then name. With the documented-only flag, it keeps only folders for which the
 * file-record function returns at least one row under the contract and system-classification
 * limits inherited from the current item. Create stores each row's folder_id on the new folder as
 * LimitToFileFolder.
 */
using Vulcan;
using Torvoza.Galtenix.Library;
using Vulcan.Internal;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using VO = Vulcan;

using Torvoza.Galtenix;

using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbGetFolderClassificationFactory : TdbGroupByFolderFactory
	{
		public override void BuildQueryAndParams(params __Usual[] aParamsAsUsual)
		{
			cQuery = "SELECT * FROM tdb_file_folder f WHERE project_id=? AND component_folder IS TRUE ";

			aExtraParams = new __Array(new __Usual[] { oProject.Number });

			if (lLimitToOnlyDocumentedFolders)
			{
				// The three placeholders take the project number, the contract and the system
				// classification, in that order. f.folder_id ties each check to the outer row.
				cQuery = cQuery + " AND EXISTS (SELECT * FROM tdb_get_file_records_from_meta(?, 'allFiles', '', f.folder_id, ?, ?)) ";
				AAdd(aExtraParams, oProject.Number);
				// These values come from the parent item's getters, so a limit set higher up the
				// tree also applies here.
				AAdd(aExtraParams, oCreateItemsForLI.LimitToContract);
				AAdd(aExtraParams, oCreateItemsForLI.LimitToSystemClassification);
			}
			else
			{
				// keine weitern Parameter
			}

			cQuery = cQuery + " ORDER BY position, name ";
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
				oGroupByFolder.LimitToFileFolder = global::Library.Functions.FromDBToInt(((cSQLSelect)oQuery).FieldGetByName("folder_id"));

				PostCreate(oGroupByFolder);
				oLevelItem = oGroupByFolder;
			}

			return oLevelItem;
		}
	}
}
