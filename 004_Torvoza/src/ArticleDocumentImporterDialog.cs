/*
 * Imports documents for articles from a chosen folder. Each file name, without its extension, is
 * matched against article numbers, and the file is uploaded to every matching article, or replaces
 * a document of the same name there. DoActions reads the dialog fields set up by the base class
 * and loads the article map. It then walks the file list with a progress dialog and logs each
 * outcome in a MsgLogger that is shown at the end. The optional delete-existing pass and the
 * comment apply per article, and the dialog closes afterwards whatever was logged.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Dialogs;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]  
	public class ArticleDocumentImporterDialog : ArticleImporterDialog
{
	/// <summary>
	/// Sets the caption and gives the base dialog the two labels it shows, one for the
	/// delete-existing option and one for the comment field.
	/// </summary>
	public ArticleDocumentImporterDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
		: base(oOwner, oProject)

	{
		this.Caption = (string)Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_ARTICLE_DOCUMENTS");

		base.Initialize((string)Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EXISTING_DOCUMENTS"),
			(string)Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"));
	}

 	public override void DoActions()
	{
		string cFileFullName = "";
		string cFilePath = "";
		this.Pointer = new Vulcan.VO.Pointer(5);

		ProgressBarDialog oProgressDialog;
		Vulcan.__Array aArticles;
		Torvoza.Galtenix.Classes.Article oArticle;
		int nArtArrayI, nArtPos;

		Torvoza.Galtenix.Classes.MsgLogger oMessage = new Torvoza.Galtenix.Classes.MsgLogger();
		HashSet<Torvoza.Galtenix.Classes.Article> oClearedArticles = new HashSet<Torvoza.Galtenix.Classes.Article>();


		Vulcan.__Array aFilesOfType = new Vulcan.__Array();
		_GetFiles((string)oGEFolderButton.Value, (bool)oGEIncludeSubDirs.Value,
			 "", aFilesOfType);

		// An empty separator makes the whole file name the article number; otherwise the name is
		// split into several candidate numbers.
		String[] separatorChar = { (string)this.oGESplitChar.Control.TextValue };
		String sComment = (string)this.oGEComment.Control.TextValue;

		Boolean lDeleteExisting = (Boolean)oGEDeleteExisting.Value;

		uint nArticleCount = VulcanRTFuncs.Functions.ALen(aFilesOfType);

		oProgressDialog = ShowProgress(true, (int)nArticleCount);
		
		// Runs before the loop because every lookup in oAllArticles below depends on it.
		LoadArticleMaps();

		for (nArtArrayI = 1; nArtArrayI <= nArticleCount; nArtArrayI++)
		{
			// Once lInProgress is false, the remaining files are skipped, but the results so far
			// are still shown.
			if (lInProgress == false)
				break;
			cFilePath = (string)aFilesOfType[nArtArrayI - 1];
			oProgressDialog.AdvanceAndProgress(cFilePath);
			cFileFullName = System.IO.Path.GetFileNameWithoutExtension(cFilePath);

			aArticles = null;
			// Each token is looked up, and the last one found in the map wins. Example: with
			// separator "_", the file A100_A200.pdf gives tokens A100 and A200; if both exist,
			// only A200's articles are used.
			if (!String.IsNullOrEmpty(separatorChar[0]))
			{
				for (int cTmpI = 0; cTmpI < cFileFullName.Split(separatorChar, StringSplitOptions.RemoveEmptyEntries).Length; cTmpI++)
				{
					string articleNumber = cFileFullName.Split(separatorChar, StringSplitOptions.RemoveEmptyEntries)[cTmpI];
					if (oAllArticles.ContainsKey(articleNumber))
					{
						aArticles = oAllArticles[articleNumber];
					}
				}
			}
			else if (oAllArticles.ContainsKey(cFileFullName))
			{
				aArticles = (Vulcan.__Array)oAllArticles[cFileFullName];
			}

			// nothing found try the next file
			if (VulcanRTFuncs.Functions.Empty(aArticles)) 
			{   
                // Log error
                oMessage.LogErrNoRow(cFileFullName + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLENONOTFOUND") + ": " + cFilePath);
				
                continue;
			}

			// One article number can map to several articles, so the same file is attached to each
			// of them.
			for (nArtPos = 1; nArtPos <= VulcanRTFuncs.Functions.ALen(aArticles); nArtPos++)
			{
				oArticle = (Torvoza.Galtenix.Classes.Article)__Usual.ToObject(aArticles[nArtPos - 1]);
				
                Torvoza.Galtenix.Classes.FileRecord oFile;
				Vulcan.__Array aDocuments = oArticle.GetFiles();

				// Deletion here runs once per article, so a second file matched to the
				// same article keeps the first file's upload.
				if (lDeleteExisting && oClearedArticles.Add(oArticle))
				{
					foreach (Torvoza.Galtenix.Classes.FileRecord currentFile in System.Linq.Enumerable.Select(aDocuments, u => __Usual.ToObject(u)))
					{
						currentFile.Delete();
						oMessage.LogInfo(oArticle.ArticleNumber + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETEDFILE") + " " + currentFile.Name);
					}
					// Emptying the local list makes the name scan below find nothing, so after a
					// clear the file is always uploaded as a new record.
					aDocuments = new Vulcan.__Array();
				}

				// AScan returns the 1-based position of the first document whose Name equals this
				// file's name with extension, or 0 when none matches.
				int nFilePos = (int)VulcanRTFuncs.Functions.AScan(aDocuments, new FileNameMatchBlock(cFilePath));
				if (nFilePos > 0)
				{
					// ReplaceFile 
					oFile = (Torvoza.Galtenix.Classes.FileRecord)__Usual.ToObject(aDocuments[nFilePos - 1]);
					if (oFile.ReplaceFile(cFilePath,false) == false)
					{
                        oMessage.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath);
						continue;
					}
					oMessage.LogInfo(oArticle.ArticleNumber + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_REPLACEDFILE") + " " + cFilePath);
				}
				else
				{
					//Upload file
					oFile = oArticle.NewFile();
					if (oFile.UploadFile(cFilePath,false) == false)
					{
                        oMessage.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath);
						continue;
					}
					oMessage.LogInfo(oArticle.ArticleNumber + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_UPLOADEDFILE") + " " + cFilePath);
				}
                // AffectedRows counts per article, so one file attached to three articles adds 3.
                oMessage.IncreaseAffectedRows(1);
				
				// An empty comment leaves existing descriptions as they are; only an entered
				// comment is written and saved.
				if (!VulcanRTFuncs.Functions.Empty(sComment))
				{
					oFile.Description = sComment;
					oFile.Save();
				}
			}
		}

		this.Pointer = new Vulcan.VO.Pointer(6);

		HideProgress();

		oMessage.ShowMessages(this, (string)this.Caption,
				Library.Functions.StringMerge(Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_DOCUMENTS_COUNT"), oMessage.AffectedRows));

		this.EndDialog(1);

	}

	/// <summary>
	/// Codeblock used by AScan: it is evaluated once per document and returns whether that
	/// document's Name equals the file name taken from the path it was built with.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	private sealed class FileNameMatchBlock : Vulcan.Codeblock
	{
		private string cFilePath;

		internal FileNameMatchBlock(string cFilePath)
			: base(1)
		{
			this.cFilePath = cFilePath;
		}

		public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs)
		{
			Vulcan.__Usual uFile = Vulcan.Codeblock._BlockArg(aArgs, 0);
			// Only the name part of the path is compared, so a file from any subfolder matches a
			// document with the same name.
			return Library.Functions.StrEquals((string)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uFile), "Name"),
				System.IO.Path.GetFileName(cFilePath));
		}
	}


}
