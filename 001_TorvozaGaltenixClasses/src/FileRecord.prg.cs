/*
 * Represents one stored file that belongs to an item, keeps its metadata in a database table and
 * moves its content through a FileServiceManager, which must be assigned before any upload,
 * download or delete. Uploading stores the new file id, links it to the item through a files map
 * table, and then reloads the metadata with Load. Downloads land in a temp cache path built from
 * the id, revision and name, and SaveAS and SaveToFolder copy from that cache to the user's
 * target. Save writes only the name, type and description, and only when lHasChanged is set. The
 * table names and the map's item columns and values come from a subclass override of _InitTables.
 */
using System;
using System.Collections.Generic;

using Torvoza.Galtenix.Fileservice;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes.Item;

using Vulcan;
using Vulcan.VO;
using static Library.Functions;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.Functions;
using static VulcanVOWin32APILibrary.Functions;

namespace Torvoza.Galtenix.Classes
{
	using Language = Torvoza.Galtenix.Language.Language;

	/// <summary>
	/// The SQL built here uses cFileTable, cFilesMapTable and the map arrays, so a subclass must
	/// fill them in _InitTables.
	/// </summary>
	public class FileRecord : DBRecord
	{
		/// <summary>
		/// Flag values passed to the dialog Show, ApplicationExec, InfoBox, FOpen2 and
		/// SetFileAttributes calls below.
		/// </summary>
		private const int ShowForeground = 3;
		private const int ExecOutside = 1;
		private const int ButtonYesNo = 4;
		private const int BoxReplyNo = 7;
		private const uint OpenForWrite = 1u;
		private const uint FileAttributeNormal = 128u;

		protected string cDocType;
		protected string cUploaded;
		protected string cUploadedBy;
		protected string cDescription;
		protected string cUpdated;
		protected string cUpdatedBy;
		protected long nSize;
		protected long nCompressedSize;
		protected int nRevision;
		/// <summary>
		/// Set by Delete; read by Save, which returns false after a failed delete when there are no
		/// pending changes.
		/// </summary>
		protected bool lDeletedFailed;
		protected bool lFileOperationFailed;
		protected bool lReadOnly;
		protected FileServiceManager oFileServiceManager;
		protected DBItem oItem;
		protected string cFileTable;
		protected string cFilesMapTable;
		/// <summary>
		/// Map column names; aFilesMapIds must hold their values in the same order, because both
		/// are bound after fileid. With both empty, the map queries match on fileid alone.
		/// </summary>
		protected __Array aFilesMapItemAttribs;
		protected __Array aFilesMapIds;
		protected int nOverlayIconIndex;

		/// <summary>
		/// Clipper form: nId (0 for a file not yet stored), oItem the item the file belongs to,
		/// oProject, and lReadOnly.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "oItem", "oProject", "lReadOnly" })]
		public FileRecord(params __Usual[] args) : this(args.Length > 0 ? args[0] : __Usual._NIL, args.Length > 1 ? (DBItem)__Usual.ToObject(args[1]) : null, args.Length > 2 ? (Project)__Usual.ToObject(args[2]) : null, args.Length > 3 ? args[3] : __Usual._NIL)
		{
		}

		public FileRecord(__Usual nId, DBItem oItem, Project oProject) : this(nId, oItem, oProject, __Usual._NIL)
		{
		}

		/// <summary>
		/// A NIL id becomes 0, meaning the file is not stored yet. _InitTables is called last,
		/// after oItem and the arrays are set, so an override can use them. Because the call is
		/// virtual and made from a base constructor, it runs before any subclass constructor body.
		/// </summary>
		public FileRecord(__Usual nId, DBItem oItem, Project oProject, __Usual lReadOnly) : base(nId.IsNil ? 0 : FromDBToInt(nId), oProject)
		{
			this.oItem = oItem;
			this.lReadOnly = FromDBToLogic(lReadOnly);
			aFilesMapItemAttribs = new __Array();
			aFilesMapIds = new __Array();
			this._InitTables();
		}

		/// <summary>
		/// Sets the file table, the files map table and the map's item columns and values of the
		/// kind of item the file belongs to.
		/// </summary>
		protected virtual void _InitTables()
		{
		}

		/// <summary>
		/// Delete an item from the FilesMap Table, to remove the link between a file and an object
		/// </summary>
		public virtual bool _DeleteInFileMap(int nFileId)
		{
			SQLQuery oQuery;
			bool lResult;
			string cQuery = "";
			// With item columns "a" and "b", the query becomes "DELETE FROM map WHERE fileid=? AND
			// a=? AND b=?".
			cQuery += "DELETE FROM " + cFilesMapTable + " WHERE fileid=?";
			for (uint i = 1; i <= ALen(aFilesMapItemAttribs); i++)
			{
				cQuery += " AND " + (string)aFilesMapItemAttribs.__GetElement((int)i - 1) + "=?";
			}

			// The parameter order matches the placeholders: nFileId first, then each value from
			// aFilesMapIds.
			oQuery = new SQLQuery(oProject.Connection, cQuery, ArrayMerge(new __Array(new __Usual[] { nFileId }), aFilesMapIds), false);
			// Success is read before Close.
			lResult = oQuery.Success;
			oQuery.Close();
			return lResult;
		}

		protected virtual bool _UploadFile(string cFilename, bool lProgress)
		{
			if (Empty(cFilename))
			{
				DebugOutput("ERROR: empty file name");
				return false;
			}
			// A record with no name takes the source's file name, so "C:\docs\plan.pdf" gives
			// "plan.pdf".
			if (Empty(cName))
			{
				cName = System.IO.Path.GetFileName(cFilename);
			}

			// Any file that GetFileExecutableType reports as executable (a nonzero result) is
			// refused with a message, and nothing is uploaded.
			if (GetFileExecutableType(cFilename) != 0u)
			{
				new InfoBox(__Usual._NIL, Language.GetLang("LANG_BAD_FILETYPE"), Language.GetLang("LANG_FILETYPE_NOT_ALLOWED")).Show();
				return false;
			}

			FileRecordProgressDialog odlg = null;
			if (lProgress)
			{
				odlg = new FileRecordProgressDialog(__Usual._NIL, 350, 130);
				odlg.AppendProgress(StringMerge(Language.GetLang("LANG_UPLOADING_FILE"), cFilename));
				odlg.Show(ShowForeground);
				// Lets the application handle its events once the dialog is shown and before the
				// upload call starts.
				ApplicationExec(ExecOutside);
				// The manager moves this dialog's position as progress is reported; the range
				// comes from CompressedSize.
				oFileServiceManager.ProgressDialog = odlg;
			}

			// The service returns the new file id, and it is stored in nID even when it is zero or
			// negative; ReplaceFile puts the record's old id back when the upload fails.
			nID = oFileServiceManager.UploadFile(cFilename, this);

			if (lProgress)
			{
				odlg.EndDialog(0);
			}

			// Only a positive id counts as success.
			return nID > 0;
		}

		/// <summary>
		/// Download the file to the temp folder
		/// </summary>
		/// <param name="lForce">Download the file again even if it is already in the temp folder</param>
		/// <returns>Return name of temp file.</returns>
		public virtual string _DownloadFile(bool lForce)
		{
			string cTempfile = "";
			FileRecordProgressDialog odlg;
			// The cache path depends on the ID, revision and name, so a new revision or a rename
			// maps to a different cached file.
			cTempfile = _GetTmpFileName();

			// Without lForce, an existing cached copy is returned without contacting the service.
			if (!lForce && (bool)new FileSpec(cTempfile).Find())
			{
				return cTempfile;
			}

			odlg = new FileRecordProgressDialog(__Usual._NIL, 350, 100);
			odlg.AppendProgress(StringMergeArray(Language.GetLang("LANG_DOWNLOADING_FILE"), new __Array(new __Usual[] { cName, SizeAsText })));
			odlg.Show(ShowForeground);
			ApplicationExec(ExecOutside);

			oFileServiceManager.ProgressDialog = odlg;
			if (!oFileServiceManager.DownloadFile(cTempfile, this))
			{
				odlg.EndDialog(0);
				// Callers such as SaveAS use Empty on the result to detect this failure.
				return "";
			}
			else
			{
				odlg.EndDialog(0);
			}

			return cTempfile;
		}

		public virtual bool ReadOnly
		{
			get
			{
				return lReadOnly;
			}
			set
			{
				lReadOnly = value;
			}
		}

		/// <summary>
		/// Get a temp file name.
		/// </summary>
		/// <returns>Returns a file path</returns>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual string _GetTmpFileName(params __Usual[] args)
		{
			string cTempfile;
			string cTemp;
			// For ID 42, revision 3 and name "plan.pdf", the text "42_3_plan.pdf" is passed
			// through GetValidFileName and then joined to the temp folder that Utils provides.
			cTemp = Utils.GetValidFileName(AsString(ID) + "_" + AsString(nRevision) + "_" + cName);
			cTempfile = System.IO.Path.Combine(Utils.GetdRofusTempPath(), cTemp);
			return cTempfile;
		}

		public virtual string CompressedSizeAsText
		{
			get
			{
				return Utils.FormatByteSize(nCompressedSize);
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lFullLoad = false;
			// With a null query, the record is reloaded by nID using its own query, which is
			// closed here. A query passed in is read at its current row and left open for the
			// caller.
			if (oQuery == null)
			{
				lFullLoad = true;
				// The LEFT JOIN still loads the file when the uploader has no users row.
				oQuery = new SQLQuery(oProject.Connection,
					"SELECT * FROM " + cFileTable + " LEFT JOIN users u on (uploaded_by=u.username) WHERE fileid =?",
					new __Array(new __Usual[] { nID }), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					DebugOutput("ERROR during reload");
					return false;
				}
			}

			cName = FromDBToString(oQuery.FieldGetByName("document_name"));
			cDocType = FromDBToString(oQuery.FieldGetByName("document_type"));
			cUploaded = FormatDateTimeString(oQuery.FieldGetDateTimeByName("uploaded"));
			// Produces text of the form "first last (username)".
			cUploadedBy = FromDBToString(oQuery.FieldGetByName("first_name")) + " " + FromDBToString(oQuery.FieldGetByName("last_name")) + " " + "(" + FromDBToString(oQuery.FieldGetByName("uploaded_by")) + ")";
			nSize = FromDBToDword(oQuery.FieldGetByName("size"));
			cDescription = FromDBToString(oQuery.FieldGetByName("description"));
			nCompressedSize = FromDBToDword(oQuery.FieldGetByName("compressed_size"));
			nRevision = FromDBToInt(oQuery.FieldGetByName("revision"));

			// The fields now match the database, so there is nothing to save.
			lHasChanged = false;

			if (lFullLoad)
			{
				oQuery.Close();
			}

			return true;
		}

		/// <summary>
		/// Save file to specific location.
		/// </summary>
		/// <param name="cNewFileName">Drive+path+filename</param>
		public virtual unsafe bool SaveAS(string cNewFileName)
		{
			string cTempFileName = "";
			if (Empty(cNewFileName))
			{
				DebugOutput("ERROR: empty filename");
				return false;
			}

			FileSpec oFileMeta;
			try
			{
				// The FileSpec constructor can throw on a bad path; this is shown as an error with
				// the FError text.
				oFileMeta = new FileSpec(cNewFileName);
			}
			catch (Exception)
			{
				new InfoBox(__Usual._NIL, Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_UNABLE_TO_OPEN_FILE") + StringMerge(": '%1' ", cNewFileName) + Language.GetLang("LANG_DETAILS") + ": " + DosErrString(FError())).Show();
				return false;
			}

			if ((bool)oFileMeta.Find())
			{
				InfoBox oMB = new InfoBox(__Usual._NIL, Language.GetLang("LANG_FILE_EXISTS"), StringMerge(Language.GetLang("LANG_OVERWRITE_FILE"), cNewFileName));
				oMB.TYPE = ButtonYesNo;

				// Choosing No cancels without touching the existing file.
				if ((int)oMB.Show() == BoxReplyNo)
				{
					return false;
				}

				// Opening the existing target for write checks that it can be written before the
				// download. The handle is closed right away.
				void* nHandle = FOpen2(cNewFileName, OpenForWrite);
				// This handle value is treated as a failed open.
				if ((long)nHandle == 4294967295L)
				{
					new InfoBox(__Usual._NIL, Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_UNABLE_TO_OPEN_FILE") + StringMerge(": '%1' ", cNewFileName) + Language.GetLang("LANG_DETAILS") + ": " + DosErrString(FError())).Show();
					return false;
				}

				FClose(nHandle);
			}
			// Reuses the cached copy when one is present.
			cTempFileName = _DownloadFile(false);
			if (Empty(cTempFileName))
			{
				return false;
			}

			if (!FCopy(cTempFileName, cNewFileName))
			{
				DebugOutput("ERROR copying file");
				return false;
			}

			List<IntPtr> aPsz = new List<IntPtr>();
			try
			{
				// Resets the copy's attributes to normal, which clears a read-only flag. The
				// native strings collected in aPsz are released in finally, even if the call
				// throws.
				SetFileAttributes(new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cNewFileName, aPsz)), FileAttributeNormal);
			}
			finally
			{
				Vulcan.Internal.CompilerServices.String2PszRelease(aPsz);
			}

			return true;
		}

		public virtual string ActualAndCompressedSizeText
		{
			get
			{
				// A compressed size of zero shows the plain size alone.
				if (nCompressedSize == 0)
				{
					return SizeAsText;
				}
				else
				{
					return SizeAsText + " (" + CompressedSizeAsText + ")";
				}
			}
		}

		/// <summary>
		/// Insert an item in the FilesMap Table, to put a link from the file to an object
		/// </summary>
		public virtual bool _InsertInFileMap(int nFileId)
		{
			SQLQuery oQuery;
			bool lResult;
			string cQuery = "";
			string cParam = "";

			// With item columns "a" and "b", the query becomes "INSERT INTO map(fileid, a, b)
			// VALUES (?, ?, ?)".
			cQuery += "INSERT INTO " + cFilesMapTable + "(fileid";
			cParam = "?";
			for (uint i = 1; i <= ALen(aFilesMapItemAttribs); i++)
			{
				cQuery += ", " + (string)aFilesMapItemAttribs.__GetElement((int)i - 1);
				cParam += ", ?";
			}
			cQuery += ") VALUES (" + cParam + ")";

			oQuery = new SQLQuery(oProject.Connection, cQuery, ArrayMerge(new __Array(new __Usual[] { nFileId }), aFilesMapIds), false);
			lResult = oQuery.Success;
			oQuery.Close();
			return lResult;
		}

		/// <summary>
		/// File Name without extension
		/// </summary>
		public virtual string NameNoExtenstion
		{
			get
			{
				// RAt gives the 1-based position of the last "." or 0 when there is none.
				// "plan.v2.pdf" gives 8 and returns "plan.v2", while ".hidden" gives 1 and returns
				// "".
				int nPos = (int)RAt(".", cName);
				if (nPos == 1)
				{
					return "";
				}
				else if (nPos > 1)
				{
					return SubStr(Name, 1, nPos - 1);
				}
				else
				{
					return Name;
				}
			}
			set
			{
				// A value with a character that is not allowed in a Windows file name is ignored,
				// and the name stays unchanged.
				if (InStr("\\", value) || InStr("/", value) || InStr(":", value) || InStr("*", value) || InStr("?", value) || InStr("\"", value) || InStr("<", value) || InStr(">", value) || InStr("|", value))
				{
					return;
				}
				// The stored extension is appended again, so "report" with type "pdf" becomes
				// "report.pdf".
				if (cDocType.Length != 0)
				{
					value += "." + cDocType;
				}
				Name = value;
			}
		}

		public virtual long CompressedSize
		{
			get
			{
				return nCompressedSize;
			}
		}

		public override void Delete()
		{
			// An unstored or read-only record is never sent to the service; the failure is only
			// flagged for Save.
			if (Empty(nID) || lReadOnly)
			{
				lDeletedFailed = true;
			}
			else if (!oFileServiceManager.DeleteFile(this))
			{
				DebugOutput("ERROR deleting file");
				lDeletedFailed = true;
			}
			else
			{
				lDeletedFailed = false;
			}
		}

		public virtual string Description
		{
			get
			{
				return cDescription;
			}
			set
			{
				// Only a different value marks the record changed, so an unchanged description
				// causes no UPDATE.
				if (!StrEquals(value, cDescription))
				{
					lHasChanged = true;
					cDescription = value;
				}
			}
		}

		public virtual bool UploadFile(string cFilename)
		{
			return UploadFile(cFilename, true);
		}

		public virtual bool UploadFile(string cFilename, bool lProgress)
		{
			if (!_UploadFile(cFilename, lProgress))
			{
				return false;
			}

			// The new id is linked to this item in the map, and the record is then reloaded so
			// that size, revision and uploader come from the stored row.
			if (_InsertInFileMap(nID))
			{
				return Load(null);
			}
			else
			{
				return false;
			}
		}

		public virtual string DocType
		{
			get
			{
				return cDocType;
			}
		}

		public virtual string FileTable
		{
			get
			{
				return cFileTable;
			}
		}

		public virtual Icon LargeIcon
		{
			get
			{
				// The icon is looked up from an extension pattern such as "*.pdf".
				return GetAssociatedIcon("*." + DocType, true);
			}
		}

		public virtual bool FileOperationFailed
		{
			get
			{
				return lFileOperationFailed;
			}
		}

		public virtual FileServiceManager FileServiceManager
		{
			set
			{
				oFileServiceManager = value;
			}
		}

		public virtual int OverlayIconIndex
		{
			get
			{
				return nOverlayIconIndex;
			}
			set
			{
				nOverlayIconIndex = value;
			}
		}

		public virtual string UploadedBy
		{
			get
			{
				return cUploadedBy;
			}
		}

		public virtual string RevisionText
		{
			get
			{
				return AsString(nRevision);
			}
		}

		public virtual string UpdatedBy
		{
			get
			{
				return cUpdatedBy;
			}
		}

		public virtual bool ReplaceFile(string cFilename)
		{
			return ReplaceFile(cFilename, true);
		}

		public virtual bool ReplaceFile(string cFilename, bool lProgress)
		{
			string cTempfile;
			FileSpec oFileMeta;
			cTempfile = _GetTmpFileName();
			oFileMeta = new FileSpec(cTempfile);

			// The cached copy of the current revision is removed before replacement. Attributes
			// are reset first so a read-only copy can be erased. A failed erase is only logged,
			// and the upload still goes ahead.
			if ((bool)oFileMeta.Find())
			{
				DebugOutput("Erasing previous cached version");
				List<IntPtr> aPsz = new List<IntPtr>();
				try
				{
					SetFileAttributes(new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cTempfile, aPsz)), FileAttributeNormal);
				}
				finally
				{
					Vulcan.Internal.CompilerServices.String2PszRelease(aPsz);
				}
				if (!FErase(cTempfile))
				{
					DebugOutput("Delete failed: ", DosErrString(FError()), cTempfile);
				}
			}
			else
			{
				DebugOutput("No cached version", cTempfile);
			}

			var nPreviousID = nID;
			if (!_UploadFile(cFilename, lProgress))
			{
				// _UploadFile overwrote nID even on failure, so the old id is put back.
				nID = nPreviousID;
				return false;
			}

			bool lResult = Load(null);
			return lResult;
		}

		public virtual int revision
		{
			get
			{
				return nRevision;
			}
		}

		public virtual Icon SmallIcon
		{
			get
			{
				return GetAssociatedIcon("*." + DocType, false);
			}
		}

		public override bool Save()
		{
			// Pending changes take precedence: the update runs and true is returned even if an
			// earlier delete failed.
			if (lHasChanged)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection,
					"UPDATE " + cFileTable + " SET document_name=?, document_type=?, description=? WHERE fileid=?",
					new __Array(new __Usual[] { cName,
						cDocType,
						cDescription,
						nID }), false);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}

				oQuery.Close();
				lHasChanged = false;
			}
			else if (lDeletedFailed)
			{
				return false;
			}

			return true;
		}

		public virtual bool SaveToFolder(string cFolder)
		{
			if (Empty(cFolder))
			{
				DebugOutput("ERROR: empty folder");
				return false;
			}

			// The target is the folder joined with a backslash and the stored name, then handled
			// by SaveAS, including its overwrite prompt.
			return SaveAS(cFolder + "\\" + cName);
		}

		public virtual long Size
		{
			get
			{
				return nSize;
			}
		}

		public virtual string SizeAsText
		{
			get
			{
				return Utils.FormatByteSize(nSize);
			}
		}

		public virtual string TypeName
		{
			get
			{
				return GetFileType(cName);
			}
		}

		public virtual string Updated
		{
			get
			{
				return cUpdated;
			}
		}

		public virtual string Uploaded
		{
			get
			{
				return cUploaded;
			}
		}

		public virtual string UploadedLong
		{
			get
			{
				// The upload date text followed by the uploader text.
				return Uploaded + " " + UploadedBy;
			}
		}
	}
}
