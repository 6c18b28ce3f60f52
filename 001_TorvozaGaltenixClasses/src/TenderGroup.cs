/*
 * Represents one node of a project's tender-group tree, stored in the article_tender_structure
 * table. A one-letter type code drives the context menu, type text, tree icon and which moves are
 * allowed. Load fills the fields from a row, fetching it by nID when no query is passed. Save
 * writes the fields back as an insert, delete or update, chosen by the lNew, lDeleted and
 * lHasChanged flags that the setters raise. Other getters run their own queries on the project
 * connection to list attached files, suppliers with contacts, and per-article purchase occurrences
 * with a derived status.
 */
using System;
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	using Language = Torvoza.Galtenix.Language.Language;
	using Functions = global::Library.Functions;
	using RT = VulcanRTFuncs.Functions;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto) ]                         
	public class TenderGroup : 	LevelItem 	
	{
	/// <summary>
	/// The Clipper-style arguments are passed unchanged to the base LevelItem constructor.
	/// </summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
	public TenderGroup(params Vulcan.__Usual[] a) : base(a)
	{
	}


	/// <summary>
	/// Group number as loaded, trimmed of surrounding spaces; Label and Save use it.
	/// </summary>
	protected String cNo;
	/// <summary>
	/// Full number as computed by the database function tendergroup_no in Load. Save never writes
	/// it back.
	/// </summary>
	protected String cFullNo;
	protected String cTenderDemands;
	/// <summary>
	/// One-letter type code: "T", "M", "S" or empty. Type, TypeText and TreeImageIndex all read it.
	/// </summary>
	protected String cType;

	public override __Array ContextMenuAIDs 
	{
		get
		{
			TenderGroup oObj;
			__Array aContextMenu;
			// Each flag becomes the third value of one menu entry. Flags not set below stay false.
			Boolean lDenyDelete = false, lDenyNewTenderGroup = false, lDenyNewMainGroup = false, lDenyLog = false;
			if (Type == 3)
			{
				lDenyNewMainGroup = true;
			}
			else if (Type == 2)
			{
				// A plain tender group (type 2) with no children sets the flags for both "new"
				// entries and the subgroup entry.
				if (RT.Empty(aChildren) || RT.ALen(aChildren) == 0)
				{
					lDenyNewTenderGroup = true;
					lDenyNewMainGroup = true;
					lDenyLog = true;
				}
				else if (RT.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(0)), "TENDERGROUP"))
				{
					oObj = (TenderGroup)__Usual.ToObject(aChildren.__GetElement(0));
					if (oObj.Type == 4)  // ombrella
					{
						lDenyNewTenderGroup = true; // Se inner er ombrella kan man ikke lave en ny tendergroup fordi deres underordnede i sidste ende vil være till tenderen
						lDenyLog = true;
					}
					else // main
					{
						lDenyNewMainGroup = true;
						lDenyLog = true;
					}
				}
				else if (RT.IsInstanceOf(__Usual.ToObject(aChildren.__GetElement(0)), "TENDER"))
				{
					lDenyNewTenderGroup = true;
					lDenyLog = true;
				}
			}
			else if (Type == 4)
			{
				lDenyLog = true;
			}
			// An entry's third value enables it: delete is offered only when the group has no children.
			if (RT.Empty(aChildren) || RT.ALen(aChildren) == 0)
			{
				lDenyDelete = true;
			}
			
			// Each entry is an array of command id, caption and flag. The log entry's flag is
			// always true, and the last entry has a NIL caption.
			aContextMenu = new __Array(new __Usual[] {
					new __Array(new __Usual[] { 1139, Language.GetLang("LANG_NEW_T") + " " + RT.Lower(Language.GetLang("LANG_TENDER")), lDenyNewTenderGroup }),
					new __Array(new __Usual[] { 1141, Language.GetLang("LANG_NEW") + " " + RT.Lower(Language.GetLang("LANG_TENDER_GROUP")), lDenyNewMainGroup }),
					new __Array(new __Usual[] { 1189, Language.GetLang("LANG_NEW") + " " + RT.Lower(Language.GetLang("LANG_SUBGROUP")), lDenyLog }),
					new __Array(new __Usual[] { 1142, Language.GetLang("LANG_LOG"), true }),
					new __Array(new __Usual[] { 1140, __Usual._NIL, lDenyDelete }) });

			return aContextMenu;
		}
	}

	          public override string TypeText {
             get {
                // This local shadows the field of the same name; only the local is set here.
                string cType;
                
                // Type 4 maps to subgroup text and type 3 to main-group text. Type 2, an unknown
                // code and an empty code all fall back to tender-group text.
                if ( Type == 4 )
                    cType = Language.GetLang("LANG_SUBGROUP");
                else if ( Type == 3 )
                    cType = Language.GetLang("LANG_MAINGROUP");
                else
                    cType = Language.GetLang("LANG_TENDER_GROUP");

                return cType;
              }
             }

		public override LevelItemFactory Factory
		{
			get
			{
				return new TenderGroupLevelItemFactory();
			}
		}
		
		/// <summary>
		/// Navn på varegruppe i strukturen. Navnet vil være en kombination af gruppens name og no.
		/// </summary>
		public override string Label
		{
			get
			{
				// For example, number "12" and name "Walls" give "12 - Walls".
				return RT.AsString(cNo) + " - " + cName;
			}
		}
		
		public override bool Load(SQLQuery oQuery)
		{
			bool lCloseQuery = false;
			if (oQuery == null)
			{
				// The SQL coalesces parent to -1, so a root group ends up with nParentID -1. Save
				// and ParentStrId read -1 as "no parent group".
				oQuery = new SQLQuery(oProject.Connection, "SELECT level_id as id, coalesce(parent, -1) as parent, no, name, tender_demands, tender_structure_level_depth(level_id) as depth, tendergroup_no(level_id) as full_no, type FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nID }));
				if (!oQuery.Success || oQuery.RowCount == 0)
				{
					oQuery.Close();
					return false;
				}
				// Only a query opened here is closed here. A query passed in by the caller is read
				// at its current row and left open.
				lCloseQuery = true;
			}
			cNo						= RT.AllTrim(RT.AsString(oQuery.FieldGetByName("no")));
			nParentID				= Functions.FromDBToInt(oQuery.FieldGetByName("parent"));
			cTenderDemands			= Functions.FromDBToString(oQuery.FieldGetByName("tender_demands"));
			cFullNo				    = Functions.FromDBToString(oQuery.FieldGetByName("full_no"));
			cType				    = Functions.FromDBToString(oQuery.FieldGetByName("type"));
			if (lCloseQuery)
			{
				oQuery.Close();
			}
			return true;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile(params __Usual[] aArgs)
		{
			FileServiceManager oFsm = oProject.FileServiceManager;
			// The file starts with id 0 and this group as its owner. It shares the project's file
			// service manager with the files that GetFiles returns.
			TenderGroupFile oFile = new TenderGroupFile(0, this, oProject);
			oFile.FileServiceManager = oFsm;
			return oFile;
		}
		
		public virtual string FullNo
		{
			get
			{
				return cFullNo;
			}
			set
			{
				cFullNo = value;
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] aArgs)
		{
			__Array aFiles;
			SQLQuery oQuery;
			TenderGroupFile oFile;
			FileServiceManager oFsm = oProject.FileServiceManager;
			aFiles = new __Array(new __Usual[0]);
			// The trailing false argument is passed to SQLQuery as given.
			oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tendergroup_file JOIN tendergroup_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE tendergroup_id = ? ORDER BY document_name", new __Array(new __Usual[] { nID }), false);
			if (!oQuery.Success)
			{
				oQuery.Close();
				// A failed query returns null, whereas a group with no files returns an empty
				// array, so callers must handle both.
				return null;
			}
			while (!oQuery.EOF)
			{
				oFile = new TenderGroupFile(oQuery.FieldGetByName("fileid"), this, oProject);
				oFile.Load(oQuery);
				oFile.FileServiceManager = oFsm;
				RT.AAdd(aFiles, oFile);
				oQuery.Skip(1);
			}
			oQuery.Close();
			return aFiles;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual bool MakeMainGroup(params __Usual[] aArgs)
		{
			// Setting type 3 stores "M" and raises lHasChanged only if the code differs. Save then
			// persists it through the update branch, or through the insert branch for a group that
			// is still new.
			Type = 3;
			bool lOk = Save();
			return lOk;
		}
		
		public override bool MoveTo(DBRecord oLI)
		{
			// Case one: an accumulated article occurrence is being dropped onto this group.
			if (RT.IsInstanceOf(oLI, "TENDERGROUPOCCURRENCEACCUMULATED"))
			{
				TenderGroupOccurrenceAccumulated oTGOA = (TenderGroupOccurrenceAccumulated)oLI;
				if (oTGOA.Article == null)
				{
				    return false;
				}
				Article oA = oTGOA.Article;
				// Articles are refused, with an error box, when this is a main group or when any
				// child is a TenderGroup. AScan returns the 1-based position of the first match,
				// or 0 when there is none.
				if (Type == 3 || RT.AScan(aChildren, new IsTenderGroupBlock()) > 0)
				{
					Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CANT_MOVE_ARTICLE_TO_THIS_TENDERGROUP"), (Window)oProject.ShellWindow);
					return false;
				}
				
				// Dropping onto the group the article already belongs to returns false without
				// changing anything.
				if (oA.TenderLevel == nID)
					return false;
				
				if (oA.ChangeTenderGroup(nID))
				{
					// The displayed group name is updated only after ChangeTenderGroup reports
					// success.
					oA.TenderLevelText = Name;
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (RT.IsInstanceOf(oLI, "TENDERGROUP"))
			{
				LevelItem oTG = (LevelItem)oLI;
				if (RT.IsInstanceOf(oLI, "TENDERGROUP"))
				{
				    TenderGroup oGroup = (TenderGroup)oLI;
				    // Case two: a group is being moved. This is allowed only when a plain tender
				    // group (type 2) moves under a main group (type 3); every other pairing
				    // returns false.
				    if (!(oGroup.Type == 2 && Type == 3))
				    {
				        return false;
				    }
				}
				
				// Moving a group onto its current parent is a no-op that returns false.
				if (nID == oTG.nParentID)
					return false;
				
				return base.MoveTo(oTG);
			}
			else
			{
				return false;
			}
		}

		public virtual string No
		{
			get
			{
				return cNo;
			}
			set
			{
				// lHasChanged is raised only when the value really differs, so setting the same
				// number again does not cause an UPDATE.
				if (!Functions.StrEquals(value, cNo))
				{
					cNo = value;
					lHasChanged = true;
				}
			}
		}
		
		public override __Array Occurrences
		{
			get
			{
				__Array aPO = new __Array(new __Usual[0]);
				TenderGroupOccurrenceAccumulated oPO;
				SQLQuery oQuery;
				Article oA;
				OfferedArticle oOA;
				
				string cQuery = "";
				// This produces one row per article, or per offered article with no matching
				// article, under the group. Name and number fall back from the article, to the
				// offered article's article, to the offered article itself. The count columns feed
				// the status chain below.
				cQuery = "SELECT COALESCE(ps.article_id, a.article_id) as article_id, " +
						"COALESCE(a.article_func_no,a2.article_func_no,oa.article_no) as a_no, " +
						"COALESCE(a.name,a2.name, oa.article_name) as a_name, " +
						"COALESCE(a.bim_id,a2.bim_id) as bim_id , " +
						"COALESCE(a.budget_group,a2.budget_group) as budget_group, " +
						"COALESCE(a.responsibility,a2.responsibility) as responsibility, " +
						"COALESCE(a.price,a2.price) as price, " +
						"sum(ps.net_quantity) as net, " +
						"sum(ps.gross_quantity) as gross " +
						" , count(oa2.article_id) AS oa_count, " +
						"count(addition_order_quantity) as aoocc_count, " +
						"count(ordered_quantity) as oocc_count, " +
						"count(agreement_quantity) as aoc_count, " +
						"count(tender_quantity) as toc_count " +
						" , count(CASE WHEN planned_quantity_net>0 OR planned_quantity_net IS NULL THEN 1 ELSE NULL END) as ao_count " +
						" , sum(ps.order_count) as order_count, sum(ps.consignation_count) as consignation_count, count(received_quantity) as received_quantity, " +
						"oa.offered_article_id " +
						"FROM articles_below_tender_group(?) At(article_id int4) " +
						" FULL JOIN purchase_occurrence('tender-group', ?, ?) ps USING (article_id) " +
						"LEFT JOIN  article a USING (article_id) " +
						"LEFT JOIN offered_article oa ON (oa.offered_article_id = ps.offered_article_id AND a.article_id IS NULL) " +
						" LEFT JOIN article a2 ON (oa.article_id=a2.article_id) " +
						"LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa2 ON (ps.article_id=oa2.article_id AND oa2.tender_id=ps.tender_id) " +
						" WHERE (room_id IS NOT NULL ) OR (room_id IS NULL AND ps.gross_quantity IS NULL) " +
						"GROUP BY ps.article_id, a.article_id, a.article_func_no, a.name, a.price, a2.article_func_no, " +
						"a2.name, a2.price, a.responsibility, a2.responsibility, a.budget_group, a2.budget_group, " +
						"oa.article_no, oa.article_name, oa.article_name, oa.article_no, oa.offered_article_id, a.bim_id, a2.bim_id " +
						"ORDER BY a_no ";
					
				// The first two placeholders both take this group's id, and the third takes the
				// project number.
				oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { nID, nID, oProject.Number }));
				if (!oQuery.Success)
				{
					oQuery.Close();
					// A failed query yields an empty list rather than null.
					return aPO;
				}
				while (!oQuery.EOF)
				{
					oA = null;
					// An Article is built only when the row has an article id. Otherwise the
					// occurrence starts with a null article and may get an OfferedArticle instead.
					if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("article_id"), __Usual._NIL))
					{
						oA = new Article((int)oQuery.FieldGetByName("article_id"), oProject, oQuery, false);
						oA.ArticleNumber 		= Functions.FromDBToString(oQuery.FieldGetByName("a_no"));
						oA.Name 				= Functions.FromDBToString(oQuery.FieldGetByName("a_name"));
						oA.Price				= (double)Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
						oA._BimID				= Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
						oA.BudgetGroup			= Functions.FromDBToString(oQuery.FieldGetByName("budget_group"));
						oA.Responsibility		= Functions.FromDBToString(oQuery.FieldGetByName("responsibility"));
					}
					oPO 					= new TenderGroupOccurrenceAccumulated(oA, this, oProject);
					if (oQuery.FieldGetByName("article_id") == __Usual._NIL && __Usual.__InexactNotEquals(oQuery.FieldGetByName("offered_article_id"), __Usual._NIL))
					{
						oOA 					= new OfferedArticle(Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, null, null);
						oOA.ModelNo				= Functions.FromDBToString(oQuery.FieldGetByName("a_no"));
						oOA.Name				= Functions.FromDBToString(oQuery.FieldGetByName("a_name"));
						oPO.OfferedArticle 		= oOA;
					}
					oPO.Project					= oProject;
					oPO.Editable 				= true;
					oPO.Quantity 				= Functions.FromDBToInt(oQuery.FieldGetByName("net"));
					oPO.GrossQuantity 			= Functions.FromDBToInt(oQuery.FieldGetByName("gross"));
					
					// Status bestemmes udfra antallet på PurchaseOccurrences
					if (Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) && Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
					{
						oPO.StatusIndex 			= 10; // Modtaget
					}
					else if (Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0 && Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
					{
						oPO.StatusIndex 			= 11; // Modtaget,partileveret
					}
					else if (Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) > 0)
					{
						oPO.StatusIndex 			= 5;  // bestilt
						// Substatus 1 is set when any of the other counts exceeds the ordered
						// count.
						if (Functions.FromDBToInt(oQuery.FieldGetByName("ao_count"))  > Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) ||
							Functions.FromDBToInt(oQuery.FieldGetByName("toc_count"))  > Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")) ||
							Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > Functions.FromDBToInt(oQuery.FieldGetByName("oocc_count")))
						{
							oPO.SubStatusIndex = 1; // mulige dækning
						}
					}
					else if (Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) > 0)
					{
						oPO.StatusIndex 			= 4; // fastsat
						if (Functions.FromDBToInt(oQuery.FieldGetByName("ao_count"))  > Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")) ||
							Functions.FromDBToInt(oQuery.FieldGetByName("toc_count"))  > Functions.FromDBToInt(oQuery.FieldGetByName("aoc_count")))
						{
							oPO.SubStatusIndex = 1; // usikkerhed i dækning
						}
					}
					else if (Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) > 0)
					{
						oPO.StatusIndex 			= 3; // tilbudt
						if (Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) < Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) ||
							Functions.FromDBToInt(oQuery.FieldGetByName("oa_count")) < Functions.FromDBToInt(oQuery.FieldGetByName("ao_count")))
						{
							oPO.SubStatusIndex = 1; // ikke overstemmende tilgang - regulært tilbud, men intet tilbud fra reg. og ej heller manglende gennemgang
						}
					}
					else if (Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")) > 0)
					{
						oPO.StatusIndex 			= 2; // varegennemgået
						if (Functions.FromDBToInt(oQuery.FieldGetByName("ao_count"))  > Functions.FromDBToInt(oQuery.FieldGetByName("toc_count")))
						{
							oPO.SubStatusIndex = 1; // intet regulært tilbud og mangende varegennemgang
						}
					}
					else
					{
						oPO.StatusIndex 		= 1; // registreret
					}
					// A negative net quantity always sets substatus 1, whatever status was chosen
					// above.
					if (oPO.Quantity < 0)
					{
						oPO.SubStatusIndex = 1;
					}
					RT.AAdd(aPO, oPO);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aPO;
			}
		}

		public override string ParentStrId
		{
			get
			{
				// A group with parent id -1 or 0 hangs under the "PurchaseItem" node. Otherwise
				// this string is built the same way as the parent's StrId, so the two match.
				if (nParentID < 1)
					return "PurchaseItem";
				else
					return "TenderGroup" + RT.AsString(nParentID);
			}
		}

		public override bool Save()
		{
			SQLQuery oQuery;
			bool lOk = true;
			// Only one branch runs per call, checked in the order new, then deleted, then changed.
			if (lNew)
			{
				// The id is taken from the sequence before the insert, so nID is set even when the
				// insert then fails.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "article_tender_structure_id_seq" }));
				if (!oQuery.Success)
				{
					lOk = false;
				}
				else
				{
					nID = Functions.FromDBToInt(oQuery.FieldGetByName("nextval"));
					oQuery.Close();
					// A parent id of -1 is written as NULL, and any other value is taken from
					// oParent.ID. The insert does not include tender demands; those are written
					// only by a later update.
					oQuery = new SQLQuery(oProject.Connection, "INSERT INTO article_tender_structure(level_id, parent, no, name, type) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { nID, nParentID >= 0 ? (__Usual)oParent.ID : __Usual._NIL, cNo, cName, cType }));
						if (!oQuery.Success)
						{
							lOk = false;
						}
					// lNew is cleared once the id is obtained, even if the insert failed, so a
					// second Save takes the update path.
					lNew = false;
				}
				oQuery.Close();
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM article_tender_structure WHERE level_id=?", new __Array(new __Usual[] { nID }));
					if (!oQuery.Success)
					{
						lOk = false;
					}
				// The flag is cleared whatever the outcome; callers learn of a failure only from
				// the return value.
				lDeleted = false;
				oQuery.Close();
				// A TenderGroup parent is reloaded from the database after the delete.
				if (RT.IsInstanceOf(oParent, "TENDERGROUP"))
				{
					oParent.Load(null);
				}
			}
			else if (lHasChanged)
			{
				// The parent column uses the same -1 to NULL rule as the insert. The second array
				// is passed to SQLQuery as given.
				oQuery = new SQLQuery(oProject.Connection, "UPDATE article_tender_structure SET parent=?, no=?, name=?, tender_demands=?, type=? WHERE level_id=?", new __Array(new __Usual[] { nParentID >= 0 ? (__Usual)oParent.ID : __Usual._NIL, cNo, cName, cTenderDemands, cType, nID }), new __Array(new __Usual[] { true, false, false, false, false, false }));
					if (!oQuery.Success)
					{
						lOk = false;
					}
				lHasChanged = false;
				oQuery.Close();
			}
			return lOk;
		}

		public override string StrId
		{
			get
			{
				// The id is prefixed with "TenderGroup", matching the format children use in
				// ParentStrId.
				return "TenderGroup" + RT.AsString(nID);
			}
		}

		public virtual __Array Suppliers
		{
			get
			{
				__Array aSuppliers = new __Array(new __Usual[0]);
				SQLQuery oQuery;
				TenderGroupSupplierRelation o;
				Supplier oS;
				SupplierContact oC;
				// One relation is created per supplier mapped to this group, and the list is
				// ordered by supplier name.
				oQuery = new SQLQuery(oProject.Connection, "SELECT s.*, c.id as supplier_contact,c.first_name, c.last_name, c.phone_work, c.phone_cell, c.fax, c.email as contact_email, c.note as contact_note, c.position as contact_position " +
					"FROM supplier s NATURAL JOIN supplier_tendergroup_map m LEFT JOIN supplier_contact c ON (m.supplier_contact=c.id AND m.supplier_id=c.supplier_id) WHERE tender_group_id=? ORDER BY name", new __Array(new __Usual[] { nID }), false);
				while (!oQuery.EOF)
				{
					oS = new Supplier(new __Usual(oProject), __Usual._NIL, new __Usual(oQuery));
					// A contact is attached only when the mapping row names one; otherwise the
					// relation gets a null contact.
					if (!RT.Empty(oQuery.FieldGetByName("supplier_contact")))
					{
						oC = new SupplierContact((int)oQuery.FieldGetByName("supplier_contact"), oProject);
						oC.FirstName	= Functions.FromDBToString(oQuery.FieldGetByName("first_name"));
						oC.LastName		= Functions.FromDBToString(oQuery.FieldGetByName("last_name"));
						oC.PhoneCell	= Functions.FromDBToString(oQuery.FieldGetByName("phone_cell"));
						oC.PhoneWork	= Functions.FromDBToString(oQuery.FieldGetByName("phone_work"));
						oC.Fax			= Functions.FromDBToString(oQuery.FieldGetByName("fax"));
						oC.Email		= Functions.FromDBToString(oQuery.FieldGetByName("contact_email"));
						oC.Note			= Functions.FromDBToString(oQuery.FieldGetByName("contact_note"));
						oC.Position		= Functions.FromDBToString(oQuery.FieldGetByName("contact_position"));
					}
					else
					{
						oC = null;
					}
					o = new TenderGroupSupplierRelation(this, oS, oC);
					// The relation is marked as not new because it was loaded from existing rows.
					o.IsNew = false;
					RT.AAdd(aSuppliers, o);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aSuppliers;
			}
		}

		public virtual string TenderDemands
		{
			get
			{
				return cTenderDemands;
			}
			set
			{
				// As with No, lHasChanged is raised only when the text actually changes.
				if (!Functions.StrEquals(value, cTenderDemands))
				{
					cTenderDemands = value;
					lHasChanged = true;
				}
			}
		}
		
		public override int TreeImageIndex
		{
			get
			{
				// The icon index does not follow the Type numbering: "M" gives 1, "S" gives 2, "T"
				// gives 3, and anything else gives 0.
				if (cType == "M")
					return 1;
				else if (cType == "T")
					return 3;
				else if (cType == "S")
					return 2;
				else
					return 0;
			}
		}
		
		public virtual int Type
		{
			get
			{
				// The getter maps "T" to 2, "M" to 3 and "S" to 4. An empty or unknown code reads
				// as 0.
				if (cType == "T")
					return 2;
				else if (cType == "M")
					return 3;
				else if (cType == "S")
					return 4;
				else
					return 0;
			}
			set
			{
				// This local shadows the field, so the stored code is reached through this.cType.
				string cType;
				if (value == 2)
				    cType = "T";
				else if (value == 3)
				    cType = "M";
				else if (value == 4)
				    cType = "S";
				else
				    cType = "";
				if (!Functions.StrEquals(cType, this.cType))
				{
					this.cType = cType;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// This is the codeblock that MoveTo passes to AScan to find a child that is a TenderGroup.
		/// </summary>
		private sealed class IsTenderGroupBlock : Codeblock
		{
			internal IsTenderGroupBlock() : base(1)
			{
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				// When no argument is given, the item is NIL, which is not a TenderGroup.
				__Usual uItem = (aArgs != null && aArgs.Length > 0) ? aArgs[0] : __Usual._NIL;
				return RT.IsInstanceOf(__Usual.ToObject(uItem), "TENDERGROUP");
			}
		}
	}
}
