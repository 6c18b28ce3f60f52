/*
 * Imports image files for articles from a chosen folder and inserts each image on every matching
 * article. Files are matched to article numbers by the same name and separator lookup as the
 * document import. With delete-existing set, each article's images are removed once before its
 * first new image, tracked by article ID. Outcomes go to a MsgLogger shown at the end, and the
 * dialog closes only when nothing failed and at least one image was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Dialogs;


	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]  
	public class ArticleImageImporterDialog : ArticleImporterDialog
{
	public ArticleImageImporterDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
		: base(oOwner, oProject)
	{
		this.Caption = (string)Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_ARTICLE_IMAGES");

		base.Initialize((string)Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EXISTING_IMAGES"),
			(string)Torvoza.Galtenix.Language.Language.GetLang("LANG_IMAGE_IMPORT_IMAGE_COMMENT"));
	}

 	public override void DoActions()
	{
		string cFileFullName = "";
		string cFilePath = "";
		this.Pointer = new Vulcan.VO.Pointer(5);

		ProgressBarDialog oProgressDialog;
		Vulcan.__Array aArticles;
		Torvoza.Galtenix.Classes.Article oArticle;
		int nArtPos, nArtArrayI;
		System.Collections.Generic.HashSet<int> oClearedArticle;

		Torvoza.Galtenix.Classes.MsgLogger oMessage = new Torvoza.Galtenix.Classes.MsgLogger();
		oClearedArticle = new System.Collections.Generic.HashSet<int>();

		Vulcan.__Array aFilesOfType = new Vulcan.__Array();
		// The last argument is a semicolon-separated list of image extensions used as the file
		// filter.
		_GetFiles((string)oGEFolderButton.Value, (bool)oGEIncludeSubDirs.Value,
			".JPG;.JPEG;.GIF;.BMP;.TIFF;.TIF;.PNG", aFilesOfType);

		String[] separatorChar = { (string)this.oGESplitChar.Control.TextValue };

		Boolean lDeleteExisting = (Boolean)this.oGEDeleteExisting.Value;

		int nArticleCount = (int)VulcanRTFuncs.Functions.ALen(aFilesOfType);

		oProgressDialog = ShowProgress(true, nArticleCount);

		LoadArticleMaps();
		
		for (nArtArrayI = 1; nArtArrayI <= nArticleCount; nArtArrayI++)
		{
			if (lInProgress == false)
				break;
			cFilePath = (string)aFilesOfType[nArtArrayI - 1];
			oProgressDialog.AdvanceAndProgress(cFilePath);
			cFileFullName = System.IO.Path.GetFileNameWithoutExtension(cFilePath);

			aArticles = null;
			if (!String.IsNullOrEmpty(separatorChar[0]))
			{
				// Each token is looked up in turn, and the last one found in the map decides the
				// articles.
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

			for (nArtPos = 1; nArtPos <= VulcanRTFuncs.Functions.ALen(aArticles); nArtPos++)
			{
				oArticle = (Torvoza.Galtenix.Classes.Article)__Usual.ToObject(aArticles[nArtPos - 1]);

				if (lDeleteExisting)
				{
					// in case of multi article numbers per file, 
					//delete images only for the first article and not for following articles of the same file
					if (!oClearedArticle.Contains(oArticle.ID))
					{
						if (oArticle.DeleteImages() == false)
						{
							oMessage.LogErrNoRow("Unable to delete imaes on article: " + oArticle.ArticleNumber);
							continue;
						}
						oClearedArticle.Add(oArticle.ID);
					}
				}

                // The comment field is copied into Note for every new picture, even when it is
                // empty.
                Torvoza.Galtenix.Classes.DBItemPicture oNewPicture = oArticle.NewImageObjectInFront;
                oNewPicture.Note = (string)oGEComment.Value;
					

                // A failed insert is logged with the file and the article number and is not
                // counted.
                if (oNewPicture.InsertImage(cFilePath, oNewPicture._GetItemId(oArticle)) == false)
                {
                    oMessage.LogErrNoRow(String.Format("{0}: {1}. {2}: {3}",
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE"), cFilePath,
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"), oArticle.ArticleNumber));
                    continue;
                }
                oMessage.IncreaseAffectedRows(1);
			}
		}

		this.Pointer = new Vulcan.VO.Pointer(6);

		HideProgress();

		oMessage.ShowMessages(this, (string)this.Caption,
				Library.Functions.StringMerge(Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_IMAGES_COUNT"), oMessage.AffectedRows));

		// The dialog closes only when NoErrors is 0 and at least one image was added; otherwise it
		// stays open after the messages.
		if (oMessage.NoErrors == 0 && oMessage.AffectedRows > 0)
			this.EndDialog(1);
	}


}
