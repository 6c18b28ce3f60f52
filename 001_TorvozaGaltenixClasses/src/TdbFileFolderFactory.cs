/*
 * Turns tdb_file_folder rows into TdbFileFolder objects and creates new child folders. Folders are
 * shared through the project's TdbManager, so a folder id that has already been loaded always
 * gives back the same object. New children get a unique default name among their siblings and are
 * saved right away.
 */
namespace Torvoza.Galtenix.Classes {
    using Vulcan;
    using Vulcan.Internal;
    using Torvoza.Galtenix.Language;


	public class TdbFileFolderFactory : LevelItemFactory {
		public TdbFileFolderFactory(Project oProject) : base(oProject) {
		}


		// ******** Start protected variables of TdbFileFolderFactory
		protected bool lGetOnlyComponentFolders;
		// ******** End   protected variables of TdbFileFolderFactory

		//******** Start common methods ***********************************************************
		
		public override LevelItem Create(SQLQuery oQuery, Project oProject) {
			// An empty query gives null. Otherwise the folder cached under folder_id is returned
			// if there is one. If not, a folder is built from the row, given its stored position
			// and registered with TdbManager, so later rows with the same id reuse it.
			LevelItem result;
			TdbFileFolder oTdbFileFolder;
			TdbManager oTdbManager = (TdbManager)oProject.TdbManager;
			if(VulcanRTFuncs.Functions.Empty((object)oQuery)) {
				result = null;
			} else {
				oTdbFileFolder = oTdbManager.GetFolder(global::Library.Functions.FromDBToDword(oQuery.FieldGetByName("folder_id")));
				if(VulcanRTFuncs.Functions.Empty((object)oTdbFileFolder) == false) {
					result = oTdbFileFolder;
				} else {
					oTdbFileFolder = new TdbFileFolder(
						global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("folder_id")),
						global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent_folder")),
						global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
						global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("component_folder")),
						new Vulcan.__Usual(oProject));
					oTdbFileFolder.Position = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("position"));
					oTdbManager.AddFolder(oTdbFileFolder);
					result = oTdbFileFolder;
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the parent and the project from the first two arguments. nType is not read.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
		public override LevelItem CreateChild(params __Usual[] args) {
			LevelItem result;
			__Usual oParent = default, uProject = default;
			if(args != null && args.Length > 0) {
				     oParent = args[0];
				if(args.Length > 1) {
					     uProject = args[1];
				}
			}
			SQLQuery oQuery;
			string cUnknownName = "";
			string cOrderBy = "";
			string cName = "";
			TdbFolder oFolder = (TdbFolder)__Usual.ToObject(oParent);
			cName = Language.GetLang("LANG_TIDA_NEW_FOLDER");
			// One row says whether the plain base name exists among the siblings (name_exists) and
			// gives the largest numeric suffix after the base name as text (name_no). For example,
			// "New folder" and "New folder3" give 1 and "3", so the new folder is named "New
			// folder4". The suffix pattern is built from the translated base name.
			cUnknownName = "SELECT max(case when name = ? then 1 else 0 end) as name_exists, COALESCE(max(NULLIF(substring(name FROM ?), '')::numeric)::text, '') as name_no FROM tdb_file_folder sub WHERE sub.parent_folder";
			// A parent with an empty ID is compared with IS instead of =.
			if(VulcanRTFuncs.Functions.Empty(oFolder.ID) == false) {
				cUnknownName += "=?";
			} else {
				cUnknownName += " IS ?";
			}
			oQuery = new SQLQuery(oProject.Connection, cUnknownName, new __Array(cName, cName + "([0-9]*)" , oFolder.ID), true);
			if(oQuery.Success == false) {
				oQuery.Close();
				result = null;
			} else {
				global::Library.Functions.DebugOutput(oQuery.FieldGetByName("name_exists"));
				// A suffix is added only when the plain name is already taken. If it is taken but
				// no sibling has a numeric suffix, name_no is empty and "1" is appended.
				if(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("name_exists")) == 1) {
					// The largest suffix is compared as a number, so with "9" and "10" the new
					// name gets 11.
					cOrderBy = (string)oQuery.FieldGetByName("name_no");
					global::Library.Functions.DebugOutput( cOrderBy );
					if(VulcanRTFuncs.Functions.Empty(cOrderBy)) {
						cName += "1";
					} else {
						cName += VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.Val(cOrderBy) + 1);
					}
				}
				oQuery.Close();
				// The folder starts with ID 0 as a non-component folder under the parent's ID. It
				// is marked new, so Save inserts it and assigns its id. If the save fails, the
				// caller gets null.
				TdbFileFolder oFileFolder = new TdbFileFolder(0, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "ID"), cName, false, uProject);
				oFileFolder.IsNew = true;
				if(oFileFolder.Save()) {
					result = oFileFolder;
					return result;
				} else {
					result = null;
					return result;
				}
			}
			return result;
		}
		//******** End common methods *************************************************************

		//******** Start properties ***************************************************************
		public virtual bool GetOnlyComponentFolders {
			set => this.lGetOnlyComponentFolders = value;
		}

		/// <summary>
		/// Both queries take the project id as their single parameter and sort by position, then by
		/// name. The component-only form applies only after GetOnlyComponentFolders has been set to
		/// true.
		/// </summary>
		public override string Query {
			get {
				if(this.lGetOnlyComponentFolders) {
					return "SELECT * FROM tdb_file_folder WHERE project_id=? AND component_folder IS TRUE ORDER BY position, name";
				} else {
					return "SELECT * FROM tdb_file_folder WHERE project_id=? ORDER BY position, name";
				}
			}
		}
		//******** End properties *****************************************************************

	}

}
