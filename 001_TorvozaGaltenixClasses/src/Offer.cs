/*
 * Represents one supplier's offer inside a tender as a tree item. Its row in offer is keyed by the
 * pair tender_id and supplier_id, and StrId is built from that same pair. Load fills the fields
 * from that row. Each setter of a stored column sets lHasChanged only when the new value differs.
 * Save then picks insert, delete or update from lNew, IsDeleted and lHasChanged, checked in that
 * order. Supplier and TenderContact are fetched on first read and cached, while Occurrences,
 * OccurrencesToOffer, GetFiles and TotalSum run a fresh query on every read and build new objects
 * each time.
 */
namespace Torvoza.Galtenix.Classes
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Data;
	using global::System.Linq;
	using global::System.Text;
	using global::Vulcan;
	using global::Vulcan.Internal;
	using global::VulcanRTFuncs;
	using global::Torvoza.Galtenix.Language;
	using LibFunctions = global::Library.Functions;

	public partial class Offer : LevelItem
	{
		/// <summary>
		/// The offer of the supplier nSupplierId in the tender nTenderId (its parent); an offer has no
		/// id of its own. lNew tells whether it is still to be inserted.
		/// </summary>
		public Offer(Vulcan.__Usual nSupplierId, Vulcan.__Usual nTenderId, Vulcan.__Usual cName, Project oProject, bool lNew) : base(0, cName, oProject)
		{
			this.nSupplierId = global::Library.Functions.FromDBToInt(nSupplierId);
			// The tender id is kept in nParentID, so TenderID, ParentStrId, StrId and the queries
			// all read it from there.
			this.nParentID = global::Library.Functions.FromDBToInt(nTenderId);
			this.lNew = lNew;
		}

		/// <summary>
		/// Cached supplier, set from the factory's query row or loaded on first read by the
		/// Supplier getter.
		/// </summary>
		protected Supplier oSupplier;
		protected int nSupplierId;
		/// <summary>
		/// Id of the chosen supplier_contact row, 0 when none; TenderContact builds its object from
		/// this id.
		/// </summary>
		protected int nTenderContactID;
		/// <summary>
		/// Running number of the offer within its tender, produced by next_offer_no on insert;
		/// Label shows it only when above 0.
		/// </summary>
		protected int nNo;
		protected DateTime oReceived;
		protected string cEvaluation;
		protected string cOfferApprovedComment;
		protected string cSupplierApprovedComment;
		protected string cOpeningComment;
		protected bool lOfferApproved;
		protected bool lSupplierApproved;
		protected SupplierContact oTenderContact;
		/// <summary>
		/// Opening sum stored in opening_sum; it has nothing to do with the local nSum computed in
		/// TotalSum.
		/// </summary>
		protected __VOFloat nSum;
		/// <summary>
		/// True only when both the offer and the supplier approval flags are set.
		/// </summary>
		public virtual bool Approved
		{
			get
			{
				MakeValid();
				var result = lOfferApproved && lSupplierApproved;
				return result;
			}
		}
		public override string ChildType
		{
			get
			{
				var result = Language.GetLang("LANG_AGREEMENT");
				return result;
			}
		}
		/// <summary>
		/// Runs at most one statement and returns true only when it succeeds. It returns false
		/// without touching the database when there is no parent, the supplier id is empty, or
		/// nothing is new, deleted or changed.
		/// </summary>
		public override bool Save()
		{
			bool lSkip;
			if (Functions.Empty(oParent))
			{
				lSkip = true;
			}
			else
			{
				lSkip = Functions.Empty(nSupplierId);
			}
			bool lResult;
			if (lSkip)
			{
				lResult = false;
			}
			else
			{
				SQLQuery oQuery;
				if (lNew)
				{
					// The tender id is bound twice, once as tender_id and once as the argument of
					// next_offer_no, so the offer's number is computed inside the database;
					// recived gets the server time.
					oQuery = new SQLQuery(oProject.Connection, "INSERT INTO offer (supplier_id, tender_id, recived, no) VALUES (?,?,now(), (SELECT next_offer_no(?)))", new __Array(nSupplierId, oParent.ID, oParent.ID));
					if (oQuery.Success)
					{
						// lNew is cleared only on success, so a failed insert is attempted again
						// by the next Save.
						lNew = false;
						oQuery.Close();
						lResult = true;
					}
					else
					{
						oQuery.Close();
						lResult = false;
					}
				}
				else if (IsDeleted)
				{
					// Deletion matches on both keys because an offer has no id of its own.
					oQuery = new SQLQuery(oProject.Connection, "DELETE FROM offer WHERE supplier_id=? AND tender_id=?", new __Array(nSupplierId, oParent.ID), false);
					if (oQuery.Success)
					{
						oQuery.Close();
						lResult = true;
					}
					else
					{
						oQuery.Close();
						lResult = false;
					}
				}
				else if (lHasChanged)
				{
					// The order follows the placeholders: ten SET values first, then tender_id and
					// supplier_id for the WHERE clause.
					var aParams = new __Array(oReceived, lOfferApproved, cOfferApprovedComment, lSupplierApproved, cSupplierApprovedComment, cEvaluation, nTenderContactID, nSum, cOpeningComment, nNo, nParentID, nSupplierId);
					var cCommand = "UPDATE offer SET recived=?, offer_approved=?, offer_approved_comment=?, supplier_approved=?, supplier_approved_comment=?, evaluation=?, supplier_contact_id=?, last_changed=now(), last_changed_by=_current_user(), opening_sum=?, opening_comment=?, no=? WHERE tender_id=? AND supplier_id=?";
					// One flag per entry of aParams; the two key parameters at the end are the
					// only ones marked false.
					var cTypes = new __Array(true, true, true, true, true, true, true, true, true, true, false, false);
					oQuery = new SQLQuery(oProject.Connection, cCommand, aParams, cTypes);
					if (!oQuery.Success)
					{
						oQuery.Close();
						lResult = false;
					}
					else
					{
						oQuery.Close();
						// On failure lHasChanged stays set, so the edits remain pending for a
						// later Save.
						lHasChanged = false;
						lResult = true;
					}
				}
				else
				{
					lResult = false;
				}
			}
			return lResult;
		}
		public override __Array ContextMenuAIDs
		{
			get
			{
				var result = new __Array(new __Array(1159, __Usual._NIL, true), new __Array(1142, Language.GetLang("LANG_LOG"), true), new __Array(1140, __Usual._NIL, true));
				return result;
			}
		}
		public override string TypeText
		{
			get
			{
				var result = Language.GetLang("LANG_OFFER");
				return result;
			}
		}
		public virtual int No
		{
			get
			{
				var result = nNo;
				return result;
			}
			set
			{
				if (value != nNo)
				{
					nNo = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Evaluation
		{
			set
			{
				if (!(LibFunctions.StrEquals(value, cEvaluation)))
				{
					cEvaluation = value;
					lHasChanged = true;
				}
			}
			get
			{
				MakeValid();
				var result = cEvaluation;
				return result;
			}
		}
		public virtual bool OfferApproved
		{
			set
			{
				if (value != lOfferApproved)
				{
					lHasChanged = true;
					lOfferApproved = value;
				}
			}
			get
			{
				MakeValid();
				var result = lOfferApproved;
				return result;
			}
		}
		public override LevelItemFactory Factory
		{
			get
			{
				var result = new OfferLevelItemFactory();
				return result;
			}
		}
		/// <summary>
		/// Example: nNo 3 with name X gives PadL(3, 2) = " 3", so the label is " 3 - X"; with nNo 0
		/// it is just X.
		/// </summary>
		public override string Label
		{
			get
			{
				string result;
				if (nNo > 0)
				{
					result = Functions.PadL(nNo, 2) + " - " + cName;
				}
				else
				{
					result = cName;
				}
				return result;
			}
		}
		/// <summary>
		/// The passed query is replaced by one that selects this offer's row by tender and
		/// supplier. If that query fails or finds no row, the method returns false and leaves the
		/// fields as they were.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM offer WHERE tender_id=? AND supplier_id=?", new __Array(nParentID, nSupplierId), false);
			bool result;
			if ((!oQuery.Success) || oQuery.EOF)
			{
				oQuery.Close();
				result = false;
			}
			else
			{
				lOfferApproved = LibFunctions.FromDBToLogic(oQuery.FieldGetByName("offer_approved"));
				cOfferApprovedComment = LibFunctions.FromDBToString(oQuery.FieldGetByName("offer_approved_comment"));
				lSupplierApproved = LibFunctions.FromDBToLogic(oQuery.FieldGetByName("supplier_approved"));
				cSupplierApprovedComment = LibFunctions.FromDBToString(oQuery.FieldGetByName("supplier_approved_comment"));
				cCreated = LibFunctions.FromDBToString(oQuery.FieldGetByName("created"));
				cCreatedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("created_by"));
				cChanged = LibFunctions.FromDBToString(oQuery.FieldGetByName("last_changed"));
				cChangedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("last_changed_by"));
				oReceived = oQuery.FieldGetDateTimeByName("recived");
				cEvaluation = LibFunctions.FromDBToString(oQuery.FieldGetByName("evaluation"));
				nTenderContactID = LibFunctions.FromDBToInt(oQuery.FieldGetByName("supplier_contact_id"));
				nSum = LibFunctions.FromDBToFloat(oQuery.FieldGetByName("opening_sum"));
				cOpeningComment = LibFunctions.FromDBToString(oQuery.FieldGetByName("opening_comment"));
				nNo = LibFunctions.FromDBToInt(oQuery.FieldGetByName("no"));
				// Marks the item as filled from the database.
				lIsEmpty = false;
				oQuery.Close();
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Creates an unsaved file record with id 0 that belongs to this offer and shares the
		/// project's file service manager.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile(params __Usual[] args)
		{
			var ___NewFileReturn = default(FileRecord);
			OfferFile oFile;
			var oMgr = oProject.FileServiceManager;
			oFile = new OfferFile(0, this, oProject) { FileServiceManager = oMgr };
			___NewFileReturn = oFile;
			return ___NewFileReturn;
		}
		/// <summary>
		/// Returns the offer's files sorted by document name, each loaded from its joined row
		/// including uploader data. An offer without files gives an empty array, and a failed query
		/// gives null.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] args)
		{
			var aResult = default(__Array);
			SQLQuery oSQL;
			__Array aFiles;
			OfferFile oFile;
			var oMgr = oProject.FileServiceManager;
			aFiles = new __Array();
			oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM offer_file JOIN offer_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE tender_id = ? AND supplier_id=? ORDER BY document_name", new __Array(TenderID, SupplierID), false);
			if (!(oSQL.Success))
			{
				oSQL.Close();
				aResult = null;
			}
			else
			{
				while (!oSQL.EOF)
				{
					oFile = new OfferFile(oSQL.FieldGetByName("fileid"), this, oProject);
					oFile.Load(oSQL);
					oFile.FileServiceManager = oMgr;
					Functions.AAdd(aFiles, oFile);
					oSQL.Skip(1);
				}
				oSQL.Close();
				aResult = aFiles;
			}
			return aResult;
		}
		/// <summary>
		/// Lists the supplier's top-level offered articles for the tender, since part_of IS NULL
		/// leaves out sub-parts. The database functions compute evaluation, price correction,
		/// base-currency price and present value for each row.
		/// </summary>
		public override __Array Occurrences
		{
			get
			{
				var aResult = default(__Array);
				SQLQuery oSQL;
				OfferedArticle oOA;
				TenderArticle oArt;
				var cQuery = "";
				var aOAs = new __Array();
				cQuery = "SELECT " + "a.article_func_no, a.bim_id,  " + "ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, " + "ta.progress_comment, ta.conclusion " + ", oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, " + "oa.currency, oa.article_no, oa.article_name, " + "oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, " + "oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, " + " offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value " + " ,count(aocc.occurrence_id) as aocc_count, count(oocc.occurrence_id) AS oocc_count " + " FROM offered_article oa LEFT JOIN tender_article ta USING (tender_id, article_id) " + "LEFT JOIN article a USING (article_id) " + " LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id)" + " LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " + " LEFT JOIN agreement_occurrence aocc ON (aocc.offered_article_id = oa.offered_article_id) " + " LEFT JOIN order_occurrence oocc ON (oocc.occurrence_id = aocc.occurrence_id) " + "WHERE oa.supplier_id = ? AND oa.tender_id = ? AND oa.part_of IS NULL ";
				var aParams = new __Array(nSupplierId, Tender.ID);
				// With a subgroup filter set, a third parameter is appended so that the extra
				// placeholder receives the subgroup's id.
				if (!(Functions.Empty(Tender.SubGroupFilter)))
				{
					cQuery += " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
					Functions.AAdd(aParams, Tender.SubGroupFilter.ID);
				}
				// GROUP BY names every non-aggregated column so both occurrence counts are taken
				// per offered article. The ordering falls back from parent function number, to
				// function number plus alternative number, to function number alone, because ||
				// yields NULL when either side is NULL.
				oSQL = new SQLQuery(oProject.Connection, cQuery + " GROUP BY a.article_func_no, a.bim_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY COALESCE(a_part_of.article_func_no||COALESCE(a.article_func_no, oa.article_no, ''),a.article_func_no||oa.alternative_no, a.article_func_no)", aParams, false);
				if (!(oSQL.Success))
				{
					oSQL.Close();
					// A failed query gives an empty array here, not null.
					aResult = aOAs;
				}
				else
				{
					while (!oSQL.EOF)
					{
						oArt = null;
						// A row without an article id gets no TenderArticle, and the offered
						// article is created with null.
						if (!(Functions.Empty(oSQL.FieldGetByName("article_id"))))
						{
							oArt = new TenderArticle(oProject, oSQL, Tender, false);
							oArt.LoadPartly(oSQL);
						}
						oOA = new OfferedArticle(LibFunctions.FromDBToInt(oSQL.FieldGetByName("offered_article_id")), oProject, this, oArt);
						oOA.Load(oSQL);
						// the row has no supplier_name (Load reads it only on its own query): the offer's supplier's
						oOA.SupplierName = Supplier.Name;
						// Order occurrences win: counts of 2 orders and 1 agreement give status 5,
						// agreements alone give 4, and with neither the status set by Load stays.
						if (oSQL.FieldGetByName("oocc_count") > 0)
						{
							oOA.StatusIndex = 5;
						}
						else if (oSQL.FieldGetByName("aocc_count") > 0)
						{
							oOA.StatusIndex = 4;
						}
						Functions.AAdd(aOAs, oOA);
						oSQL.Skip(1);
					}
					oSQL.Close();
					aResult = aOAs;
				}
				return aResult;
			}
		}
		/// <summary>
		/// Tender articles that this supplier has not offered yet, found with NOT EXISTS; the
		/// tender id is bound twice, once for the outer query and once for the inner one.
		/// </summary>
		public virtual __Array OccurrencesToOffer
		{
			get
			{
				var aResult = default(__Array);
				SQLQuery oSQL;
				TenderArticle oArt;
				var aOcc = new __Array();
				var cQuery = "";
				cQuery = "SELECT a.article_id, a.article_func_no, a.bim_id, a.budget_group, a.responsibility, " + "ta.price AS ta_price, ta.name as ta_name, ta.lifetime, ta.lifetime_comment, ta.note, " + "ta.progress_comment, ta.conclusion, ta.tender_id " + "FROM article a JOIN tender_article ta USING (article_id) WHERE ta.tender_id = ? AND NOT EXISTS (SELECT * FROM offered_article oa WHERE oa.supplier_id = ? AND oa.tender_id = ? AND oa.article_id = ta.article_id) ORDER BY a.article_func_no";
				oSQL = new SQLQuery(oProject.Connection, cQuery, new __Array(Tender.ID, nSupplierId, Tender.ID));
				if (!(oSQL.Success))
				{
					oSQL.Close();
					aResult = aOcc;
				}
				else
				{
					while (!oSQL.EOF)
					{
						oArt = new TenderArticle(oProject, oSQL, Tender, false);
						oArt.LoadPartly(oSQL);
						Functions.AAdd(aOcc, oArt);
						oSQL.Skip(1);
					}
					oSQL.Close();
					aResult = aOcc;
				}
				return aResult;
			}
		}
		public virtual string OfferApprovedComment
		{
			get
			{
				MakeValid();
				var result = cOfferApprovedComment;
				return result;
			}
			set
			{
				if (!(LibFunctions.StrEquals(value, cOfferApprovedComment)))
				{
					cOfferApprovedComment = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// The getter loads the supplier by nSupplierId on first read when none was set; the setter
		/// only replaces the cache and does not mark the offer changed.
		/// </summary>
		public virtual Supplier Supplier
		{
			set
			{
				oSupplier = value;
			}
			get
			{
				if (Functions.Empty(oSupplier))
				{
					oSupplier = new Supplier(new Vulcan.__Usual(oProject), nSupplierId);
					oSupplier.LoadFromDB();
				}
				var result = oSupplier;
				return result;
			}
		}
		public virtual string OpeningComment
		{
			get
			{
				MakeValid();
				var result = cOpeningComment;
				return result;
			}
			set
			{
				if (!(LibFunctions.StrEquals(value, cOpeningComment)))
				{
					cOpeningComment = value;
					lHasChanged = true;
				}
			}
		}
		public virtual __VOFloat OpeningSum
		{
			get
			{
				var result = nSum;
				return result;
			}
			set
			{
				if (value != nSum)
				{
					nSum = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Example: tender 12 gives "Tender12".
		/// </summary>
		public override string ParentStrId
		{
			get
			{
				var result = "Tender" + Functions.AsString(nParentID);
				return result;
			}
		}
		public virtual int TenderID
		{
			get
			{
				var result = nParentID;
				return result;
			}
		}
		/// <summary>
		/// Passes through ISO text; the setter parses the value and marks a change only when the
		/// parsed date differs.
		/// </summary>
		public virtual string ReceivedISODateTimeText
		{
			get
			{
				MakeValid();
				var result = LibFunctions.DateTimeToISOString(oReceived);
				return result;
			}
			set
			{
				var dReceived = LibFunctions.ISOStringToDateTime(value);
				if (oReceived != dReceived)
				{
					oReceived = dReceived;
					lHasChanged = true;
				}
			}
		}
		public virtual int SupplierID
		{
			get
			{
				var result = nSupplierId;
				return result;
			}
		}
		/// <summary>
		/// Distinct for each tender and supplier pair: tender 12 with supplier 7 gives
		/// "Offer12Supplier7".
		/// </summary>
		public override string StrId
		{
			get
			{
				var result = "Offer" + Functions.AsString(nParentID) + "Supplier" + Functions.AsString(nSupplierId);
				return result;
			}
		}
		public virtual bool SupplierApproved
		{
			get
			{
				MakeValid();
				var result = lSupplierApproved;
				return result;
			}
			set
			{
				if (value != lSupplierApproved)
				{
					lHasChanged = true;
					lSupplierApproved = value;
				}
			}
		}
		public virtual string SupplierApprovedComment
		{
			get
			{
				MakeValid();
				var result = cSupplierApprovedComment;
				return result;
			}
			set
			{
				if (!(LibFunctions.StrEquals(value, cSupplierApprovedComment)))
				{
					cSupplierApprovedComment = value;
					lHasChanged = true;
				}
			}
		}
		public virtual Tender Tender
		{
			get
			{
				var result = (Tender)oParent;
				return result;
			}
		}
		/// <summary>
		/// A query runs only when nothing is cached and a contact id is set; with id 0 the cached
		/// value, possibly null, is returned.
		/// </summary>
		public virtual SupplierContact TenderContact
		{
			get
			{
				bool lNoLookup;
				if (!(Functions.Empty(oTenderContact)))
				{
					lNoLookup = true;
				}
				else
				{
					lNoLookup = nTenderContactID == 0;
				}
				SupplierContact result;
				if (lNoLookup)
				{
					result = oTenderContact;
				}
				else
				{
					SQLQuery oQuery;
					oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM supplier_contact WHERE id=?", new __Array(nTenderContactID), false);
					if (oQuery.Success)
					{
						// The contact object is built and cached only when the query succeeds.
						oTenderContact = new SupplierContact((int)oQuery.FieldGetByName("id"), oProject);
						oTenderContact.Load(oQuery);
						oQuery.Close();
					}
					result = oTenderContact;
				}
				return result;
			}
			set
			{
				if (value != oTenderContact)
				{
					lHasChanged = true;
					if (Functions.Empty(value))
					{
						nTenderContactID = 0;
					}
					else
					{
						nTenderContactID = value.ID;
					}
					// The cache is dropped so the next read loads the contact for the new id; an
					// empty value sets the id to 0, after which reads return null.
					oTenderContact = null;
				}
			}
		}
		/// <summary>
		/// Sums quantity times offered price over the tender's occurrences, leaving out
		/// alternatives. The query also sums quantities including options, but only the first
		/// column is returned, and the result is 0 when the query fails.
		/// </summary>
		public virtual __VOFloat TotalSum
		{
			get
			{
				SQLQuery oSQL;
				__VOFloat nSum;
				var cQuery = "SELECT sum(toc.quantity*oa.price), sum((toc.quantity+toc.quantity_option)*oa.price) " + "FROM offered_article oa, purchase_occurrence poc, tender_occurrence toc " + "WHERE poc.occurrence_id=toc.occurrence_id " + "AND oa.article_id=poc.article_id AND oa.tender_id = poc.article_tender_id " + "AND oa.supplier_id=? AND oa.tender_id=? AND alternative_to IS NULL";
				nSum = 0;
				oSQL = new SQLQuery(oProject.Connection, cQuery, new __Array(nSupplierId, nParentID), false);
				if (oSQL.Success)
				{
					nSum = LibFunctions.FromDBToFloat(oSQL.FieldGet(1));
				}
				oSQL.Close();
				return nSum;
			}
		}
		public override int TreeImageIndex
		{
			get
			{
				var result = 5;
				return result;
			}
		}
	}
}
