/*
 * Represents a project file folder that sits in a parent/child tree. It can save itself to the
 * tdb_file_folder table, list its child folders and files, and create empty file records inside
 * itself. The new, deleted and changed flags decide which SQL statement Save runs. The property
 * setters raise the changed flag so that edits reach the database.
 */
namespace Torvoza.Galtenix.Classes {
    using Vulcan;
    using Vulcan.Internal;
    using Torvoza.Galtenix.Language;


	public class TdbFileFolder : TdbFolder {
		/// <summary>A folder nId under the folder nParentID (0 for a top folder), for component files or not.</summary>
		public TdbFileFolder(__Usual nId, __Usual nParentID, __Usual cName, __Usual lIsComponentFolder, __Usual uProject) : base(nId, cName, (Project)__Usual.ToObject(uProject)) {
			// The parent id and component flag arrive as raw database values and are converted
			// here. The id and name go to the base constructor.
			this.nParentID = global::Library.Functions.FromDBToInt(nParentID);
			this.lIsComponentFolder = global::Library.Functions.FromDBToLogic(lIsComponentFolder);
		}


		// ******** Start protected variables of TdbFileFolder
		protected int nPosition;
		// ******** End   protected variables of TdbFileFolder

		//******** Start common methods ***********************************************************

		public override LevelItem AppendChild(LevelItem oItem) {
			// A child is appended only if the exact same object is not already in aChildren. The
			// item passed in is returned either way.
			if(VulcanRTFuncs.Functions.AScanExact(aChildren, oItem) == 0) {
				base.AppendChild(oItem);		
			}
			return oItem;
		}

		public override __Array ContextMenuAIDs {
			get {
				bool lEmpty = true;
				// GetFiles already includes the child folders, so the delete entry is enabled only
				// when the folder has no subfolders and no files.
				if((VulcanRTFuncs.Functions.ALen(this.aChildren) != 0) || (VulcanRTFuncs.Functions.ALen(GetFiles()) != 0)) {
					lEmpty = false;
				}
				return new __Array(new __Array(1280, Language.GetLang("LANG_NEW"), true), new __Array(1282, Language.GetLang("LANG_EDIT"), true), new __Array(1281, Language.GetLang("LANG_DELETE"), lEmpty), new __Array(1344, Language.GetLang("LANG_TIDA_DOWNLOAD_ALL_FILES"), true));
			}
		}

		public override LevelItemFactory Factory => new TdbFileFolderFactory(oProject);

		public virtual bool IsComponentFolder {
			get => this.lIsComponentFolder;
		
			set {
				// The changed flag is set only when the value really differs, so assigning the
				// same value does not force an UPDATE.
				if(value != lIsComponentFolder) {
					lHasChanged = true;
					lIsComponentFolder = value;
				};
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile(params __Usual[] args) {
			FileRecord result;
			FileServiceManager oFileServiceManager = oProject.FileServiceManager;
			// The new record has ID 0 and is linked to this folder and to the project's file
			// service manager. It is not saved here.
			TdbFolderFile oTdbFolderFile = new TdbFolderFile(0, this, oProject);
			oTdbFolderFile.FileServiceManager = oFileServiceManager;
			result = oTdbFolderFile;
			return result;
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] args) {
			__Array result;
			GetTdbFilesForFolderManager oGetTdbFilesForFolderManager = new GetTdbFilesForFolderManager(this, oProject);
			oGetTdbFilesForFolderManager.TdbItem = this;
			// The result puts child folders first, then the files from the folder query. Callers
			// such as GetFilesAndFoldersArray tell them apart by type.
			__Array aFileArray = oGetTdbFilesForFolderManager.GetFiles();
			result = global::Library.Functions.ArrayMerge(this.aChildren, aFileArray);
			return result;
		}

		/// <summary>
		/// A parent id of 0 marks a top folder and gives the fixed id "TopItem".
		/// </summary>
		public override string ParentStrId => VulcanRTFuncs.Functions.Empty(this.nParentID) ? "TopItem" : VulcanRTFuncs.Functions.AsString(this.nParentID);

		public virtual int Position {
			get => this.nPosition;
		
			set {
				if(value != nPosition) {
					lHasChanged = true;
					nPosition = value;
				};
			}
		}

		public override bool Save() {
			SQLQuery oQuery;
			if(this.lNew) {
				// The id is taken from the sequence before the INSERT, so nID is already set to
				// the new value even if the INSERT then fails.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array("tdb_file_folder_folder_id_seq"), false);
				this.nID = (int)oQuery.FieldGet(1);
				// The INSERT does not write position, so a new folder gets the column's database
				// default. Position is written only by the UPDATE branch.
				oQuery = new SQLQuery(
					oProject.Connection,
					"INSERT INTO tdb_file_folder (folder_id, name, parent_folder, project_id,component_folder) VALUES (?,?,?,?,?)",
					new __Array(this.nID, this.cName, this.nParentID, this.oProject.Number, this.lIsComponentFolder),
					new __Array(false, false, true, false, false));
			} else if (this.lDeleted) {
				oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tdb_file_folder WHERE folder_id=?", new __Array(this.nID), false);
			} else if (this.lHasChanged) {
				oQuery = new SQLQuery(
					this.oProject.Connection,
					"UPDATE tdb_file_folder SET name=?, parent_folder=?, position=?, component_folder=? WHERE folder_id=?",
					new __Array(this.cName, this.nParentID, this.nPosition, this.lIsComponentFolder, this.nID),
					new __Array(false, true, true, false, false));
			} else {
				return true;
			}
			// Success clears all three flags, so the next Save does nothing until a property
			// changes again.
			if(oQuery.Success) {
				this.lNew = false;
				this.lDeleted = false;
				this.lHasChanged = false;
				oQuery.Close();
				return true;
			} else {
				oQuery.Close();
				return false;
			}
		}

		public override string StrId => VulcanRTFuncs.Functions.AsString(nID);

		public override int TreeImageIndex {
			get {
				int result;
				if(this.lIsComponentFolder) {
					result = 1;
				} else {
					result = 1;
				}
				return result;
			}
		}
		//******** End common methods *************************************************************

	}

}
