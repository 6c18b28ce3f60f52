/*
 * Maps one row of the article table to an editable object and reads and writes its related
 * database data. Load fills the fields from a query row, and most property setters mark the object
 * dirty only when the value really differs. Save then sends one DELETE, INSERT or UPDATE depending
 * on the deleted, new and changed flags, and refreshes the change stamp through GetLastChanged.
 * TabWindowUpdatedByOtherUser compares the log against that stamp to notice edits made by others.
 * Other methods query related rows (files, images, sub-article and room occurrences, placement) or
 * call database functions that copy articles, specifications and sub-articles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Functions = Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class Article : DBItem
	{
		/// <summary>
		/// Id of the functional level, sent as level_id on save.
		/// </summary>
		protected int nArticleFuncLevelID;
		protected int nTenderLevelID;
		/// <summary>
		/// Id of the parent article; 0 means the article has no parent, which ParentArticle checks
		/// before lazy loading.
		/// </summary>
		protected int nParentId;
		
		/// <summary>
		/// Cached parent, filled on first read of ParentArticle and replaced or cleared by its
		/// setter.
		/// </summary>
		protected Article oParentArticle;
		/// <summary>
		/// Only reflects the has_docs column read by Load; files added later are not counted until
		/// the next load.
		/// </summary>
		public virtual bool HasDocs
		{
			get
			{
				return this.lHasDocs;
			}
		}
		protected string cArticleNumber = "";
		protected string cChildNumber = "";
		protected bool lToBeDrawn;
		
		protected string cPriceComment = "";
		protected string cPriceReference = "";
		protected string cResponsibility = "";
		
		protected string cBudgetGroup = "";
		
		protected string cNKKNGroup = "";
		protected string cNKKNGroupID = "";
		
		protected string cTenderLevel = "";
		protected string cNote = "";
		
		protected string cNKKNDescription = "";
		
		protected string cBimID = "";
		
		protected double nPrice = 0.0;
		protected bool lBIP;
		protected bool lHasIFCData;
		protected bool lHasDocs;
		
		protected DateTime oPriceDate;
		
		/// <summary>
		/// Cache for Placement; it stays null until the first successful placement query.
		/// </summary>
		protected __Array aPlacement;
		
		protected string cNS3420Code = "";
		protected string cNS3420Text = "";
		protected string cNS3420SubText = "";
		protected string cNS3420Version = "";
		protected int nNS3420PostNo;
		
		protected __Array aIfcElementTypes;

		protected OfferedArticle oOfferedArticle;
		
		/// <summary>
		/// Time of the latest log entry, as set by GetLastChanged; TabWindowUpdatedByOtherUser
		/// measures newer log entries against it.
		/// </summary>
		protected DateTime oChangedDateTime;

		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] a)
		{
			__Array aFiles;
			
			SQLQuery oQuery;
			
			string cQuery = "";
			// The first half selects this article's own files marked readonly false; the second
			// half selects files of its parents in article_children marked readonly true.
			cQuery = "((SELECT *, false as readonly FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id = ? ORDER BY document_name) UNION ";
			cQuery += "(SELECT *, true as readonly FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id=?))";
			// Sorting readonly descending puts inherited parent files before the article's own
			// files.
			cQuery += " ORDER BY readonly DESC)";
			
			FileServiceManager oFileServiceManager;
			oFileServiceManager = oProject.FileServiceManager;
			
			aFiles = new __Array(new __Usual[0]);
			
			// The same id fills both placeholders: the own-files article_id and the child_id
			// looked up in article_children.
			oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { nID, nID }), false);
			
			if (!oQuery.Success)
			{
				oQuery.Close();
			}
			
			while (!oQuery.EOF)
			{
				ArticleFile oFile;
				// The readonly column from the union is passed to each file so inherited files can
				// be told apart from own ones.
				oFile = new ArticleFile(oQuery.FieldGetByName("fileid"), new __Usual(this), new __Usual(oProject), oQuery.FieldGetByName("readonly"));
				oFile.Load(oQuery);
				// Every file gets the project's file service manager, the same one NewFile
				// attaches.
				oFile.FileServiceManager = oFileServiceManager;
				VulcanRTFuncs.Functions.AAdd(aFiles, new __Usual(oFile));
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			
			return aFiles;
		}
		
		public virtual string _BimID
		{
			get
			{
				return cBimID;
			}
			set
			{
				// Only a real change sets lHasChanged, so assigning the current value leaves the
				// object clean.
				if (cBimID != value)
				{
					lHasChanged = true;
					cBimID = value;
				}
			}
		}
		
		public virtual DateTime PriceDate
		{
			get
			{
				return oPriceDate;
			}
		}
		
		/// <summary>
		/// Returns true only when article_children holds a row with this article as parent and the
		/// given article as child; a null argument or a failed query gives false.
		/// </summary>
		public bool IsDescendant(Article oArticle)
		{
			bool lBool = false;
			SQLQuery oQuery;
			
			if (oArticle == null)
			{
				return false;
			}
			
			oQuery = new SQLQuery(oProject.Connection, "SELECT count(*) FROM article_children WHERE parent_id = ? and child_id = ?", new __Array(new __Usual[] { ID, oArticle.ID }));
			
			if (oQuery.Success)
			{
				lBool = oQuery.FieldGetIntByName("count") > 0;
			}
			
			return lBool;
		}
		
		/// <summary>
		/// Builds one SubArticleOccurrence per row of article_sub_article whose parent is this
		/// article, each wrapping a fully loaded Article read from the same row.
		/// </summary>
		public virtual __Array GetOccurrences(FieldQueryParts oQueryParts)
		{
			__Array aOccurrences;
			SQLQuery oQuery;
			SubArticleOccurrence oOccurrence;
			Article oArticle;
			
			aOccurrences = new __Array(new __Usual[0]);
			__Array aQueryParams = new __Array(new __Usual[0]);
			
			// The %1 and %2 markers are filled later with the localized yes and no words to build
			// quantity_calculate_string.
			string cSQL = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count , sub.quantity as quantity, sub.quantity_calculate, CASE WHEN sub.quantity_calculate IS TRUE THEN '%1' ELSE '%2' END AS quantity_calculate_string";
			
			// Optional extra select columns from the caller are added right after the fixed column
			// list.
			if (oQueryParts != null)
			{
				cSQL += oQueryParts.Select;
			}
			
			cSQL += " FROM article_sub_article sub, article a LEFT JOIN nkkn_group n ON (a.nkkn_group=n.code) ";
			
			if (oQueryParts != null)
			{
				cSQL += oQueryParts.Join;
				// The caller's join parameters become the start of the parameter list because
				// their placeholders come before the WHERE clause.
				aQueryParams = oQueryParts.JoinParams;
			}
			
			cSQL += " WHERE sub.parent_id=? AND sub.sub_id=a.article_id ORDER BY a.article_func_no";
			
			// The article id is appended last so it matches the sub.parent_id placeholder, which
			// follows any join placeholders.
			VulcanRTFuncs.Functions.AAdd(aQueryParams, nID);
			
			// Single quotes in the localized words are doubled so they stay valid inside the
			// quoted SQL literals of the CASE expression.
			oQuery = new SQLQuery(oProject.Connection, Functions.StringMergeArray(cSQL, new __Array(new __Usual[] { (Language.Language.GetLang("LANG_YES") ?? "").Replace("'", "''"), (Language.Language.GetLang("LANG_ANSWER_NO") ?? "").Replace("'", "''") })), aQueryParams);
			
			if (!oQuery.Success)
			{
				oQuery.Close();
				return new __Array(new __Usual[0]);
			}
			
			while (!oQuery.EOF)
			{
				// Passing the open query makes the new Article read its fields from the current
				// row instead of running its own query.
				oArticle = new Article(Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);
				oOccurrence = new SubArticleOccurrence(oArticle, this, null, oProject);
				oOccurrence.Quantity = Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
				oOccurrence.QuantityCalculate = Functions.FromDBToLogic(oQuery.FieldGetByName("quantity_calculate"));
				
				// Occurrences use permission level 2 on the sub-article's responsibility, while
				// Load uses level 1 for the article itself.
				oOccurrence.Editable = oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2);
				// Cleared after the setup assignments so a freshly read occurrence does not look
				// dirty.
				oOccurrence.HasChanged = false;
				VulcanRTFuncs.Functions.AAdd(aOccurrences, new __Usual(oOccurrence));
				
				if (oQueryParts != null)
				{
					// SelectAs and FieldCaches are parallel arrays: the n-th alias is read from
					// the row and stored under the n-th field cache.
					for (int n = 1; n <= VulcanRTFuncs.Functions.ALen(oQueryParts.SelectAs); n++)
					{
						oOccurrence.AddDynData((FieldCache)__Usual.ToObject(oQueryParts.FieldCaches.__GetElement(n - 1)), oQuery.FieldGetByName((string)oQueryParts.SelectAs.__GetElement(n - 1)));
					}
				}
				
				oQuery.Skip(1);
			}
			
			return aOccurrences;
		}
		
		public virtual string BimID
		{
			get
			{
				// Falls back to the article number when no BIM id is stored, so the value is empty
				// only if both are empty.
				return !VulcanRTFuncs.Functions.Empty(cBimID) ? cBimID : cArticleNumber;
			}
		}
		
		public virtual string NKKNDescription
		{
			get
			{
				return cNKKNDescription;
			}
		}
		
		/// <summary>
		/// Duplicates the article through the copy_article database function and loads the new row
		/// it returns; returns null if the call fails.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override DBRecord Copy(params __Usual[] a)
		{
			SQLQuery oQuery;
			Article oNewItem;
			
			oQuery = new SQLQuery(oProject.Connection, "SELECT copy_article(?)", new __Array(new __Usual[] { nID }), false);
			
			if (!oQuery.Success)
			{
				return null;
			}
			else
			{
				// The first column of the result is taken as the id of the new article.
				oNewItem = new Article(oQuery.FieldGetInt(1), oProject, null, true);
				return oNewItem;
			}
		}
		
		public virtual int ArticleFuncLevel
		{
			get
			{
				return nArticleFuncLevelID;
			}
			
			set
			{
				if (value != nArticleFuncLevelID)
				{
					lHasChanged = true;
					nArticleFuncLevelID = value;
				}
			}
		}
		
		/// <summary>
		/// Runs a fresh GetOccurrences query on every read and converts the result into a typed
		/// list; nothing is cached.
		/// </summary>
		public virtual List<SubArticleOccurrence> SubArticles
		{
			get
			{
				List<SubArticleOccurrence> aItems = new List<SubArticleOccurrence>();
				__Array aArray = GetOccurrences(null);
				for (int n = 1; n <= VulcanRTFuncs.Functions.ALen(aArray); n++)
				{
					aItems.Add((SubArticleOccurrence)__Usual.ToObject(aArray.__GetElement(n - 1)));
				}
				return aItems;
			}
		}
		
		public virtual string ArticleNumber
		{
			get
			{
				return cArticleNumber;
			}
			
			set
			{
				// Unlike most setters, this one does not set lHasChanged, and Save never writes
				// the article number; it is only read back from the database.
				cArticleNumber = value;
			}
		}
		
		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return oOfferedArticle;
			}
			set
			{
				oOfferedArticle = value;
			}
		}
		
		public virtual string TenderLevelText
		{
			get
			{
				return cTenderLevel;
			}
			
			set
			{
				if (cTenderLevel != value)
				{
					lHasChanged = true;
					cTenderLevel = value;
				}
			}
		}
		
		public virtual bool BIP
		{
			get
			{
				return lBIP;
			}
			
			set
			{
				if (lBIP != value)
				{
					lHasChanged = true;
					lBIP = value;
				}
			}
		}
		
		public virtual string NS3420Code
		{
			get
			{
				return cNS3420Code;
			}
			
			set
			{
				if (!(Functions.StrEquals(value, cNS3420Code)))
				{
					cNS3420Code = value;
					lHasChanged = true;
				}
			}
		}
		
		/// <summary>
		/// Lists inherited images from parent articles first, marked read-only, and then the
		/// article's own images, each group ordered by position and time.
		/// </summary>
		public override __Array Images
		{
			get
			{
				SQLQuery qryGetPictures;
				__Array aReturn = new __Array(new __Usual[0]);
				
				string cSQL = "";
				
				// Inherited rows get the localized from-parent label added to the uploader's name
				// so they can be recognized in lists.
				cSQL = "((SELECT id, time, username,last_name ||', '|| first_name || ' (" + Language.Language.GetLang("LANG_FROM_PARENT") + ")' as full_name, note, position, true as readonly FROM article_image ";
				cSQL += "LEFT JOIN users USING (username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id = ?) ORDER BY position, time)";
				
				cSQL += "UNION ";
				cSQL += "(SELECT id, time, username,last_name ||', '|| first_name as full_name, note, position, false as readonly FROM article_image ";
				cSQL += "LEFT JOIN users USING (username) WHERE article_id=? ORDER BY position, time)) ORDER BY readonly DESC, position, time ";
				// The first placeholder is the child_id for parent lookup and the second is this
				// article's own id; both are nID.
				qryGetPictures = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { nID, nID }), false);
				
				if (!qryGetPictures.Success)
				{
					qryGetPictures.Close();
				}
				
				while (!qryGetPictures.EOF)
				{
					ArticlePicture oPic;
					oPic = new ArticlePicture(oProject, qryGetPictures.FieldGetIntByName("id"), Functions.FormatDateTimeString(qryGetPictures.FieldGetDateTimeByName("time")), qryGetPictures.FieldGetStringByName("full_name"), qryGetPictures.FieldGetStringByName("note"), qryGetPictures.FieldGetIntByName("position"), qryGetPictures.FieldGetBoolByName("readonly"));
					VulcanRTFuncs.Functions.AAdd(aReturn, new __Usual(oPic));
					qryGetPictures.Skip(1);
				}
				
				qryGetPictures.Close();
				return aReturn;
			}
		}
		
		public virtual string BIPText
		{
			get
			{
				if (lBIP)
				{
					return Language.Language.GetLang("LANG_YES");
				}
				else
				{
					return Language.Language.GetLang("LANG_ANSWER_NO");
				}
			}
		}
		
		/// <summary>
		/// Returns a three-element array of parallel arrays: level names, level numbers and level
		/// values, one entry per structure level above the article ordered by depth.
		/// </summary>
		public virtual __Array Placement
		{
			get
			{
				SQLQuery oQry;
				// Once built, the placement is cached for the lifetime of the object, so later
				// structure changes are not seen.
				if (aPlacement != null)
				{
					return aPlacement;
				}
				
				oQry = new SQLQuery(oProject.Connection, "SELECT a.name AS name, b.no AS no, b.name AS value FROM article_func_structure_name a, article_func_structure b WHERE article_level_depth(b.level_id) = a.no AND levels_above_article(?, b.level_id) ORDER BY a.no", new __Array(new __Usual[] { nID }));
				
				// A failed query returns a new empty array without caching it, so the next read
				// queries again.
				if (!oQry.Success)
				{
					oQry.Close();
					return new __Array(new __Usual[0]);
				}
				
				__Array aNames = new __Array(new __Usual[0]);
				__Array aNo = new __Array(new __Usual[0]);
				__Array aValue = new __Array(new __Usual[0]);
				
				aPlacement = new __Array(new __Usual[0]);
				
				while (true)
				{
					if (!oQry.EOF)
					{
						VulcanRTFuncs.Functions.AAdd(aNames, Functions.FromDBToString(oQry.FieldGetByName("name")));
						VulcanRTFuncs.Functions.AAdd(aNo, Functions.FromDBToString(oQry.FieldGetByName("no")));
						VulcanRTFuncs.Functions.AAdd(aValue, Functions.FromDBToString(oQry.FieldGetByName("value")));
						oQry.Skip(1);
					}
					else
					{
						break;
					}
				}
				
				VulcanRTFuncs.Functions.AAdd(aPlacement, aNames);
				VulcanRTFuncs.Functions.AAdd(aPlacement, aNo);
				VulcanRTFuncs.Functions.AAdd(aPlacement, aValue);
				
				oQry.Close();
				
				return aPlacement;
			}
		}
		
		/// <summary>
		/// Writes the new tender group straight to the database instead of going through Save, so
		/// lHasChanged is not touched.
		/// </summary>
		public virtual bool ChangeTenderGroup(int n)
		{
			// Asking for the current tender group is treated as success without a database call.
			if (n != nTenderLevelID)
			{
				SQLQuery oQry;
				
				oQry = new SQLQuery(oProject.Connection, "UPDATE article SET tender_id=? WHERE article_id=?", new __Array(new __Usual[] { n, nID }), false);
				
				if (oQry.Success)
				{
					// The field is updated only after the UPDATE succeeds; the tender level text
					// keeps its old value until a reload.
					nTenderLevelID = n;
					oQry.Close();
					return true;
				}
				else
				{
					oQry.Close();
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		
		public virtual string BudgetGroup
		{
			get
			{
				return cBudgetGroup;
			}
			set
			{
				if (!Functions.StrEquals(cBudgetGroup, value))
				{
					lHasChanged = true;
					cBudgetGroup = value;
				}
			}
		}
		
		/// <summary>
		/// Returns a blank picture with id 0 and position 0 that is not yet stored.
		/// </summary>
		public override DBItemPicture NewImageObject
		{
			get
			{
				DBItemPicture oReturn;
				oReturn = new ArticlePicture(oProject, 0, "", "", "", 0, false);
				return oReturn;
			}
		}
		
		public virtual string NKKNGroupID
		{
			get
			{
				return cNKKNGroupID;
			}
			
			set
			{
				if (cNKKNGroupID != value)
				{
					lHasChanged = true;
					// The group name came from a join at load time, so it is cleared here and
					// stays empty until the article is loaded again.
					cNKKNGroup = "";
					cNKKNGroupID = value;
				}
			}
		}
		
		/// <summary>
		/// Copies the editable fields through the target's property setters, so the target is
		/// marked changed only where values differ, and its Responsibility setter also recomputes
		/// its Editable flag. The article number is not copied, and setting ParentArticle to a
		/// different parent clears the target's child number.
		/// </summary>
		public virtual void CopyCoreDataTo(Article oArticle)
		{
			oArticle.ArticleFuncLevel = nArticleFuncLevelID;
			oArticle.BIP = lBIP;
			oArticle.BudgetGroup = cBudgetGroup;
			oArticle.Name = cName;
			oArticle.NKKNGroupID = cNKKNGroupID;
			oArticle.Note = cNote;
			oArticle.NS3420Code = cNS3420Code;
			oArticle.NS3420PostNo = nNS3420PostNo;
			oArticle.NS3420SubText = cNS3420SubText;
			oArticle.NS3420Text = cNS3420Text;
			oArticle.NS3420Version = cNS3420Version;
			oArticle.Price = nPrice;
			oArticle.PriceComment = cPriceComment;
			oArticle.PriceReference = cPriceReference;
			oArticle.Responsibility = cResponsibility;
			oArticle.TenderLevel = nTenderLevelID;
			oArticle.ToBeDrawn = lToBeDrawn;
			oArticle._BimID = _BimID;
			oArticle.ParentArticle = ParentArticle;
		}
		
		/// <summary>
		/// The given id is passed first and this article's id second; CopySpecTo passes the same
		/// two ids in the opposite order.
		/// </summary>
		public virtual void CopySpecFrom(int nID)
		{
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "SELECT copy_article_spec(?,?)", new __Array(new __Usual[] { nID, this.nID }), false);
			if (oQuery.Success)
			{
				// The copy changes this article, so its last-changed user and time are read again.
				GetLastChanged();
			}
			oQuery.Close();
		}
		
		public virtual double Price
		{
			get
			{
				return nPrice;
			}
			
			set
			{
				if (nPrice != value)
				{
					lHasChanged = true;
					nPrice = value;
				}
			}
		}
		
		/// <summary>
		/// Fills every field from one row. With a null query it selects the row by nID and owns and
		/// closes that query; with a query passed in it reads the current row and leaves the query
		/// open for the caller. Returns false only when its own query fails or finds no row.
		/// </summary>
		public override bool Load(SQLQuery oQueryIn)
		{
			SQLQuery oQry;
			bool lCloseQuery = true;
			if (oQueryIn == null)
			{
				// GetOccurrences and LoadFromFuncNo select the same computed columns (nkkn_name,
				// nkkn_description, tender_level_name, has_docs, image_count), which this method
				// needs in any row it reads.
				oQry = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE article_id=?", new __Array(new __Usual[] { VulcanRTFuncs.Functions.Str(nID) }));
				
				if (!oQry.Success || oQry.EOF)
				{
					oQry.Close();
					return false;
				}
			}
			else
			{
				oQry = oQueryIn;
				lCloseQuery = false;
			}
			
			nArticleFuncLevelID = Functions.FromDBToInt(oQry.FieldGetByName("level_id"));
			cName = Functions.FromDBToString(oQry.FieldGetByName("name"));
			cCreatedBy = Functions.FromDBToString(oQry.FieldGetByName("created_by"));
			cCreated = Functions.FormatDateTimeString(oQry.FieldGetDateTimeByName("created"));
			cArticleNumber = Functions.FromDBToString(oQry.FieldGetByName("article_func_no"));
			cChildNumber = Functions.FromDBToString(oQry.FieldGetByName("child_number"));
			nParentId = Functions.FromDBToInt(oQry.FieldGetByName("parent_id"));
			nTenderLevelID = Functions.FromDBToInt(oQry.FieldGetByName("tender_id"));
			cNKKNGroupID = Functions.FromDBToString(oQry.FieldGetByName("nkkn_group"));
			cNKKNGroup = Functions.FromDBToString(oQry.FieldGetByName("nkkn_name"));
			cNKKNDescription = Functions.FromDBToString(oQry.FieldGetByName("nkkn_description"));
			// The price is passed through FloatFormat with 15 places and 2 decimals, so a stored
			// 12.345 is held at two decimals.
			nPrice = (double)VulcanRTFuncs.Functions.FloatFormat(Functions.FromDBToFloat(oQry.FieldGetByName("price")), 15, 2);
			oPriceDate = oQry.FieldGetDateTimeByName("price_date");
			cPriceComment = Functions.FromDBToString(oQry.FieldGetByName("price_comment"));
			cPriceReference = Functions.FromDBToString(oQry.FieldGetByName("price_reference"));
			cResponsibility = Functions.FromDBToString(oQry.FieldGetByName("responsibility"));
			lBIP = Functions.FromDBToLogic(oQry.FieldGetByName("bip"));
			cBudgetGroup = Functions.FromDBToString(oQry.FieldGetByName("budget_group"));
			cNote = Functions.FromDBToString(oQry.FieldGetByName("spesification_note"));
			cTenderLevel = Functions.FromDBToString(oQry.FieldGetByName("tender_level_name"));
			lToBeDrawn = Functions.FromDBToLogic(oQry.FieldGetByName("to_be_drawn"));
			cBimID = Functions.FromDBToString(oQry.FieldGetByName("bim_id"));
			lHasDocs = Functions.FromDBToLogic(oQry.FieldGetByName("has_docs"));
			nImageCount = (int)oQry.FieldGetByName("image_count");
			cNS3420Code = Functions.FromDBToString(oQry.FieldGetByName("ns3420_code"));
			cNS3420Text = Functions.FromDBToString(oQry.FieldGetByName("ns3420_text"));
			cNS3420Version = Functions.FromDBToString(oQry.FieldGetByName("ns3420_revision"));
			cNS3420SubText = Functions.FromDBToString(oQry.FieldGetByName("ns3420_sub_text"));
			nNS3420PostNo = Functions.FromDBToInt(oQry.FieldGetByName("ns3420_runno"));
			
			// Level 1 permission on the responsibility decides whether Save may update all columns
			// or only the specification note.
			Editable = oProject.User.HasResponsibilityPermission(cResponsibility, 1);
			
			if (lCloseQuery)
			{
				oQry.Close();
			}
			// Change info is cleared here; GetLastChanged fills it when it is called.
			cChanged = "";
			cChangedBy = "";

			return true;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile(params __Usual[] a)
		{
			FileServiceManager oFileServiceManager;
			oFileServiceManager = oProject.FileServiceManager;
			
			ArticleFile oFile;
			oFile = new ArticleFile(0, new __Usual(this), new __Usual(oProject));
			oFile.FileServiceManager = oFileServiceManager;
			
			return oFile;
		}
		
		public virtual void CopySpecTo(int nID)
		{
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "SELECT copy_article_spec(?,?)", new __Array(new __Usual[] { this.nID, nID }), false);
			oQuery.Close();
		}
		
		/// <summary>
		/// Appends a picture for each row of the given query to aImages. Each position is the
		/// stored position plus the running counter, which grows by one per row, and the counter
		/// after the last row is returned so a caller can pass it into the next call. The query is
		/// always closed.
		/// </summary>
		public virtual int GetImagesByQuery(SQLQuery oQuery, __Array aImages, int nCurrentPosition, bool lIsInherited)
		{
			if (!oQuery.Success)
			{
				oQuery.Close();
			}
			
			while (!oQuery.EOF)
			{
				ArticlePicture oPic;
				oPic = new ArticlePicture(oProject, oQuery.FieldGetIntByName("id"), Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time")), oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position") + nCurrentPosition, lIsInherited);
				VulcanRTFuncs.Functions.AAdd(aImages, new __Usual(oPic));
				nCurrentPosition++;
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			return nCurrentPosition;
		}
		
		public virtual void CopySubArticleFrom(int nID)
		{
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "SELECT copy_subarticle(?,?)", new __Array(new __Usual[] { nID, this.nID }), false);
			oQuery.Close();
		}
		
		public virtual void CopySubArticleTo(int nID)
		{
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "SELECT copy_subarticle(?,?)", new __Array(new __Usual[] { this.nID, nID }), false);
			oQuery.Close();
		}
		
		/// <summary>
		/// Makes a new, editable occurrence of the item inside oOccursIn with quantity calculation
		/// switched on; nothing is written to the database.
		/// </summary>
		public virtual ArticleOccurrence CreateOccurrence(DBItem oItem, Article oOccursIn, EquipmentListType oListType)
		{
			SubArticleOccurrence oOcc;
			oOcc = new SubArticleOccurrence(oItem, oOccursIn, oListType, oProject);
			oOcc.IsNew = true;
			oOcc.Editable = true;
			oOcc.QuantityCalculate = true;
			return oOcc;
		}
		
		/// <summary>
		/// Deletes every image row of this article in one statement and returns whether the
		/// statement succeeded.
		/// </summary>
		public virtual bool DeleteImages()
		{
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "DELETE FROM article_image WHERE article_id = ?", new __Array(new __Usual[] { this.ID }), false);
			bool lReturn;
			lReturn = oQuery.Success;
			oQuery.Close();
			return lReturn;
		}
		
		public virtual string NS3420SubText
		{
			get
			{
				return cNS3420SubText;
			}
			
			set
			{
				if (!(Functions.StrEquals(value, cNS3420SubText)))
				{
					cNS3420SubText = value;
					lHasChanged = true;
				}
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public override void GetLastChanged(params __Usual[] a)
		{
			SQLQuery oQry;
			
			// Reads the newest log_article entry by time for its user and time, together with the
			// stored price date.
			oQry = new SQLQuery(oProject.Connection, "SELECT article_id, price_date," +
				"   (SELECT username FROM log_article WHERE article_id=a.article_id ORDER BY time DESC LIMIT 1) AS username," +
				"   (SELECT time FROM log_article WHERE article_id=a.article_id ORDER BY time DESC LIMIT 1) AS time" +
				" FROM article a WHERE article_id=?", new __Array(new __Usual[] { nID }), false);
			if (!oQry.Success || oQry.EOF)
			{
				oQry.Close();
			}
			else
			{
				// This time becomes the baseline that TabWindowUpdatedByOtherUser compares newer
				// log entries against.
				oChangedDateTime = oQry.FieldGetDateTimeByName("time");
				cChanged = Functions.FormatDateTimeString(oChangedDateTime);
				cChangedBy = Functions.FromDBToString(oQry.FieldGetByName("username"));
				oPriceDate = oQry.FieldGetDateTimeByName("price_date");
				
				oQry.Close();
				
				// With no log entry the change info falls back to the creation info, and the
				// baseline time is parsed back from the formatted creation string.
				if (VulcanRTFuncs.Functions.Empty(cChanged))
				{
					if (!VulcanRTFuncs.Functions.Empty(cCreated))
					{
						oChangedDateTime = DateTime.Parse(cCreated);
					}
					cChanged = cCreated;
					cChangedBy = cCreatedBy;
				}
			}
		}
		
		public virtual bool HasIFCData
		{
			get
			{
				return lHasIFCData;
			}
			
			set
			{
				lHasIFCData = value;
			}
		}
		
		public virtual __Array IfcElementTypes
		{
			get
			{
				return aIfcElementTypes;
			}
			
			set
			{
				aIfcElementTypes = value;
			}
		}
		
		/// <summary>
		/// Lists the rooms where this article is purchased within a tender group, as
		/// RoomArticleOccurrence objects ordered by room function number.
		/// </summary>
		public virtual __Array OccurrencesInRoom(int nTenderGroupID, EquipmentListType oListType)
		{
			SQLQuery oQuery;
			string cSQL, cPurchaceQuery;
			
			__Array aParams;
			
			__Array aReturn;
			RoomArticleOccurrence oArticleOccurrence;
			Room oRoom;
			
			// Both purchase_occurrence calls add the project number; the list type id is inserted
			// only when a list type is given, so the parameter order always matches the
			// placeholders.
			if (!(oListType == null))
			{
				cPurchaceQuery = "purchase_occurrence('tender-group',?,?,?)";
				// The article id is last because it fills the ps.article_id placeholder in the
				// WHERE clause after the function arguments.
				aParams = new __Array(new __Usual[] { nTenderGroupID, oListType.Id, oProject.Number, nID });
			}
			else
			{
				cPurchaceQuery = "purchase_occurrence('tender-group',?,?)";
				aParams = new __Array(new __Usual[] { nTenderGroupID, oProject.Number, nID });
			}
			
			cSQL = "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, oa.article_id AS oa_id, ps.id as ps_id, ps.*, a.responsibility, sub_parent.article_func_no as sub_parent_article_func_no, tender.locked as tender_lock, swapped_article.article_func_no as swapped_article_func_no, ret.type as equipment_type_code " +
			"FROM " + cPurchaceQuery + " ps " +
			"JOIN room r ON (r.id=ps.room_id) " +
			"LEFT JOIN article a USING (article_id) " +
			"LEFT JOIN room_equipment_type ret ON (r.id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) " +
			"LEFT JOIN tender ON ps.tender_id=tender.tender_id " +
			"LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id)  " +
			"LEFT JOIN article sub_parent ON (ps.sub_article_parent_id = sub_parent.article_id) " +
			"LEFT JOIN article swapped_article ON (ps.original_article_id = swapped_article.article_id) " +
			"WHERE ps.article_id = ? " +
			"ORDER BY r.room_func_no ";
			
			oQuery = new SQLQuery(oProject.Connection, cSQL, aParams);
			
			if (!(oQuery.Success))
			{
				oQuery.Close();
				
				return new __Array(new __Usual[0]);
			}
			
			aReturn = new __Array(new __Usual[0]);
			
			while (!oQuery.EOF)
			{
				// The room is built from the current row without its own load, and its name and
				// numbers are then set from the joined columns.
				oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, false);
				oRoom.Name = Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				
				oArticleOccurrence = new RoomArticleOccurrence(this, oRoom, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), oProject);
				
				oArticleOccurrence.Load(oQuery);
				
				// A status of 2 is raised to 3 when an offered_article row exists for the same
				// article and tender.
				if (oArticleOccurrence.StatusIndex == 2 && oQuery.FieldGetByName("oa_id") != __Usual._NIL)
				{
					oArticleOccurrence.StatusIndex = 3;
				}
				
				// This runs after the status change, so only rows still at status 2 that have no
				// quantity_id are left out; a row raised to 3 is always kept.
				if (oQuery.FieldGetByName("quantity_id") == __Usual._NIL && oArticleOccurrence.StatusIndex == 2)
				{
					oQuery.Skip(1);
					continue;
				}
				
				VulcanRTFuncs.Functions.AAdd(aReturn, new __Usual(oArticleOccurrence));
				
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			
			return aReturn;
		}
		
		/// <summary>
		/// Editable starts as true; when lLoad is set, Load replaces it with the user's permission
		/// on the responsibility.
		/// </summary>
		public Article(int nId, Project oProject, SQLQuery oQuery, bool lLoad) : base(nId, oProject)
		{
			Editable = true;
			
			if (lLoad)
			{
				Load(oQuery);
			}
		}

		/// <summary>
		/// Creates an article without loading any data, with Editable set to true.
		/// </summary>
		public Article(int nId, Project oProject) : base(nId, oProject)
		{
			Editable = true;
		}

		public virtual string Note
		{
			get
			{
				return cNote;
			}
			
			set
			{
				if (!(Functions.StrEquals(cNote, value)))
				{
					lHasChanged = true;
					cNote = value;
				}
			}
		}

		/// <summary>
		/// Finds the article by its function number after trimming spaces and loads it; an empty
		/// number, a failed query, or zero or several matching rows give false.
		/// </summary>
		public virtual bool LoadFromFuncNo(string cFuncNo)
		{
			cFuncNo = VulcanRTFuncs.Functions.AllTrim(cFuncNo);
			
			if (cFuncNo.Length == 0)
			{
				return false;
			}
			
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE article_func_no=?", new __Array(new __Usual[] { cFuncNo }));
			
			if (!oQuery.Success)
			{
				oQuery.Close();
				return false;
			}
			
			if (oQuery.RowCount != 1)
			{
				oQuery.Close();
				return false;
			}
			
			// The id must be set before Load so the object refers to the row that was found.
			nID = (int)oQuery.FieldGetByName("article_id");
			
			bool lLoaded = Load(oQuery);
			
			// The object is marked clean and existing after loading, whatever flags it had before.
			lHasChanged = false;
			lNew = false;
			
			oQuery.Close();
			
			return lLoaded;
		}

		/// <summary>
		/// Reading this property at once shifts every stored image of the article one position
		/// later and returns an unsaved picture at position 1.
		/// </summary>
		public virtual DBItemPicture NewImageObjectInFront
		{
			get
			{
				DBItemPicture oItem;
				oItem = NewImageObject;
				oItem.Position = 1;
				SQLQuery oQuery;
				oQuery = new SQLQuery(oProject.Connection, "UPDATE article_image SET position = position + 1 WHERE article_id = ?", new __Array(new __Usual[] { this.ID }), false);
				oQuery.Close();
				return oItem;
			}
		}

		public virtual string NKKNGroup
		{
			get
			{
				return cNKKNGroup;
			}
		}

		public virtual string NS3420Version
		{
			get
			{
				return cNS3420Version;
			}
			
			set
			{
				if (!(Functions.StrEquals(value, cNS3420Version)))
				{
					cNS3420Version = value;
					lHasChanged = true;
				}
			}
		}

		public virtual int NS3420PostNo
		{
			get
			{
				return nNS3420PostNo;
			}
			
			set
			{
				if (nNS3420PostNo != value)
				{
					nNS3420PostNo = value;
					lHasChanged = true;
				}
			}
		}

		public virtual string NS3420Text
		{
			get
			{
				return cNS3420Text;
			}
			
			set
			{
				if (!(Functions.StrEquals(value, cNS3420Text)))
				{
					cNS3420Text = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Same list as GetOccurrences without extra query parts, queried again on every read.
		/// </summary>
		public override __Array Occurrences
		{
			get
			{
				__Array aOccurrences;
				aOccurrences = GetOccurrences(null);
				return aOccurrences;
			}
		}

		public virtual string PriceComment
		{
			get
			{
				return cPriceComment;
			}
			
			set
			{
				if (!(Functions.StrEquals(cPriceComment, value)))
				{
					lHasChanged = true;
					cPriceComment = value;
				}
			}
		}

		public virtual string PriceReference
		{
			get
			{
				return cPriceReference;
			}
			
			set
			{
				if (!(Functions.StrEquals(cPriceReference, value)))
				{
					lHasChanged = true;
					cPriceReference = value;
				}
			}
		}

		public virtual string Responsibility
		{
			get
			{
				return cResponsibility;
			}
			
			set
			{
				if (cResponsibility != value)
				{
					lHasChanged = true;
					cResponsibility = value;
					
					// A new responsibility also changes whether the current user may edit the
					// article, using permission level 1 as Load does.
					Editable = oProject.User.HasResponsibilityPermission(cResponsibility, 1);
				}
			}
		}

		/// <summary>
		/// Writes pending work chosen by flag priority: deleted first, then new, then changed; with
		/// none set nothing is sent. The three flags are cleared only when the chosen statement
		/// succeeds.
		/// </summary>
		public override bool Save()
		{
			SQLQuery oQry;
			bool lReturnValue = true;
			
			string cPart1, cPart3;
			
			// Column list, value array and flag array must stay in the same order and length; the
			// flag array is passed to SQLQuery alongside the values, one entry per column.
			cPart1 = "(tender_id, name, price, price_comment, price_reference, responsibility, budget_group, bip, nkkn_group, spesification_note, to_be_drawn, ns3420_code, ns3420_text, ns3420_revision, ns3420_sub_text, ns3420_runno, level_id, bim_id, parent_id, child_number)";
			
			__Array aPart2 = new __Array(new __Usual[] { nTenderLevelID, cName, Price, PriceComment, PriceReference, Responsibility, cBudgetGroup, lBIP, cNKKNGroupID, cNote, lToBeDrawn, cNS3420Code, cNS3420Text, cNS3420Version, cNS3420SubText, nNS3420PostNo, nArticleFuncLevelID, cBimID, nParentId, cChildNumber });
			
			__Array aPart3 = new __Array(new __Usual[] { true, true, false, true, true, true, true, true, true, true, false, true, true, true, true, true, false, true, true, true });
			
			// One placeholder per flag: with 20 entries this gives 19 copies of "?, " and a final
			// "?", so 20 placeholders in all.
			cPart3 = "(" + string.Concat(Enumerable.Repeat("?, ", (int)VulcanRTFuncs.Functions.ALen(aPart3) - 1)) + "?)";
			
			if (lDeleted)
			{
				cPart1 = "DELETE FROM article WHERE article_id=?";
				oQry = new SQLQuery(oProject.Connection, cPart1, new __Array(new __Usual[] { nID }));
				lReturnValue = oQry.Success;
				oQry.Close();
				
				// A failed delete clears the delete flag and returns false, so the object is
				// treated as not deleted.
				if (!(lReturnValue))
				{
					lDeleted = false;
					return false;
				}
			}
			else if (lNew)
			{
				// RETURNING gives back the new id, article number and child number, which the
				// database fills in on insert.
				cPart1 = string.Format("INSERT INTO article {0} VALUES {1} RETURNING article_id, article_func_no, child_number", cPart1, cPart3);
				oQry = new SQLQuery(oProject.Connection, cPart1, aPart2, aPart3);
				
				if (!oQry.Success)
				{
					oQry.Close();
					return false;
				}
				
				nID = (int)oQry.FieldGetByName("article_id");
				cArticleNumber = Functions.FromDBToString(oQry.FieldGetByName("article_func_no"));
				cChildNumber = Functions.FromDBToString(oQry.FieldGetByName("child_number"));
				oQry.Close();
				
				GetLastChanged();
			}
			else if (lHasChanged)
			{
				// Without edit permission the update is narrowed to the specification note column
				// only.
				if (!Editable)
				{
					cPart1 = "(spesification_note)";
					aPart2 = new __Array(new __Usual[] { cNote });
					aPart3 = new __Array(new __Usual[] { true });
					cPart3 = "(?)";
				}
				
				// Uses the row form SET (columns) = (values); the id and a matching false flag are
				// appended for the WHERE placeholder.
				cPart1 = string.Format("UPDATE article SET {0} = {1} WHERE article_id = ? RETURNING article_func_no, child_number", cPart1, cPart3);
				VulcanRTFuncs.Functions.AAdd(aPart2, ID);
				VulcanRTFuncs.Functions.AAdd(aPart3, false);
				
				oQry = new SQLQuery(oProject.Connection, cPart1, aPart2, aPart3);
				
				if (!oQry.Success)
				{
					oQry.Close();
					return false;
				}
				
				// The article number and child number are read back because the database may set
				// them during the update.
				if (!oQry.EOF)
				{
					cArticleNumber = Functions.FromDBToString(oQry.FieldGetByName("article_func_no"));
					cChildNumber = Functions.FromDBToString(oQry.FieldGetByName("child_number"));
				}
				oQry.Close();
				
				GetLastChanged();
			}
			lNew = false;
			lHasChanged = false;
			lDeleted = false;
			return lReturnValue;
		}

		/// <summary>
		/// Returns the user name from the newest log entry when that entry is later than the time
		/// last read by GetLastChanged, and an empty string otherwise.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override string TabWindowUpdatedByOtherUser(params __Usual[] a)
		{
			SQLQuery oQry;
			oQry = new SQLQuery(this.Project.Connection, "SELECT username, time FROM log_article WHERE article_id = ? ORDER BY time DESC LIMIT 1", new __Array(new __Usual[] { nID }));
			
			if (!oQry.Success)
			{
				oQry.Close();
				return "";
			}
			
			string cLastChanged = "";
			// With no log rows this stays at the default DateTime, which is not later than any
			// stored time, so an empty string is returned.
			DateTime oLastChanged = default(DateTime);
			
			if (!(oQry.EOF))
			{
				oLastChanged = oQry.FieldGetDateTimeByName("time");
				cLastChanged = Functions.FromDBToString(oQry.FieldGetByName("username"));
			}
			oQry.Close();
			
			if (oLastChanged > oChangedDateTime)
			{
				return cLastChanged;
			}
			else
			{
				return "";
			}
		}

		public virtual int TenderLevel
		{
			get
			{
				return nTenderLevelID;
			}
			
			set
			{
				if (nTenderLevelID != value)
				{
					lHasChanged = true;
					nTenderLevelID = value;
				}
			}
		}

		public virtual bool ToBeDrawn
		{
			get
			{
				return lToBeDrawn;
			}
			
			set
			{
				if (lToBeDrawn != value)
				{
					lHasChanged = true;
					lToBeDrawn = value;
				}
			}
		}

		public virtual string ToBeDrawnText
		{
			get
			{
				if (lToBeDrawn)
				{
					return Language.Language.GetLang("LANG_YES");
				}
				else
				{
					return Language.Language.GetLang("LANG_ANSWER_NO");
				}
			}
		}

		public virtual string ChildNumber
		{
			get
			{
				return cChildNumber;
			}
			
			set
			{
				if (cChildNumber != value)
				{
					lHasChanged = true;
					cChildNumber = value;
				}
			}
		}

		/// <summary>
		/// Counts articles whose parent_id is this article; a failed query gives 0.
		/// </summary>
		public virtual int ChildArticlesCount
		{
			get
			{
				int nChildren = 0;
				
				SQLQuery oQuery;
				oQuery = new SQLQuery(oProject.Connection, "SELECT count(*) AS children_count FROM article WHERE parent_id = ?", new __Array(new __Usual[] { this.ID }), false);
				if (oQuery.Success)
				{
					nChildren = oQuery.FieldGetIntByName("children_count");
				}
				oQuery.Close();
				return nChildren;
			}
		}

		public virtual Article ParentArticle
		{
			get
			{
				// A parent id of 0 means no parent; otherwise the parent is loaded once from the
				// database and cached.
				if (nParentId == 0)
				{
					return null;
				}
				else
				{
					if (oParentArticle == null)
					{
						oParentArticle = new Article(nParentId, oProject, null, true);
					}
					return oParentArticle;
				}
			}
			
			set
			{
				// Clearing a parent resets the id, the cache and the child number, and marks the
				// article changed only if it had a parent.
				if (value == null)
				{
					if (nParentId != 0)
					{
						nParentId = 0;
						oParentArticle = null;
						cChildNumber = string.Empty;
						lHasChanged = true;
					}
				}
				else
				{
					if (!(value == null))
					{
						// Setting a different parent clears the child number, so Save sends an
						// empty child_number and the value read back from the database replaces
						// it.
						if (nParentId != value.ID)
						{
							nParentId = value.ID;
							oParentArticle = value;
							cChildNumber = string.Empty;
							lHasChanged = true;
						}
					}
				}
			}
		}
	}
}
