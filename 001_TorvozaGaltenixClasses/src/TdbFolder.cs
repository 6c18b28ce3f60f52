/*
 * Serves as the base for the folder tree items. It supplies empty component count strings and
 * builds a download plan. The plan is a flat list of {path, files} pairs for this folder and all
 * folders below it. Load and Save here report failure and are left to subclasses.
 */
namespace Torvoza.Galtenix.Classes {
    using Vulcan;


	public class TdbFolder : LevelItem {
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public TdbFolder(params Vulcan.__Usual[] a) : base(a) {
		}

		public TdbFolder(__Usual nId, __Usual cName, Project oProject) : base(nId, cName, oProject) {
		}


		// ******** Start protected variables of TdbFolder
		protected bool lIsComponentFolder;
		// ******** End   protected variables of TdbFolder

		//******** Start common methods ***********************************************************

		public override string Label => cName;

		public virtual string NoComponentsStr => "";

		/// <summary>
		/// The base class loads nothing and returns false. The same holds for Save below.
		/// </summary>
		public override bool Load(SQLQuery oQuery) {
			bool result = false;
			return result;
		}

		public override bool Save() {
			bool result = false;
			return result;
		}
		//******** End common methods *************************************************************

		//******** Start methods ******************************************************************

		public virtual void GetFilesAndFoldersArray(string cFolder, __Array aArrayToAppend) {
			string cPath = ""; string cName = "";
			// An empty target folder is only reported to debug output, and nothing is added.
			if(VulcanRTFuncs.Functions.Empty(cFolder)) {
				global::Library.Functions.DebugOutput("ERROR: empty folder");
				return;
			}
			cName = this.cName;
			// Each character that is invalid in a Windows file name is replaced by "_". For
			// example, "A/B: C?" becomes "A_B_ C_".
			cName = VulcanRTFuncs.Functions.StrTran(cName, "\\", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, "/", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, ":", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, "?", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, "*", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, "\"", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, "<", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, ">", "_");
			cName = VulcanRTFuncs.Functions.StrTran(cName, "|", "_");
			cPath = cFolder + "\\" + cName;
			TdbFileFolder oFolder; FileRecord oFile; __Array aFileArray = null;
			uint nX;
			// The virtual GetFiles is used, so in a TdbFileFolder the array holds child folders as
			// well as files.
			__Array aFiles = this.GetFiles();
			uint nALenaFiles = VulcanRTFuncs.Functions.ALen(aFiles);
			aFileArray = new __Array();
			// The first pass keeps only FileRecord items for this folder's entry.
			for(nX = 1;nX <= nALenaFiles;nX ++) {
				if(VulcanRTFuncs.Functions.IsInstanceOfUsual(aFiles[(int)nX-1], "FILERECORD")) {
					oFile = (FileRecord)__Usual.ToObject(aFiles[(int)nX-1]);
					VulcanRTFuncs.Functions.AAdd(aFileArray, oFile);
				}
			}
			// This folder's entry is added before any recursion, so parents always come before
			// their subfolders. For example, "C:\out\Docs" comes before "C:\out\Docs\A".
			VulcanRTFuncs.Functions.AAdd(aArrayToAppend, new __Array(cPath, aFileArray));
			// The second pass recurses into each TdbFileFolder item, using this folder's path as
			// the base.
			for(nX = 1;nX <= nALenaFiles;nX ++) {
				if(VulcanRTFuncs.Functions.IsInstanceOfUsual(aFiles[(int)nX-1], "TDBFILEFOLDER")) {
					oFolder = (TdbFileFolder)__Usual.ToObject(aFiles[(int)nX-1]);
					oFolder.GetFilesAndFoldersArray(cPath, aArrayToAppend);
				}
			}
		}

		//******** End methods ********************************************************************

		//******** Start properties ***************************************************************

		public virtual string NoComponentsWithFilesStr => "";

		//******** End properties *****************************************************************

	}

}
