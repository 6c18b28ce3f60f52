using System;

using Torvoza.Galtenix.Fileservice;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes.Item;

using Vulcan;
using Vulcan.VO;
using static Library.Functions;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
	using Language = Torvoza.Galtenix.Language.Language;

	/// <summary>
	/// Passes file work to the file service managers and receives progress callbacks through
	/// IFileProgress; all progress calls do nothing while no dialog is set.
	/// </summary>
	public class FileServiceManager : IFileProgress
	{
		protected ProgressBarDialog oProgressDialog;
		protected Project oProject;

		/// <summary>
		/// Delete file through the file service
		/// </summary>
		/// <param name="oFileRecord">FileRecord</param>
		/// <returns>True when file is deleted otherwise false</returns>
		public virtual bool DeleteFile(FileRecord oFileRecord)
		{
			// Ids of zero or below are refused before any service is created.
			if (!(oFileRecord.ID > 0))
			{
				DebugOutput("ERROR: No file selected - id: " + AsString(oFileRecord.ID));
				return false;
			}
			FileDeleteManager fileDeleteManager = new FileDeleteManager(oProject);
			try
			{
				// Service errors are shown to the user and turned into false, so callers only see
				// a boolean result. The more specific WCF exceptions come first, because
				// FaultException and ProtocolException derive from CommunicationException.
				return fileDeleteManager.Delete(oFileRecord.ID, oFileRecord.FileTable);
			}
			catch (System.TimeoutException)
			{
				ReportError(Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_DELETE"));
				return false;
			}
			catch (System.ServiceModel.FaultException)
			{
				ReportError(String.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"), oFileRecord.Name));
				return false;
			}
			catch (System.ServiceModel.ProtocolException ex)
			{
				ReportError(String.Format(Language.GetLang("LANG_UNKNOWN_ERROR_OCCURRED"), ex.Message));
				return false;
			}
			catch (System.ServiceModel.CommunicationException ex)
			{
				ReportError(String.Format(Language.GetLang("LANG_UNKNOWN_ERROR_OCCURRED"), ex.Message));
				return false;
			}
			catch (System.Exception ex)
			{
				ReportError(String.Format(Language.GetLang("LANG_UNKNOWN_ERROR_OCCURRED"), ex.Message));
				return false;
			}
		}

		public virtual int ProgressPosition
		{
			set
			{
				if (oProgressDialog == null)
				{
					return;
				}

				// Negative values wrap around when cast to uint.
				oProgressDialog.Position = (uint)value;
			}
		}

		public virtual void SetProgressRange(int nMax)
		{
			this.ProgressRange = new Range(0, nMax);
		}

		/// <summary>
		/// Updates the progress dialog (if any) with the specified progress.
		/// </summary>
		/// <param name="nProgress">Progress value</param>
		public virtual void ProgressChanged(int nProgress)
		{
			this.ProgressPosition = nProgress;
		}

		/// <summary>
		/// Shows an error message to the user.
		/// </summary>
		/// <param name="cMsg">Error message</param>
		public virtual void ReportError(string cMsg)
		{
			new InfoBox(__Usual._NIL, Language.GetLang("LANG_ERROR"), cMsg).Show();
		}

		/// <summary>
		/// Sets the Range for the progress dialog (if any).
		/// </summary>
		public virtual Range ProgressRange
		{
			set
			{
				if (oProgressDialog == null)
				{
					return;
				}

				oProgressDialog.Range = value;
			}
		}

		/// <summary>
		/// Download file through the file service
		/// </summary>
		/// <param name="cSaveAsFileName">cSaveAsFileName</param>
		/// <param name="oFileRecord">FileRecord</param>
		/// <returns>true if file succesfully is downloaded otherwise false</returns>
		public virtual bool DownloadFile(string cSaveAsFileName, FileRecord oFileRecord)
		{
			// The range is measured in compressed bytes, so the reported progress is expected in
			// compressed bytes too. Exceptions are not caught here, unlike in DeleteFile.
			this.ProgressRange = new Range(0, oFileRecord.CompressedSize);
			FileDownloadManager fileDownloadManager = new FileDownloadManager(oProject, this);
			return fileDownloadManager.Download(oFileRecord.ID, oFileRecord.FileTable, cSaveAsFileName);
		}

		public FileServiceManager(Project oProject)
		{
			this.oProject = oProject;
		}

		public virtual ProgressBarDialog ProgressDialog
		{
			set
			{
				oProgressDialog = value;
			}
		}

		/// <summary>
		/// Upload a file through the file service
		/// </summary>
		/// <param name="cUploadFilePath">cUploadFilePath</param>
		/// <param name="oFileRecord">FileRecord</param>
		/// <returns>file id returned by the file service</returns>
		public virtual int UploadFile(string cUploadFilePath, FileRecord oFileRecord)
		{
			// The current id is passed, so a replace sends the existing id while a new record
			// sends its unset id; the service returns the id to use.
			this.ProgressRange = new Range(0, oFileRecord.CompressedSize);
			FileUploadManager fileUploadManager = new FileUploadManager(oProject, this);
			return fileUploadManager.Upload(oFileRecord.ID, oFileRecord.Name, oFileRecord.FileTable, cUploadFilePath);
		}
	}
}
