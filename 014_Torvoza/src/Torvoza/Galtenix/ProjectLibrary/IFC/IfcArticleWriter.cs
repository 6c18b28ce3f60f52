/*
 * Selects article rows from the project database with SQL and passes them to
 * _UpdateModelUsingQueryFunction, which writes them into an IFC model on an EDM connection.
 * Articles can be chosen either by an explicit list or by article levels. The public entry points
 * lead into _DoIfcSync or _IfcSyncArticles, which write the article rows through
 * _IfcSyncArticleCore and then refresh each article's specification data. The export methods open
 * a temporary model, sync into it, download it to a file and close it in a finally block. The sync
 * methods write into the project's EDM model instead. UpdateArticles and UpdateArticleSpec form a
 * separate path, narrowed by the array stored through LimitToArticles.
 */
using System;
using System.Linq;
using Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
#pragma warning disable 1591
	public class IfcArticleWriter : IFCWriter
	{
		/// <summary>
		/// Set through LimitToArticles. When it is non-empty, UpdateArticles is narrowed to the
		/// elements' Id values and UpdateArticleSpec to these objects, so each element must expose
		/// Id and be an Article.
		/// </summary>
		protected __Array aLimitToArticles;

		public virtual Boolean _DoIfcSync(__Array aArticleLevels,__Array aOnlyArticles,	EDMIConnection oEDMIConnection,	Boolean lOnlyToBeDrawnArticles)
		{
			 ProgressBarDialog oProgress;

			// The connection must exist and have a query object; otherwise an error box is shown
			// and nothing is synced.
			if (Functions.Empty( (object) oEDMIConnection) || Functions.Empty( (object) oEDMIConnection.Query))
			{
				((TextBox)new ErrorBox(__Usual._NIL , (__Usual) "Not connected to EDM")).Show( ) ;
				return false;
			}

			// At least one array must be non-empty; when aOnlyArticles is non-empty,
			// aArticleLevels is ignored entirely.
			if (Functions.Empty( (__Usual) aArticleLevels) && Functions.Empty( (__Usual) aOnlyArticles))
			{
				global::Library.Functions.DebugOutput( (__Usual) "ERROR: must give at least one article or level");
				return false;
			}


			// The progress range has one unit for the project update plus two per _IfcSyncArticles
			// call. Example: three levels give 1 + 3*2 = 7, and an article list gives 1 + 2 = 3.
			int nMaximum = 1;
			if (!Functions.Empty((__Usual) aOnlyArticles))
			{
				nMaximum += 2;
			}
			else
			{
				nMaximum += (int)Functions.ALen((__Usual) aArticleLevels) * 2;	// use alen or else we might have null entries
			}

			ProgressBarDialog _Progress = new ProgressBarDialog( (__Usual)__Usual._NIL) { 
				Icon = new Icon( (__Usual) new Resource_IDT_HOUR_GLASS( ) , (__Usual)__Usual._NIL , (__Usual) 16 , (__Usual) 16 ) };
			oProgress = _Progress;
			oProgress.Show( (__Usual) 3);
			oProgress.Range = new Range( (__Usual) 0 , (__Usual) nMaximum );
			oProgress.UnitSize = 1;

			// step one, update project object
			oProgress.AdvanceAndProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"));
			// The project object is updated before any article is written; if that fails, the
			// dialog is closed and the sync is aborted.
			if (!_UpdateProject( false ))
			{
				oProgress.EndDialog( (__Usual) 0);
				return false;
			}


			if (!Functions.Empty( (__Usual) aOnlyArticles))
			{
				if (!_IfcSyncArticles(aOnlyArticles,null ,lOnlyToBeDrawnArticles,oProgress))
				{
					oProgress.EndDialog( (__Usual) 0);
					return false;
				}

			}
			else
			{
				// Levels are synced in array order, and the first failing level ends the whole
				// run.
				int i, FORLIMIT = (int) Functions.ALen( (__Usual) aArticleLevels);
				for( i = 1 ; i <= FORLIMIT ; i ++ )
				{
					if (!_IfcSyncArticles(null , (ArticleLevel) __Usual.ToObject(aArticleLevels[i - 1]), lOnlyToBeDrawnArticles,oProgress))
					{
						oProgress.EndDialog( (__Usual) 0);
						return false;
					}
				}
			}

			// EndDialog gets 1 on success and 0 on every failure path.
			oProgress.EndDialog( (__Usual) 1);

			return true;
		}

		/// <summary>
		/// Builds the article SELECT for the query function UpdateOrCreateIfcFurnitureTypes. The
		/// NKKN and NS3420 columns are added only when the project shows them, so the column set
		/// varies per project. The caller's clause is prefixed with WHERE only when it is
		/// non-empty, and it must hold exactly as many ? placeholders as aWhereParams has values.
		/// </summary>
		public virtual Boolean _IfcSyncArticleCore(String cLimitWhereClause, __Array aWhereParams)
		{
			 Boolean lResult;
			 string cSQL = "";

			cSQL = "SELECT article_func_no,name,price,price_date,price_comment,price_reference,responsibility,";
			if (oProject.IsShowNKKN)
			{
				cSQL += "nkkn_group,";
			}

			cSQL += "COALESCE(bip,FALSE) as bip,budget_group,spesification_note,to_be_drawn,";
			if (oProject.IsShowNS3420ForArticle)
			{
				cSQL += "ns3420_code,ns3420_revision,ns3420_text,ns3420_sub_text,ns3420_runno, ";
			}

			// bim_id falls back to article_func_no when it is null, just as bip falls back to
			// FALSE.
			cSQL += "COALESCE(bim_id, article_func_no) as bim_id FROM article a ";
			if (!Functions.Empty( (__Usual) cLimitWhereClause))
			{
				cSQL += "WHERE " + cLimitWhereClause;
			}
		
			cSQL += "ORDER BY article_func_no";

			lResult = _UpdateModelUsingQueryFunction( cSQL ,aWhereParams, "galteNix.galteNix_article",  new __Array( ) , "UpdateOrCreateIfcFurnitureTypes" );
			return lResult;
		}

		/// <summary>
		/// Narrows the article set, writes the article rows through _IfcSyncArticleCore, then
		/// refreshes specification data for each article in the set. With a level, the incoming
		/// aArticles is replaced by the level's articles loaded from the database; otherwise
		/// aArticles supplies the ids. Returns false at the first failing step.
		/// </summary>
		public virtual Boolean _IfcSyncArticles(__Array aArticles, ArticleLevel oArticleLevel, Boolean lOnlyToBeDrawnArticles, ProgressBarDialog oProgress)
		{
			 string cLimitWhereClause = "";
			 SQLQuery oSQL;
			 __Array aWhereParams = new __Array();
			 cLimitWhereClause = "";
			// This filter is shared by the level path and the list path.
			if (lOnlyToBeDrawnArticles)
			{
				cLimitWhereClause += " to_be_drawn IS TRUE ";
			}

			aWhereParams = new __Array();
			if (!Functions.Empty( (object) oArticleLevel))
			{
				if (cLimitWhereClause.Length > 0)
				{
					cLimitWhereClause +=  " AND ";
				}

				// The level ID added below fills this placeholder. The separate query that follows
				// loads the same rows, with the same level and to_be_drawn filter, as Article
				// objects, so the spec update covers exactly the synced articles.
				cLimitWhereClause += " a.level_id = ? ";
				Functions.AAdd(aWhereParams, (__Usual) oArticleLevel.ID ) ;
				aArticles = new __Array();
			  string cTempQuery = "";
			  cTempQuery = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  WHERE a.level_id=? ";
				if (lOnlyToBeDrawnArticles)
				{
					cTempQuery += " AND to_be_drawn IS TRUE ";
				}

				cTempQuery += " ORDER BY article_func_no ";
				oSQL = new SQLQuery( oProject.Connection, cTempQuery, new __Array((__Usual) oArticleLevel.ID), (__Usual) false);
		    if (!oSQL.Success)
			  {
				  oSQL.Close( );
				  return false;
			  }

				while (!oSQL.EOF)
				{
					Article _Article;
					int _ID = (int)oSQL.FieldGetByName( "article_id" );

					_Article = new Torvoza.Galtenix.Classes.Article(_ID, oProject, oSQL, true);
					Functions.AAdd(aArticles, new __Usual(_Article));
					oSQL.Skip( 1);
				}
				oSQL.Close( );
			}
			else
			{
				if (cLimitWhereClause.Length > 0)
				{
					cLimitWhereClause +=  " AND ";
				}

				// One placeholder per article. Example: three articles give "(a.article_id=?  OR
				// a.article_id=? OR a.article_id=?)", and AddIdBlock appends their three Id values
				// in array order to match.
				cLimitWhereClause += " (a.article_id=? " + Functions.Replicate(" OR a.article_id=?", Functions.ALen((__Usual) aArticles) - 1) + ")";
				Functions.AEval(aArticles, new AddIdBlock(aWhereParams));
			}


			uint nCount = Functions.ALen((__Usual) aArticles);

			// A level with no articles only advances the progress by its two reserved units and
			// counts as success. Without a progress dialog, an empty set still goes on to the core
			// sync.
			if (nCount <= 0 && !Functions.Empty( (__Usual) oProgress))
			{
				oProgress.Position = oProgress.Position + 2;
				return true;
			}
				
			if (!_IfcSyncArticleCore(cLimitWhereClause,aWhereParams))
			{
				return false;
			}

			if (!Functions.Empty( (__Usual) oProgress))
			{
				oProgress.AdvanceAndProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_SPESIFICATION"));
			}

			__Array _Flags = new __Array();
			// The deletion flags are fetched once and reused for every article.
			_Flags = this._GetSpecFlagsToDelete("article");
			for (uint _a = 1; _a <= nCount; _a++)
			{
				Article oArticle = (Article)(__Usual.ToObject(aArticles[((int)_a) - 1]));
				// Spec data is keyed by the article's ID and BimID, and the loop stops at the
				// first failure.
				if (!_UpdateSpecData("article", _Flags, (__Usual) oArticle.ID, (__Usual) oArticle.BimID, false))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Write-only; the stored array applies to UpdateArticles and UpdateArticleSpec until it is
		/// set again.
		/// </summary>
		public virtual __Array LimitToArticles
		{
			set
			{
				aLimitToArticles = value;
			}
		}

		/// <summary>
		/// Writes the given articles, including ones not marked to be drawn, into a temporary model
		/// and downloads it to cFilePath, as XML when lAsXML is set. Errors from opening, syncing
		/// or closing are shown in message boxes and lead to false.
		/// </summary>
		public virtual Boolean ExportArticles(__Array aArticles, string cFilePath, Boolean lAsXML)
		{
			 EDMTempConnectionManager oManager = new EDMTempConnectionManager(oProject);
      // oConnection is the project's own connection until the temporary model is open: cleared
      // here, so that when opening throws the emptiness check below stops the export.
      oConnection = null;
      try
      {
        oConnection = oManager.OpenTemporaryModel();
      }
      catch (EdmManagerException e)
      {
        global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
      }
      catch (Torvoza.Galtenix.Library.EdmException e)
      {
        global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
      }

			if (Functions.Empty((object)oConnection))
				return false;

			try
			{
				// The temporary connection is what _DoIfcSync checks before syncing.
				if (!_DoIfcSync(null, aArticles, oConnection, false))
					return false;

				if (!oManager.DownloadTemporaryModelToFile(cFilePath, lAsXML))
					return false;

				return true;
			}
      catch (EdmManagerException e)
      {
        global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
      }
      catch (Torvoza.Galtenix.Library.EdmException e)
      {
        global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
      }
      finally
			{
        try
        {
          oManager.CloseTemporaryModel();
        }
        catch (EdmManagerException e)
        {
          global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
        }
        catch (Torvoza.Galtenix.Library.EdmException e)
        {
          global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
        }
			}
			// Reached only after one of the caught EDM exceptions has been reported.
			return false;
		}

		/// <summary>
		/// Works like ExportArticles, but exports the level together with all its ARTICLELEVEL
		/// descendants. An empty level returns false before any model is opened.
		/// </summary>
		public virtual Boolean ExportLevel(ArticleLevel oArticleLevel, string cFilePath, Boolean lAsXML)
		{
			 EDMTempConnectionManager oManager = new EDMTempConnectionManager(oProject);
			 __Array aLevels;
			if (Functions.Empty( (object) oArticleLevel))
				return false;

			aLevels = new __Array();
			Functions.AAdd(aLevels, new __Usual(oArticleLevel));

			// aLevels starts with the level itself, so it is synced first, followed by the
			// children appended here.
			oArticleLevel.RecursiveGetChildrenLevelsOfType(aLevels, new __Symbol("ARTICLELEVEL"));
			oConnection = null;
			try
			{
				oConnection = oManager.OpenTemporaryModel();
			}
			catch (EdmManagerException e)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
			}
			catch (Torvoza.Galtenix.Library.EdmException e)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
			}

			if (Functions.Empty((object)oConnection))
				return false;

			try
			{
				if (!_DoIfcSync(aLevels, null, oConnection, false))
					return false;

				if (!oManager.DownloadTemporaryModelToFile(cFilePath, lAsXML))
					return false;

				return true;
			}
			catch (EdmManagerException e)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
			}
			catch (Torvoza.Galtenix.Library.EdmException e)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
			}
			finally
			{
				try
				{
					oManager.CloseTemporaryModel();
				}
				catch (EdmManagerException e)
				{
					global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
				}
				catch (Torvoza.Galtenix.Library.EdmException e)
				{
					global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), e.Message);
				}
			}
			return false;
		}

		/// <summary>
		/// Syncs the level and its ARTICLELEVEL descendants into the project's EDM model, limited
		/// to articles to be drawn.
		/// </summary>
		public virtual Boolean IfcSyncLevel(ArticleLevel oArticleLevel)
		{
			 __Array aLevels;
			if (Functions.Empty( (object) oArticleLevel))
				return false;

			// all child levels
			aLevels = new __Array();
			Functions.AAdd(aLevels, new __Usual(oArticleLevel));

			oArticleLevel.RecursiveGetChildrenLevelsOfType(aLevels, new __Symbol("ARTICLELEVEL"));

			return _DoIfcSync(aLevels,null, oProject.EDM, true);
		}

		/// <summary>
		/// Syncs the given articles into the project's EDM model, limited to articles to be drawn.
		/// </summary>
		public virtual Boolean IfcSyncArticles(__Array aArticles)
		{
			return _DoIfcSync(null, aArticles, oProject.EDM,true);
		}
		public IfcArticleWriter(Torvoza.Galtenix.Classes.Project oProject) : base(oProject)
		{}
		public virtual Boolean LinkElementTypeAndArticle(IfcElementType oElementType, Article oArticle, Boolean lNewArticle)
		{
			// this function links an existing article and an IfcElementType:
			// it writes the article's article number to the element type's attribute connected to ArticleNumber,
			// and adds the element type to the article's list of IfcElementTypes

			IfcConfiguration oConfig = oConnection.Configuration;

			if (Functions.Empty( (object) oElementType))
			{
				global::Library.Functions.DebugOutput( (__Usual) "ERROR: unable to sync - empty element type");
				return false;
			}


			if (Functions.Empty( (object) oArticle))
			{
				global::Library.Functions.DebugOutput( (__Usual) "ERROR: Unable to sync - empty article");
				return false;
			}


				// sync selected ifcelementtype with selected article - if elementtype has a linked 'articlenumber' attribute

			 IfcConfigurationAttribute cArticleNumberAttribute;
			cArticleNumberAttribute = oConfig.GetAttribute("IfcElementType", "ArticleNumber");

			if (Functions.Empty( (object) cArticleNumberAttribute))
			{
				((TextBox)new ErrorBox(__Usual._NIL , (__Usual) global::Library.Functions.StringMergeArray(Torvoza.Galtenix.Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new __Array((__Usual) "IfcElementType", (__Usual) "ArticleNumber", (__Usual) oConfig.Name)))).Show( ) ;

				return false;
			}

			// A select statement containing a dot is rejected with an error box; only a plain
			// statement is used as the attribute name to write.
			if (Functions.InStr(".", cArticleNumberAttribute.SelectStatement))
			{
				((TextBox)new ErrorBox(__Usual._NIL , (__Usual) "Could not write to a complex EDM expression.")).Show( ) ;

				return false;
			}

			this.SetAttributeValue(oElementType.ID, cArticleNumberAttribute.SelectStatement, (__Usual) oArticle.ArticleNumber);

			// make sure we also link this article to the element type - otherwise we will get confusing results
			oArticle.Load( (SQLQuery) null);

			if (Functions.Empty( (__Usual) oArticle.IfcElementTypes))
			{
				oArticle.IfcElementTypes = new __Array( new __Usual(oElementType) );
			}
			else
			{
				Functions.AAdd( oArticle.IfcElementTypes, new __Usual(oElementType));
			}


			oElementType.Article = oArticle;
			// The element type is saved with !lNewArticle, then the article is saved. Load is
			// called before the list is extended and again after saving, so the final sync reads
			// the saved article.
			oElementType._Save(!lNewArticle );
			oArticle.Save( );

			oArticle.Load( (SQLQuery) null);

			// finally sync specification

			return _IfcSyncArticles(new __Array( new __Usual(oArticle)),null,false, (ProgressBarDialog) null);
		}


		/// <summary>
		/// Writes to-be-drawn article rows to the model with a fixed column list. Unlike
		/// _IfcSyncArticleCore, the NKKN and NS3420 columns are always included and there is no
		/// bim_id column. The rows are narrowed to the Id values of aLimitToArticles when that
		/// array is non-empty.
		/// </summary>
		public virtual Boolean UpdateArticles(params __Usual[] a) 
		{
			 string cSQL = "";
			 Boolean lResult;
			 __Array aQueryParams;

			cSQL = "SELECT article_func_no,name,price,price_date,price_comment,price_reference,responsibility,nkkn_group,bip,budget_group,spesification_note,to_be_drawn,ns3420_code,ns3420_revision,ns3420_text,ns3420_sub_text,ns3420_runno FROM article ";

			// always limit to shown articles
			cSQL += " WHERE to_be_drawn IS TRUE ";

			aQueryParams = new __Array();
			uint aLimitLen = Functions.ALen((__Usual) aLimitToArticles);
			if (aLimitLen  > 0)
			{
				// Example: two limited articles give "(article_id=?  OR article_id=?)", with their
				// two Id values as parameters.
				cSQL += " AND (article_id=? " + Functions.Replicate(" OR article_id=?", aLimitLen  - 1) + ")";
				Functions.AEval(aLimitToArticles, new AddIdBlock(aQueryParams));
			}

			cSQL += " ORDER BY article_func_no";
			lResult = _UpdateModelUsingQueryFunction( cSQL ,aQueryParams, "galteNix.galteNix_article",  new __Array( ) , "UpdateOrCreateIfcFurnitureTypes" );
			return lResult;
		}



		/// <summary>
		/// Refreshes specification data for articles to be drawn, taken from aLimitToArticles when
		/// it is non-empty and otherwise from every to-be-drawn article in the database. The
		/// individual _UpdateSpecData results are not checked, so the method returns false only
		/// when the article query fails.
		/// </summary>
		public virtual Boolean UpdateArticleSpec(params __Usual[] a) 
		{
			 SQLQuery oSQL;
      int nId;
      string cBimId;

			__Array _Flags = new __Array();
      _Flags = this._GetSpecFlagsToDelete("article");
			
     if (!Functions.Empty( (__Usual) aLimitToArticles) )
			{
				uint nCount = Functions.ALen((__Usual) aLimitToArticles);
				for (uint _x = 1; _x <= nCount; _x++)
				{
					Article oArticle = (Article)(__Usual.ToObject(aLimitToArticles[((int)_x) - 1]));
					// Limited articles not marked ToBeDrawn are skipped, matching the to_be_drawn
					// filter of the database path.
					if (oArticle.ToBeDrawn)
					{
						_UpdateSpecData("article" ,_Flags, (__Usual) oArticle.ID, (__Usual) oArticle.BimID, false);
					}
				}
				return true;
			}


			string cSQL = "";
			// bimid falls back to article_func_no, the same fallback _IfcSyncArticleCore writes as
			// bim_id, so the spec data is keyed like the synced rows.
			cSQL = "select a.article_id, a.article_func_no, COALESCE(a.bim_id, a.article_func_no) AS bimid, a.name" +
        " FROM article a WHERE to_be_drawn IS TRUE ORDER BY article_func_no";

			// always only export articles that are shown to ifc
			oSQL = new SQLQuery( oProject.Connection, cSQL,  new __Array( ) , (__Usual) false);
			if (!oSQL.Success)
			{
				oSQL.Close( );
				return false;
			}

			while (!oSQL.EOF)
			{
        nId = global::Library.Functions.FromDBToInt(oSQL.FieldGetByName("article_id"));
        cBimId = (string)oSQL.FieldGetByName("bimid");

				global::Library.Functions.DebugOutput((__Usual) "Updating article spec for id: " , (__Usual) nId , (__Usual) " - ", (__Usual) cBimId );
        _UpdateSpecData("article", _Flags, (__Usual) nId, (__Usual) cBimId, false);
				oSQL.Skip( 1);
			}
			oSQL.Close( );

			return true;
		}

		/// <summary>
		/// Codeblock for AEval: it reads the Id instance variable of each element and appends it to
		/// the target array, so the query parameters follow the order of the ? placeholders.
		/// </summary>
		private sealed class AddIdBlock : Codeblock
		{
			private __Array aTarget;

			internal AddIdBlock(__Array aTarget) : base(1)
			{
				this.aTarget = aTarget;
			}

			public override __Usual Eval(params __Usual[] a)
			{
				return Functions.AAdd(aTarget, Functions.IVarGet(__Usual.ToObject(Codeblock._BlockArg(a, 0)), "Id"));
			}
		}

	}
#pragma warning restore 1591
}
