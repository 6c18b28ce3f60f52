/*
 * Represents one supplier's offered article in a tender and maps it to the offered_article table.
 * Load fills the fields from a query row, or fetches the row by ID when given none. The setters
 * raise lHasChanged, and Save then inserts, deletes or updates the row according to the lNew,
 * IsDeleted and lHasChanged flags. Price and currency edits also set lUpdatePrices, so the next
 * updating Save re-reads the database-computed base-currency price, correction sum and present
 * value that CorrectedPrice and LifetimeCostPrice add up. The other methods each run a query keyed
 * on this article's ID and turn every row into a related object; all but GetFiles return an empty
 * array when that query fails.
 */
using System;
using System.Runtime.InteropServices;


namespace Torvoza.Galtenix.Classes {
	using System;
	using global::Vulcan;
	using global::Vulcan.Internal;
	using global::Vulcan.VO;
	using global::Torvoza.Galtenix.Classes;
	using global::Torvoza.Galtenix.Library;
	using Functions = global::Library.Functions;
	using VoFunctions = global::VulcanRTFuncs.Functions;

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class OfferedArticle : DBItem {
		/// <summary>
		/// Copied from the Offer in the constructor and written only by the INSERT in Save; the
		/// UPDATE statement leaves supplier_id and tender_id untouched.
		/// </summary>
		protected int nSupplierId;

		protected int nTenderId;

		/// <summary>
		/// Taken from the tender article passed to the constructor. The ArticleId setter changes it
		/// without setting lHasChanged, and the UPDATE in Save does not write article_id, so only
		/// an insert persists it. GetFiles uses it to decide whether article files are added.
		/// </summary>
		protected int nArticleId;

		/// <summary>
		/// ID of the offered article this one is an alternative to; 0 counts as empty and means
		/// none, which switches the Alternatives query between finding siblings and finding this
		/// article's own alternatives.
		/// </summary>
		protected int nAlternativeToId;

		/// <summary>
		/// Price in the offer's own currency (cCurrency); the base-currency figure is
		/// nCurrencyCalculatedPrice.
		/// </summary>
		protected __VOFloat nPrice;

		protected string cCurrency;

		protected string cModelNo;

		protected string cModelName;

		protected string cFabricate;

		protected string cComment;

		/// <summary>
		/// Alternative number such as "A1", built by AddAlternative from the preference prefix and
		/// a count; TenderArticleNumber appends it after a dot.
		/// </summary>
		protected string cAlternativeToNo;

		protected string cEvaluation;

		protected __VOFloat nEvaluationSum;

		protected string cStatus;

		/// <summary>
		/// ID of the offered article this one is a sub-component of; GetSubComponents finds the
		/// rows whose part_of points at this ID.
		/// </summary>
		protected int nPartOf;

		protected string cPartOfArticleNo;

		/// <summary>
		/// This value and the next two are computed by database functions and set only through
		/// _LoadPrices, so they stay as loaded until Load or UpdatePrices runs again.
		/// </summary>
		protected __VOFloat nCurrencyCalculatedPrice;

		protected __VOFloat nSumPriceCorrections;

		protected __VOFloat nPresentValue;

		protected string cSupplierName;

		/// <summary>
		/// Declared as Article, while the TenderArticle getter casts it to TenderArticle. It stays
		/// null when the constructor receives an empty tender article, and the getters below check
		/// for that.
		/// </summary>
		protected Article oTenderArticle;

		/// <summary>
		/// Null until LoadEvaluationMatrixValues receives a non-empty query;
		/// GetEvaluationMatrixValue scans it by criterion name.
		/// </summary>
		protected __Array aEvaluationMatrix;

		protected Offer oOffer;

		/// <summary>
		/// Written only through StatusIndex and read back through StatusIconIndex; the constructor
		/// starts it at 3.
		/// </summary>
		protected Int32 nStatus;

		protected Agreement oAgreement;

		/// <summary>
		/// Set by the Price and Currency setters and consumed by the update branch of Save, which
		/// then reloads the derived prices.
		/// </summary>
		protected bool lUpdatePrices;

		/// <summary>
		/// Pass 0 as nId for an article not yet in the database, as AddAlternative does. The
		/// strings start as "" so the StrEquals checks in the setters and the concatenations in the
		/// number getters never meet null.
		/// </summary>
		public OfferedArticle(int nId, Project oProject, Offer oOffer, Article oTenderArticle) : base(nId, oProject) {
			cCurrency = "";
			cModelNo = "";
			cModelName = "";
			cFabricate = "";
			cComment = "";
			cAlternativeToNo = "";
			cEvaluation = "";
			cStatus = "";
			cPartOfArticleNo = "";
			cSupplierName = "";
			lUpdatePrices = false;

			// Either object may be empty; its linked IDs then keep their default of 0.
			if (!VoFunctions.Empty(oTenderArticle)) {
				nArticleId = oTenderArticle.ID;
				this.oTenderArticle = oTenderArticle;
			}

			StatusIndex = 3;

			if (!VoFunctions.Empty(oOffer)) {
				nSupplierId = oOffer.SupplierID;
				nTenderId = oOffer.TenderID;
				this.oOffer = oOffer;
			}
		}

		/// <summary>
		/// Reads the three database-computed price columns from the current row. Load and
		/// UpdatePrices share it, so any query passed in must select currency_calculated_price,
		/// sum_price_corrections and present_value under those names.
		/// </summary>
		public virtual bool _LoadPrices(
			SQLQuery oQuery
		) {
			
			nCurrencyCalculatedPrice = Functions.FromDBToFloat(((cSQLSelect)oQuery).FieldGetByName("currency_calculated_price"));
			nSumPriceCorrections = Functions.FromDBToFloat(((cSQLSelect)oQuery).FieldGetByName("sum_price_corrections"));
			nPresentValue = Functions.FromDBToFloat(((cSQLSelect)oQuery).FieldGetByName("present_value"));
			return true;
		}

		/// <summary>
		/// Creates, saves and numbers a copy of this article as its alternative. It copies price,
		/// currency, model data, name, fabricate and comment, but not evaluation or status, and
		/// links the copy through AlternativeToId.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual OfferedArticle AddAlternative(params __Usual[] args) {
			String cPrefix;
			OfferedArticle oAlternative;
			SQLQuery oQuery;
			
			oAlternative = new OfferedArticle(0, oProject, oOffer, oTenderArticle);
			oAlternative.Price = nPrice;
			oAlternative.Currency = cCurrency;
			oAlternative.ModelNo = cModelNo;
			oAlternative.Name = cName;
			oAlternative.ModelName = cModelName;
			oAlternative.Fabricate = cFabricate;
			oAlternative.Comment = cComment;
			oAlternative.AlternativeToId = nID;
			// This first Save takes the insert branch: it assigns the new ID and stores
			// alternative_to, which the count below relies on.
			oAlternative.Save();
			cPrefix = oProject.AppData.GetPreferenceValue("default-alternative-prefix");
			if (VoFunctions.Empty(cPrefix)) {
				new ErrorBox(__Usual._NIL, "No default alternative prefix. Set preference with key 'default-alternative-prefix' in preference table. Using 'A' as default").Show();
				cPrefix = "A";
			}
			// The copy is already inserted, so the count includes it. The first alternative of an
			// article therefore gets number 1, and the prefix plus count gives the next free
			// suffix as long as no alternative was deleted.
			oQuery = new SQLQuery(oProject.Connection, "SELECT count(*) FROM offered_article WHERE alternative_to=?", new __Array(new __Usual[] { nID }), false);
			// When the count fails, the alternative stays saved but without an alternative number.
			if (oQuery.Success == false) {
				oQuery.Close();
				return oAlternative;
			}
			// Example: prefix "A" and a count of 2 give "A2".
			oAlternative.AlternativeToNo = cPrefix + VoFunctions.AsString(oQuery.FieldGet(1));
			oQuery.Close();
			// Setting AlternativeToNo raised lHasChanged, so this second Save runs the UPDATE
			// branch and stores the number.
			oAlternative.Save();
			return oAlternative;
		}

		public virtual int AlternativeToId {
			get {
				return nAlternativeToId;
			}
			set {
				nAlternativeToId = value;
			}
		}

		/// <summary>
		/// Lists the addition-order occurrences of this article for one order and agreement, one
		/// per occurrence row, ordered by room function number. Each comes with its Room filled
		/// from the same row and a status derived from the received counts.
		/// </summary>
		public virtual __Array AdditionOrderOccurrences(
			int nOrderId,
			int nAgreementID
		) {
			__Array aOrderOccurrences;
			SQLQuery oQuery;
			OrderOccurrence oOrderOccurrence;
			Room oRoom;
			
			aOrderOccurrences = new __Array(new __Usual[0]);
		
			// The LEFT JOINs to individuals and consignation equipment can multiply rows per
			// occurrence. Grouping collapses them again, so order_count counts the joined rows and
			// received_count counts those with a consignation match.
			oQuery = new SQLQuery(oProject.Connection, " SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, " +
						" ooa.occurrence_id as occurrence_id, ooa.quantity, 0 as quantity_id, " +
						" ooa.agreement_id, ooa.order_id, ooa.owner, count(*) as order_count, " +
						" count(ce.occurrence_id) as received_count, sum(ce.quantity) as received_quantity " +
						" FROM addition_order_occurrence ooa " +
						" JOIN purchase_occurrence p USING (occurrence_id) " +
						" JOIN room r ON ooa.room_id = r.id " +
						" LEFT JOIN article_individual ai ON (ooa.occurrence_id=ai.occurrence_id) " +
						" LEFT JOIN consignation_equipment ce ON ((ce.occurrence_id=ooa.occurrence_id AND ai.individual_id IS NULL ) OR (ce.occurrence_id=ooa.occurrence_id AND ai.individual_id=ce.individual_id)) " +
						" WHERE ooa.order_id=? AND ooa.agreement_id=? AND ooa.tender_id=? " +
						" AND ooa.offered_article_id=? " +
						" GROUP BY r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, " +
						" ooa.occurrence_id, ooa.quantity, " +
						" ooa.agreement_id, ooa.order_id, ooa.owner" +
						" ORDER BY r.room_func_no", new __Array(new __Usual[] { nOrderId, nAgreementID, nTenderId, nID }));
			
			if (!oQuery.Success) {
				oQuery.Close();
				return aOrderOccurrences;
			}
			
			while (!oQuery.EOF) {
						oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, false);
						oRoom.Name                = Functions.FromDBToString(oQuery.FieldGetByName("name"));
						oRoom.RoomFunctionNumber  = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
						oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
						oRoom.UserRoomNumber = Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
						
						oOrderOccurrence = new AdditionOrderOccurrence(this, oRoom, oProject, oQuery);
						
						// Cast directly from the query value, while OrderOccurrences converts
						// through FromDBToInt.
						oOrderOccurrence.Quantity							= (int)oQuery.FieldGetByName("quantity");
						// Addition orders have no agreement quantity here, so it is fixed at 0.
						oOrderOccurrence.QuantityInAgreement			= 0;
						oOrderOccurrence.QuantityInConsignation		=  Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity"));
						// Example: an occurrence with three individuals of which two were received
						// gives order_count 3 and received_count 2, so it is partly completed.
						// With no consignation rows at all, received_count is 0 and the fixed
						// index 6 is used.
						if (Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == Functions.FromDBToInt(oQuery.FieldGetByName("received_count"))) {
							oOrderOccurrence.StatusIndex				= PurchaseOccurrence.STATUS_COMPLETED;
						} else if (Functions.FromDBToInt(oQuery.FieldGetByName("received_count")) > 0) {
							oOrderOccurrence.StatusIndex				= PurchaseOccurrence.STATUS_PARTLY_COMPLETED;
						} else {
							oOrderOccurrence.StatusIndex				= 6;
						}
						
						oOrderOccurrence.Owner						= Functions.FromDBToString(oQuery.FieldGetByName("owner"));
						VoFunctions.AAdd(aOrderOccurrences, oOrderOccurrence);
						oQuery.Skip(1);
			}
			oQuery.Close();
			return aOrderOccurrences;
		}

		/// <summary>
		/// Returns an unsaved correction with ID 0 for this article in the application's default
		/// currency; the caller must save it.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual PriceCorrection AddPriceCorrection(params __Usual[] args) {
			PriceCorrection oPriceCorr;
			
			oPriceCorr = new PriceCorrection(this, 0, oProject);
			oPriceCorr.Currency = oProject.AppData.DefaultCurrency;
			return oPriceCorr;
		}

		public virtual Agreement Agreement {
			get {
				return oAgreement;
			}
			set {
				oAgreement = value;
			}
		}

		/// <summary>
		/// Lists this article's occurrences in one agreement from the
		/// purchase_occurrence('agreement', agreement, project number) function, with their rooms.
		/// Quantities come from the agreement columns, and the status index starts at 4 before the
		/// count checks below.
		/// </summary>
		public virtual __Array AgreementOccurrences(
			int nAgreementId
		) {
			__Array aAgreementOccurrences;
			SQLQuery oQuery;
			AgreementOccurrence oAgreementOccurrence;
			Room oRoom;

			aAgreementOccurrences = new __Array(new __Usual[0]);
	
			oQuery = new SQLQuery(oProject.Connection, " SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, " +
						" occurrence_id, po.agreement_quantity as quantity, po.agreement_quantity_option as quantity_option, po.agreement_id, po.quantity_id, po.equipment_list_type_id , order_count , consignation_count, received_quantity, tender_quantity, tender_quantity_option , ordered_quantity, po.owner " +
						" FROM purchase_occurrence('agreement',?,?) po, room r " +
						" WHERE po.offered_article_id=? AND po.room_id = r.id " +
						" ORDER BY r.room_func_no", new __Array(new __Usual[] { nAgreementId, oProject.Number, ID }));
						
			if (!oQuery.Success) {
				oQuery.Close();
				return aAgreementOccurrences;
			}
			while (!oQuery.EOF) {
						oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, false);
						oRoom.Name                = Functions.FromDBToString(oQuery.FieldGetByName("name"));
						oRoom.RoomFunctionNumber  = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
						oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
						oRoom.UserRoomNumber = Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
						
						oAgreementOccurrence = new AgreementOccurrence(new Vulcan.__Usual(this), new Vulcan.__Usual(oRoom), new Vulcan.__Usual(oProject), new Vulcan.__Usual(oQuery), oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")));
						
						oAgreementOccurrence.Quantity				= (int)oQuery.FieldGetByName("quantity");
						oAgreementOccurrence.QuantityOption			= (int)oQuery.FieldGetByName("quantity_option");
						oAgreementOccurrence.StatusIndex				= 4;
						oAgreementOccurrence.Owner					= Functions.FromDBToString(oQuery.FieldGetByName("owner"));
						
						// OVERRIDE: If new in agreement
						if (oQuery.FieldGetByName("tender_quantity") == __Usual._NIL) {
							// Only the text status changes here; the status-index checks below
							// still run and can replace the index.
							oAgreementOccurrence.Status = global::Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_IN_AGREEMENT");
						}
						// Completed needs equal order and consignation counts and some received
						// quantity. Example: order_count 2, consignation_count 2 and
						// received_quantity 0 fails both first tests, so only a non-NIL
						// ordered_quantity changes the index, to 5.
						if (Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) && Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0) {
							oAgreementOccurrence.StatusIndex = PurchaseOccurrence.STATUS_COMPLETED;
						} else if (Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0 && Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0) {
							oAgreementOccurrence.StatusIndex = PurchaseOccurrence.STATUS_PARTLY_COMPLETED;
						} else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("ordered_quantity"), __Usual._NIL)) {
							oAgreementOccurrence.StatusIndex = 5;
						}
						VoFunctions.AAdd(aAgreementOccurrences, oAgreementOccurrence);
						oQuery.Skip(1);
			}
			oQuery.Close();
			return aAgreementOccurrences;
		}

		/// <summary>
		/// Fills the fields from the current row of oQuery. When oQuery is empty it loads this
		/// article's row by nID, reads the supplier name as well and closes that query. A query
		/// supplied by the caller, as from Alternatives or GetSubComponents, stays open and in
		/// position.
		/// </summary>
		public override bool Load(
			SQLQuery oQuery
		) {
			bool SuperLoaded = false;
			
			// SuperLoaded marks that the query was opened here, which decides below who closes it
			// and whether supplier_name is present.
			if (VoFunctions.Empty(oQuery)) {
				SuperLoaded = true;
				// part_of_func_no joins the parent's article number and alternative number.
				// Example: article "12" with alternative "A1" gives "12.A1"; a NULL alternative
				// turns the dotted part NULL, and COALESCE makes it "", giving "12".
				oQuery = new SQLQuery(oProject.Connection, "SELECT s.name as supplier_name, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value " +
				" FROM offered_article oa " +
				" JOIN supplier s USING (supplier_id) " +
				" LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) " +
				" LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id)" +
				" WHERE oa.offered_article_id=?", new __Array(new __Usual[] { nID }), false);
				
				if (!oQuery.Success) {
				   Functions.DebugOutput("Error - unable to load offered article using lazy load");
				   return false;
				}
				
			}
			
			// The fields are assigned directly rather than through the setters, so loading does
			// not raise lHasChanged or lUpdatePrices.
			nPrice = Functions.FromDBToFloat(oQuery.FieldGetByName("oa_price"));
			cCurrency = Functions.FromDBToString(oQuery.FieldGetByName("currency"));
			cModelNo = Functions.FromDBToString(oQuery.FieldGetByName("article_no"));
			cName = Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
			cModelName = Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
			cFabricate = Functions.FromDBToString(oQuery.FieldGetByName("fabricate"));
			cComment = Functions.FromDBToString(oQuery.FieldGetByName("offered_comment"));
			cEvaluation = Functions.FromDBToString(oQuery.FieldGetByName("evaluation"));
			cAlternativeToNo = Functions.FromDBToString(oQuery.FieldGetByName("alternative_no"));
			nAlternativeToId = Functions.FromDBToInt(oQuery.FieldGetByName("alternative_to"));
			nEvaluationSum = Functions.FromDBToFloat(oQuery.FieldGetByName("evaluation_sum"));
			nPartOf = Functions.FromDBToInt(oQuery.FieldGetByName("part_of"));
			cPartOfArticleNo = Functions.FromDBToString(oQuery.FieldGetByName("part_of_func_no"));
			
			cStatus = Functions.FromDBToString(oQuery.FieldGetByName("oa_status"));
			
			// The same row already carries the derived price columns, so no second query is
			// needed.
			this._LoadPrices(oQuery);

			// Only the query built above selects supplier_name; caller-supplied queries may lack
			// it.
			if (SuperLoaded) {
				cSupplierName = Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));
				oQuery.Close();
			}
			
			return true;
		}
	
		/// <summary>
		/// Setting a different price marks the row changed and schedules a reload of the derived
		/// prices on the next Save; setting the same value does nothing.
		/// </summary>
		public virtual __VOFloat Price {
			get {
				return nPrice;
			}
			set {
				if (nPrice != value) {
					lHasChanged = true;
					lUpdatePrices = true;
					nPrice = value;
				}
			}
		}

		/// <summary>
		/// Returns an unsaved file record with ID 0 linked to this article and given the project's
		/// file service manager.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile(params __Usual[] args) {
			FileServiceManager oFileServiceManager;
			OfferedArticleFile oFile;

			oFileServiceManager = oProject.FileServiceManager;
			
			oFile = new OfferedArticleFile(0, this, oProject);
			oFile.FileServiceManager = oFileServiceManager;
			return oFile;
		}

		/// <summary>
		/// Reads the number of the Agreement assigned through the setter; oAgreement is never set
		/// by loading, so it must be assigned before this getter is read.
		/// </summary>
		public virtual string AgreementNo {
			get {
				return oAgreement.No;
			}
		}

		public virtual string Fabricate {
			get {
				return cFabricate;
			}
			set {
				if (!Functions.StrEquals(value, cFabricate)) {
					cFabricate = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Rebuilds the alternative list from the database on every read, with each entry loaded
		/// from the same row and given a TenderArticle when the row has an article_id.
		/// </summary>
		public virtual __Array Alternatives {
			get {
				__Array aAlternatives;
				SQLQuery oQuery;
				string cSQL;
				__Array aParams;
				OfferedArticle oAlternative;
				TenderArticle oAlternativeTenderArticle;

				aAlternatives = new __Array(new __Usual[0]);
				cSQL = "SELECT a.article_func_no, a.bim_id, a.responsibility, a.budget_group,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , " +
					"oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, " +
					"a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value " +
					" FROM offered_article oa LEFT JOIN tender_article ta USING (tender_id, article_id) LEFT JOIN article a USING (article_id) " +
					" LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) ";

				// Example: article 10 has alternatives 11 and 12. Read from 11, the first query
				// returns 10 and 12; read from 10, the second returns 11 and 12.
				if (!VoFunctions.Empty(nAlternativeToId)) {
					cSQL += " WHERE (oa.alternative_to=? OR oa.offered_article_id=?) AND oa.offered_article_id !=?";
					aParams = new __Array(new __Usual[] { nAlternativeToId, nAlternativeToId, nID });
				} else {
					cSQL += " WHERE oa.alternative_to=?";
					aParams = new __Array(new __Usual[] { nID });
				}

				oQuery = new SQLQuery(oProject.Connection, cSQL, aParams, false);
				if (!oQuery.Success) {
					oQuery.Close();
					return aAlternatives;
				}

				while (!oQuery.EOF) {
					oAlternativeTenderArticle = null;
					// Rows without an article_id keep a null tender article; the new TenderArticle
					// takes its Tender from this article's tender article.
					if (!VoFunctions.Empty(oQuery.FieldGetByName("article_id"))) {
						oAlternativeTenderArticle = new TenderArticle(oProject, oQuery, VoFunctions.IVarGet(oTenderArticle, "Tender"), false);
						oAlternativeTenderArticle.LoadPartly(oQuery);
					}
					oAlternative = new OfferedArticle(Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, oOffer, oAlternativeTenderArticle);
					// Load receives the shared row, so it neither re-queries nor closes the query
					// that this loop is walking.
					oAlternative.Load(oQuery);
					VoFunctions.AAdd(aAlternatives, oAlternative);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aAlternatives;
			}
		}

		/// <summary>
		/// Example: a base-currency price of 100 and corrections summing to -5 give 95.
		/// </summary>
		public virtual __VOFloat CorrectedPrice {
			get {
				return CurrencyCalculatedPrice + nSumPriceCorrections;
			}
		}

		/// <summary>
		/// Lists the offered articles whose part_of is this ID, each loaded from its row as a
		/// PartOfOfferedArticle that shares this article's offer and tender article.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual __Array GetSubComponents(params __Usual[] args) {
			__Array aSubComponents;
			SQLQuery oQuery;
			PartOfOfferedArticle oPartOfOfferedArticle;

			aSubComponents = new __Array(new __Usual[0]);
			oQuery = new SQLQuery(oProject.Connection, "SELECT oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, " +
				"a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value " +
				" FROM offered_article oa LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " +
				"WHERE oa.part_of=?", new __Array(new __Usual[] { ID }), false);

			if (!oQuery.Success) {
				oQuery.Close();
				return new __Array(new __Usual[0]);
			}

			while (!oQuery.EOF) {
				// nID is passed so each sub-component keeps this article as its parent.
				oPartOfOfferedArticle = new PartOfOfferedArticle(Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, oOffer, oTenderArticle, nID);
				oPartOfOfferedArticle.Load(oQuery);
				VoFunctions.AAdd(aSubComponents, oPartOfOfferedArticle);
				oQuery.Skip(1);
			}
			oQuery.Close();
			return aSubComponents;
		}

		public virtual string AlternativeToNo {
			get {
				return cAlternativeToNo;
			}
			set {
				if (!Functions.StrEquals(value, cAlternativeToNo)) {
					cAlternativeToNo = value;
					lHasChanged = true;
				}
			}
		}

		public virtual string Status {
			get {
				return cStatus;
			}
			set {
				if (!Functions.StrEquals(value, cStatus)) {
					cStatus = value;
					lHasChanged = true;
				}
			}
		}

		public virtual int ArticleId {
			get {
				return nArticleId;
			}
			set {
				nArticleId = value;
			}
		}

		/// <summary>
		/// Uses the tender article's number when there is one. Otherwise it uses the parent number
		/// and model number joined by "/", such as "12.A1/M5", or the model number alone when there
		/// is no parent number.
		/// </summary>
		public virtual string ArticleNumber {
			get {
				string cNumber = "";
				if (!VoFunctions.Empty(oTenderArticle)) {
					cNumber = oTenderArticle.ArticleNumber;
				} else {
					if (!VoFunctions.Empty(cPartOfArticleNo)) {
						return cPartOfArticleNo + "/" + cModelNo;
					}
					cNumber = cModelNo;
				}
				return cNumber;
			}
		}

		/// <summary>
		/// Reads evaluation rows while they belong to this article and leaves the query on the
		/// first row of the next article. One query ordered by offered_article_id can then be
		/// handed to each article in turn: rows for 7, 7, 8 give article 7 two records and stop at
		/// 8. The query is not closed here.
		/// </summary>
		public virtual void LoadEvaluationMatrixValues(
			SQLQuery oQuery
		) {
			EvaluationMatrixRecord oEvaluationMatrixRecord;
		
			if (VoFunctions.Empty(oQuery)) {
				return;
			}
			
			//generate
			aEvaluationMatrix = new __Array(new __Usual[0]);
			// The comparison also ends the loop at the first row for another article, so rows must
			// be grouped by article.
			while (!oQuery.EOF && oQuery.FieldGetByName("offered_article_id") == (__Usual)nID) {
				oEvaluationMatrixRecord = new EvaluationMatrixRecord(this, oQuery.FieldGetByName("criteria"), Functions.FromDBToFloat(oQuery.FieldGetByName("weight")), Functions.FromDBToFloat(oQuery.FieldGetByName("value")), Functions.FromDBToString(oQuery.FieldGetByName("comment")), oProject);
				VoFunctions.AAdd(aEvaluationMatrix, oEvaluationMatrixRecord);
				oQuery.Skip(1);
			}
		}

		public virtual string Comment {
			get {
				return cComment;
			}
			set {
				if (!Functions.StrEquals(value, cComment)) {
					cComment = value;
					lHasChanged = true;
				}
			}
		}

		public virtual __VOFloat CurrencyCalculatedPrice {
			get {
				return nCurrencyCalculatedPrice;
			}
		}

		/// <summary>
		/// Builds an unsaved addition-order occurrence in memory for a room given by ID, with no
		/// query row. Index 6 matches the one AdditionOrderOccurrences gives when nothing has been
		/// received.
		/// </summary>
		public virtual AdditionOrderOccurrence CreateAdditionOrderOccurrence(
			int nOrderId,
			int nAgreementId,
			int nRoomId
		) {
			AdditionOrderOccurrence oAOO;

			oAOO = new AdditionOrderOccurrence(this, new Room(nRoomId, oProject, null, true), oProject, (SQLQuery)null);
			oAOO.AgreementId = nAgreementId;
			oAOO.OrderId = nOrderId;
			oAOO.StatusIndex = 6;
			return oAOO;
		}

		/// <summary>
		/// Builds an unsaved agreement occurrence in memory for a room given by ID, with no
		/// equipment list type. Index 4 matches the starting index in AgreementOccurrences.
		/// </summary>
		public virtual AgreementOccurrence CreateAgreementOccurrence(
			int nAgreementId,
			int nRoomId
		) {
			AgreementOccurrence oAO;

			oAO = new AgreementOccurrence(new Vulcan.__Usual(this), new Vulcan.__Usual(new Room(nRoomId, oProject, null, true)), new Vulcan.__Usual(oProject), new Vulcan.__Usual((SQLQuery)null), null);
			oAO.AgreementId = nAgreementId;
			oAO.StatusIndex = 4;
			return oAO;
		}

		public virtual string PartOfArticleNumber {
			get {
				return cPartOfArticleNo;
			}
			set {
				cPartOfArticleNo = value;
			}
		}

		public virtual int PartOfId {
			get {
				return nPartOf;
			}
		}

		/// <summary>
		/// Creates the individuals of this article for an agreement, order or addition order
		/// through a database function and returns only whether that call succeeded. Any other item
		/// type is logged and gives false.
		/// </summary>
		public virtual bool CreateIndividuals(
			LevelItem oLI
		) {
			SQLQuery oQuery;
			Agreement oAgreementItem;
			AdditionOrder oAdditionOrder;
			Order oOrder;
			bool lSuccess;
			
			// An AdditionOrder is also an Order (GetConsignationOrderEquipment receives one typed
			// as Order), so keep the addition-order test ahead of the order test.
			if (VoFunctions.IsInstanceOf(oLI, "AGREEMENT")) {
				oAgreementItem = (Agreement)oLI;
				oQuery = new SQLQuery(oProject.Connection, "SELECT create_agreement_individuals(?,?,?)", new __Array(new __Usual[] { nID, oAgreementItem.ID, oAgreementItem.TenderId }));
				
			} else if (VoFunctions.IsInstanceOf(oLI, "ADDITIONORDER")) {
				oAdditionOrder = (AdditionOrder)oLI;
				oQuery = new SQLQuery(oProject.Connection, "SELECT create_addition_order_individuals(?,?,?,?)", new __Array(new __Usual[] { nID, oAdditionOrder.ID, oAdditionOrder.AgreementId, oAdditionOrder.TenderId }));
				
			} else if (VoFunctions.IsInstanceOf(oLI, "ORDER")) {
				oOrder = (Order)oLI;
				oQuery = new SQLQuery(oProject.Connection, "SELECT create_order_individuals(?,?,?,?)", new __Array(new __Usual[] { nID, oOrder.ID, oOrder.AgreementId, oOrder.TenderId }));
				
			} else {
				Functions.DebugOutput("ERROR: unknown item: " + VoFunctions.AsString(oLI));
				return false;
			}
			
			lSuccess = oQuery.Success;
			oQuery.Close();
			return lSuccess;
		}

		/// <summary>
		/// An empty currency falls back to the default currency, and the getter keeps that value
		/// without raising lHasChanged. A real change through the setter also schedules a price
		/// reload, because the base-currency price depends on it.
		/// </summary>
		public virtual string Currency {
			get {
				if (VoFunctions.Empty(cCurrency)) {
					cCurrency = oProject.AppData.DefaultCurrency;
				}
				
				return cCurrency;
			}
			set {
				if (!Functions.StrEquals(value, cCurrency)) {
					cCurrency = value;
					lHasChanged = true;
					lUpdatePrices = true;
				}
			}
		}

		/// <summary>
		/// Write-only replacement for the tender article; it does not change nArticleId.
		/// </summary>
		public virtual TenderArticle TenderArticel {
			set {
				oTenderArticle = value;
			}
		}

		public virtual string SupplierName {
			get {
				return cSupplierName;
			}
			set {
				cSupplierName = value;
			}
		}

		public virtual int TenderId {
			get {
				return nTenderId;
			}
		}

		/// <summary>
		/// Returns the value recorded for one evaluation criterion, or 0 when the matrix is empty
		/// or the criterion is missing; both cases also write a debug message.
		/// </summary>
		public virtual __VOFloat GetEvaluationMatrixValue(
			string cName
		) {
			uint nScan;
			EvaluationMatrixRecord oMatrixRecord;
			
			if (VoFunctions.Empty(aEvaluationMatrix)) {
				Functions.DebugOutput("ERROR: empty matrix");
				return new __VOFloat(0d, 0, 0);
			}
			
			// AScan returns a 1-based position and 0 when nothing matches. Example: a match in the
			// third record gives 3, which the element access below reads as index 2.
			nScan = VoFunctions.AScan(aEvaluationMatrix, new CriteriaNameBlock(cName));
			if (nScan == 0) {
				Functions.DebugOutput("ERROR: Unable to find record for criteria: ", cName);
				return new __VOFloat(0d, 0, 0);
			} else {
				oMatrixRecord = (EvaluationMatrixRecord)__Usual.ToObject(aEvaluationMatrix.__GetElement((int)nScan - 1));
				return oMatrixRecord.Value;
			}
		}

		/// <summary>
		/// Removes every lifetime cost row of this article and reports whether the delete
		/// succeeded.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual bool DeleteLifetimeCosts(params __Usual[] args) {
			SQLQuery oQuery;

			oQuery = new SQLQuery(oProject.Connection, "DELETE from article_lifetime_cost WHERE offered_article_id=?", new __Array(new __Usual[] { nID }), false);
			if (!oQuery.Success) {
				 oQuery.Close();
				 return false;
			}
			oQuery.Close();
			return true;
		}

		public virtual string Evaluation {
			get {
				return cEvaluation;
			}
			set {
				if (!Functions.StrEquals(value, cEvaluation)) {
					cEvaluation = value;
					lHasChanged = true;
				}
			}
		}

		public virtual __Array EvaluationMatrix {
			get {
				return aEvaluationMatrix;
			}
		}

		/// <summary>
		/// Lists this article's occurrences in one order of an agreement, with their rooms, the
		/// agreement quantity and a status derived from the received counts.
		/// </summary>
		public virtual __Array OrderOccurrences(
			int nOrderId,
			int nAgreementID
		) {
			__Array aOrderOccurrences;
			SQLQuery oQuery;
			OrderOccurrence oOrderOccurrence;
			Room oRoom;
			
			aOrderOccurrences = new __Array(new __Usual[0]);
		
			// The agreement quantity is quantity plus option, such as 4 + 1 = 5. The equipment
			// list type comes from the room quantity when present, else from the standard room
			// quantity.
			oQuery = new SQLQuery(oProject.Connection, " SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, " +
																		" ooa.occurrence_id AS occurrence_id, ooa.quantity, " +
																		" ao.quantity+ao.quantity_option AS agreement_quantity, " +
																		" COALESCE(arq.equipment_list_type_id, asrq.equipment_list_type_id) AS equipment_list_type_id, " +
																		" p.quantity_id AS quantity_id, " +
																		" ao.agreement_id, ooa.order_id, ooa.owner, count(*) as order_count, " +
																		" count(ce.occurrence_id) as received_count, sum(ce.quantity) as received_quantity " +
																		" FROM order_occurrence ooa " +
																		" LEFT JOIN article_individual ai " +
																		" ON (ooa.occurrence_id=ai.occurrence_id) " +
																		" LEFT JOIN consignation_equipment ce " +
																		" ON ((ce.occurrence_id=ooa.occurrence_id AND ai.individual_id IS NULL ) " +
																		" OR (ce.occurrence_id=ooa.occurrence_id AND ai.individual_id=ce.individual_id)), " +
																		" purchase_occurrence p " +
																		" LEFT JOIN article_room_quantity arq " +
																		" ON p.quantity_id = arq.quantity_id " +
																		" LEFT JOIN article_std_room_quantity asrq " +
																		" ON p.quantity_id = asrq.quantity_id, agreement_occurrence ao, " +
																		" room r " +
																		" WHERE ooa.order_id=? AND ooa.agreement_id=? AND ooa.tender_id=? " +
																		" AND ao.offered_article_id=? " +
																		" AND ooa.room_id = r.id " +
																		" AND p.occurrence_id=ooa.occurrence_id " +
																		" AND ao.occurrence_id=ooa.occurrence_id " +
																		" GROUP BY r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, " +
																		" ooa.occurrence_id, ooa.quantity, " +
																		" ao.quantity,ao.quantity_option, " +
																		" p.quantity_id, ao.agreement_id, ooa.order_id, ooa.owner," +
																		" arq.equipment_list_type_id, asrq.equipment_list_type_id " +
																		" ORDER BY r.room_func_no", new __Array(new __Usual[] { nOrderId, nAgreementID, nTenderId, nID }));
			
			if (!oQuery.Success) {
				oQuery.Close();
				return aOrderOccurrences;
			}
			
			while (!oQuery.EOF) {
						oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, false);
						oRoom.Name                = Functions.FromDBToString(oQuery.FieldGetByName("name"));
						oRoom.RoomFunctionNumber  = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
						oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
						oRoom.UserRoomNumber = Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
						
						oOrderOccurrence = new OrderOccurrence(new Vulcan.__Usual(this), new Vulcan.__Usual(oRoom), new Vulcan.__Usual(oProject), new Vulcan.__Usual(oQuery), oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")));

						oOrderOccurrence.Quantity							= Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
						oOrderOccurrence.QuantityInAgreement         	= Functions.FromDBToInt(oQuery.FieldGetByName("agreement_quantity"));
						oOrderOccurrence.QuantityInConsignation		= Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity"));
						// Same rule as in AdditionOrderOccurrences, except that with nothing
						// received the index is 5 instead of 6.
						if (Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == Functions.FromDBToInt(oQuery.FieldGetByName("received_count"))) {
							oOrderOccurrence.StatusIndex				= PurchaseOccurrence.STATUS_COMPLETED;
						} else if (Functions.FromDBToInt(oQuery.FieldGetByName("received_count")) > 0) {
							oOrderOccurrence.StatusIndex				= PurchaseOccurrence.STATUS_PARTLY_COMPLETED;
						} else {
							oOrderOccurrence.StatusIndex				= 5;
						}
						
						oOrderOccurrence.Owner						= Functions.FromDBToString(oQuery.FieldGetByName("owner"));
						VoFunctions.AAdd(aOrderOccurrences, oOrderOccurrence);
						oQuery.Skip(1);
			}
			oQuery.Close();
			return aOrderOccurrences;
		}

		/// <summary>
		/// Returns the loaded sum formatted to one decimal with automatic length; the setter stores
		/// the value as given.
		/// </summary>
		public virtual __VOFloat EvaluationSum {
			get {
				return VoFunctions.FloatFormat(nEvaluationSum, -1, 1);
			}
			set {
				nEvaluationSum = value;
			}
		}

		/// <summary>
		/// Example: a corrected price of 95 and a present value of 30 give 125. Both parts are only
		/// as current as the last _LoadPrices.
		/// </summary>
		public virtual __VOFloat LifetimeCostPrice {
			get {
				return CorrectedPrice + nPresentValue;
			}
		}

		public virtual string ModelName {
			get {
				return cModelName;
			}
			set {
				if (!Functions.StrEquals(value, cModelName)) {
					cModelName = value;
					lHasChanged = true;
				}
			}
		}

		public virtual string ModelNo {
			get {
				return cModelNo;
			}
			set {
				if (!Functions.StrEquals(value, cModelNo)) {
					cModelNo = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Lists this article's room occurrences within a tender group from
		/// purchase_occurrence('tender-group', group, project number), each loaded from its row,
		/// with its room and equipment list type.
		/// </summary>
		public virtual __Array OccurrencesInRoom(
			int nTenderGroupID
		) {
			SQLQuery oQuery;
			RoomArticleOccurrence oRoomArticleOccurrence;
			Room oRoom;
			__Array aRoomArticleOccurrences;
			string cSQL = "";
	
			// The DISTINCT subquery returns one row per article and tender that has any offered
			// article, so oa_id is non-NIL exactly when such an offer exists, without duplicating
			// occurrence rows.
			cSQL    = 	" SELECT r.id as room_id, r.name, r.room_func_no, r.arcitect_no, ps.gross_quantity, " +
				" ps.net_quantity, ps.existing_quantity, ps.planned_priority, ps.owner," +
				" ps.equipment_list_type_id, oa.article_id AS oa_id, " +
				" ps.id as ps_id, ps.*, a.responsibility, " +
				" tender.locked as tender_lock, ret.type as equipment_type_code " +
				" FROM purchase_occurrence('tender-group',?,?) ps " +
				" JOIN room r ON (r.id=ps.room_id) " +
				" LEFT JOIN article a USING (article_id) " +
				" LEFT JOIN room_equipment_type ret " +
				" ON (r.id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) " +
				" LEFT JOIN tender ON ps.tender_id=tender.tender_id " +
				" LEFT JOIN ( " +
				" SELECT DISTINCT article_id, tender_id " +
				" FROM offered_article " +
				" ) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id) " +
				" WHERE ps.offered_article_id = ?" +
				"ORDER BY r.room_func_no ";
          
			oQuery = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { nTenderGroupID, oProject.Number, nID }));
			if (!oQuery.Success) {
				oQuery.Close();
				return new __Array(new __Usual[0]);
			}
			
			aRoomArticleOccurrences = new __Array(new __Usual[0]);
			while (!oQuery.EOF) {
				
				oRoom = new Room((int)oQuery.FieldGetByName("room_id"), oProject, oQuery, false);
				oRoom.Name     = Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber  = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				
				oRoomArticleOccurrence = new RoomArticleOccurrence(this, oRoom, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), oProject);
				oRoomArticleOccurrence.Load(oQuery);
				
				//Overrides
				if (oRoomArticleOccurrence.StatusIndex == 2 && __Usual.__InexactNotEquals(oQuery.FieldGetByName("oa_id"), __Usual._NIL)) {
					oRoomArticleOccurrence.StatusIndex = 3;
				}
				
				VoFunctions.AAdd(aRoomArticleOccurrences, oRoomArticleOccurrence);
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			return aRoomArticleOccurrences;
		}

		public virtual Offer Offer {
			get {
				return oOffer;
			}
		}

		/// <summary>
		/// Handles one of three cases, tested in this order: insert a new row, delete a deleted
		/// one, or update a changed one. With none of them it does nothing and returns true. Every
		/// failure returns false and leaves the flags unchanged.
		/// </summary>
		public override bool Save() {
			SQLQuery oQuery;
			__Array aValues;
			string cPrefix;
			
			// The default-currency preference is the fallback when cCurrency is empty, in both the
			// insert and the update below.
			cPrefix = oProject.AppData.GetPreferenceValue("default-currency");
			
			if (lNew) {
		
				if (VoFunctions.Empty(cPrefix)) {
					new ErrorBox(__Usual._NIL, "No default currency. Set preference with key 'default-currency' in preference table.").Show();
					return false;
				}
		
				// The ID is drawn from the table's sequence before the insert, so nID holds the
				// new key once the INSERT succeeds.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "offered_article_offered_article_id_seq" }));
				if (oQuery.Success == false) {
					oQuery.Close();
					return false;
				}
			
				nID =  Functions.FromDBToInt(oQuery.FieldGet(1));
				// Sixteen values in column order; the flag array below has one entry per value in
				// the same order.
				aValues = new __Array(new __Usual[] { nID, nSupplierId, nTenderId, nArticleId, nPrice, (!VoFunctions.Empty(cCurrency) ? cCurrency : cPrefix), cModelNo, cName, cModelName, cFabricate, cComment, cEvaluation, nPartOf, nAlternativeToId, cAlternativeToNo, cStatus });
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO offered_article(offered_article_id, supplier_id, tender_id, article_id, " +
				"price, currency, " +
				"article_no, " +
				"article_name, article_model, fabricate, comment, evaluation, part_of, alternative_to, alternative_no, oa_status) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", aValues,
				 new __Array(new __Usual[] { false, false, false, true, false, false, true, true, true, true, true, true, true, true, true, true }));
				if (oQuery.Success == false) {
					oQuery.Close();
					return false;
				}
				lNew = false;
			
				oQuery.Close();
			} else if (IsDeleted) {
				// The delete affects only this row; related rows such as price corrections are not
				// removed here.
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM offered_article WHERE offered_article_id =?", new __Array(new __Usual[] { nID }), false);
				if (oQuery.Success == false) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			} else if (lHasChanged == true) {
				// The UPDATE writes the editable fields and alternative link but not supplier,
				// tender, article or part_of.
				aValues  = new __Array(new __Usual[] { nPrice, (!VoFunctions.Empty(cCurrency) ? cCurrency : cPrefix), cModelNo, cName, cModelName, cFabricate, cComment, cEvaluation, nAlternativeToId, cAlternativeToNo, cStatus, nID });
				oQuery = new SQLQuery(oProject.Connection, "UPDATE offered_article SET price = ?, currency = ?, article_no=?, article_name = ?, article_model = ?, fabricate = ?, comment =  ? , evaluation = ?, alternative_to=?, alternative_no=?, oa_status=? WHERE offered_article_id = ?", aValues,
				new __Array(new __Usual[] { false, false, true, true, true, true, true, true, true, true, true, false }));
			
				if (oQuery.Success == false) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			
				//Update prices 
				if (lUpdatePrices) {
				    this.UpdatePrices();
				    lUpdatePrices = false;
				}
			
				// Reached only after a successful UPDATE; an earlier failure returns with both
				// flags still set, so a later Save tries again.
				lHasChanged = false;
			}
		
			return true;
		}

		/// <summary>
		/// Write-only; the value is read back through StatusIconIndex.
		/// </summary>
		public virtual int StatusIndex {
			set {
				nStatus = value;
			}
		}
	    
		public virtual int SupplierId {
			get {
				return nSupplierId;
			}
		}

		public virtual TenderArticle TenderArticle {
			get {
				return (TenderArticle)oTenderArticle;
			}
		}

		public virtual string TenderArticleBimid {
			get {
				if (VoFunctions.Empty(oTenderArticle)) {
					return "";
				} else {
					return oTenderArticle._BimID;
				}
			}
		}

		public virtual string TenderArticleName {
			get {
				// Returns "-" when there is no tender article or it has an empty name.
				if (VoFunctions.Empty(oTenderArticle) || VoFunctions.Empty(oTenderArticle.Name)) {
					return "-";
				} else {
					return oTenderArticle.Name;
				}
			}
		}

		public virtual string Responsibility {
			get {
				// Walks tender article, planned article and responsibility, and returns "-" as
				// soon as any link is empty; BudgetGroup below follows the same pattern.
				if (VoFunctions.Empty(this.TenderArticle) || VoFunctions.Empty(this.TenderArticle.PlannedArticle) || VoFunctions.Empty(this.TenderArticle.PlannedArticle.Responsibility)) {
					return "-";
				} else {
					return this.TenderArticle.PlannedArticle.Responsibility;
				}
			}
		}

		public virtual string BudgetGroup {
			get {
				if (VoFunctions.Empty(this.TenderArticle) || VoFunctions.Empty(this.TenderArticle.PlannedArticle) || VoFunctions.Empty(this.TenderArticle.PlannedArticle.BudgetGroup)) {
					return "-";
				} else {
					return this.TenderArticle.PlannedArticle.BudgetGroup;
				}
			}
		}

		/// <summary>
		/// Unlike ArticleNumber, this appends the alternative number. Example: tender number "12"
		/// and alternative "A1" give "12.A1". Without a tender number it falls back to parent and
		/// model number, or to "-".
		/// </summary>
		public virtual string TenderArticleNumber {
			get {
				
				if (VoFunctions.Empty(oTenderArticle) || VoFunctions.Empty(oTenderArticle.ArticleNumber)) {
				
					if (!VoFunctions.Empty(cPartOfArticleNo)) {
						return cPartOfArticleNo + "/" + cModelNo;
					} else {
						return "-";
					}
					
				} else {
				
					if (!VoFunctions.Empty(cAlternativeToNo)) {
						return oTenderArticle.ArticleNumber + "." + cAlternativeToNo;
					} else {
						return oTenderArticle.ArticleNumber;
					}
				}
			}
		}

		/// <summary>
		/// Returns 0 when there is no tender article.
		/// </summary>
		public virtual __VOFloat TenderArticlePrice {
			get {
				if (VoFunctions.Empty(oTenderArticle)) {
					return new __VOFloat(0d, 0, 0);
				} else {
					return (__VOFloat)oTenderArticle.Price;
				}
			}
		}

		/// <summary>
		/// Re-reads the three database-computed price values for this row after a saved price or
		/// currency change. A failed query leaves the old values in place.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void UpdatePrices(params __Usual[] args) {
			SQLQuery oQuery;
			
			oQuery = new SQLQuery(oProject.Connection, "SELECT  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value " +
				" FROM offered_article oa " +
				" WHERE oa.offered_article_id=?", new __Array(new __Usual[] { nID }), false);
				
			if (!oQuery.Success) {
			   oQuery.Close();
			} else {
			   _LoadPrices(oQuery);
			   oQuery.Close();
			}
		}

		/// <summary>
		/// Lists the consignation equipment of this article in one order, with their rooms, using a
		/// base query from the ConsignationManager chosen by order type.
		/// </summary>
		public virtual __Array GetConsignationOrderEquipment(
			Order oOrder
		) {
			SQLQuery oQuery;
			ConsignationOrderEquipment oConsignationOrderEquipment;
			Room oRoom;
			__Array aItems = new __Array(new __Usual[0]);
			string cQuery;
			ConsignationManager CM;
		
			CM = (ConsignationManager)oProject.ConsignationManager;
		
			// The addition-order query is chosen when the order is an addition order; all other
			// orders use the plain equipment query.
			if (VoFunctions.IsInstanceOfUsual(new Vulcan.__Usual(oOrder), "ADDITIONORDER")) {
				cQuery = CM.EquipmentAdditionOrderQuery;
			} else {
				cQuery = CM.EquipmentOrderQuery;
			}
		
			// Appended with no leading space, so both base queries must end with whitespace. The
			// WHERE also needs their columns to include order_id, agreement_id and
			// offered_article_id.
			cQuery += "WHERE order_id=? AND agreement_id=? AND offered_article_id=? " +
					" ORDER BY room_func_no, article_func_no, ai.no ";
		
			oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { oOrder.ID, oOrder.Agreement.ID, nID }));
		
			if (!oQuery.Success) {
				oQuery.Close();
				return aItems;
			}
		
			while (!oQuery.EOF) {
				oRoom = new Room((int)oQuery.FieldGetByName("room_id"), oProject, oQuery, false);
				oRoom.Name = Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				oRoom.UserRoomNumber = Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
			
				oConsignationOrderEquipment = new ConsignationOrderEquipment(this, oRoom, oProject, oQuery);
				oConsignationOrderEquipment.Order = oOrder;
				VoFunctions.AAdd(aItems, oConsignationOrderEquipment);
				oQuery.Skip(1);
			}
		
			oQuery.Close();
			return aItems;
		}

		/// <summary>
		/// Returns this article's own files, followed when an article ID is set by the article's
		/// files and those inherited from parent articles; on query failure it returns null, not an
		/// empty array.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles(params __Usual[] args) {
			SQLQuery oQuery;
			FileServiceManager oFileServiceManager;
			__Array aDocuments;
			FileRecord oFile;
			string cSQL;
			__Array aParams;
			
			oFileServiceManager = oProject.FileServiceManager;
			
			aDocuments = new __Array(new __Usual[0]);
			cSQL = "(SELECT *, false as inherit FROM offered_article_file JOIN offered_article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE offered_article_id = ? ORDER BY document_name)";
			aParams = new __Array(new __Usual[] { nID });
			
			// The two placeholders in this added text take nArticleId in turn, after nID for the
			// first part.
			if (!VoFunctions.Empty(nArticleId)) {
				cSQL += " UNION ALL ((SELECT *, false as inherit FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id = ? ORDER BY document_name) UNION ";
				cSQL += "(SELECT *, true as inherit FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id=?))";
				cSQL += " ORDER BY inherit DESC)";
				VoFunctions.AAdd(aParams, nArticleId);
				VoFunctions.AAdd(aParams, nArticleId);
			}
			
			oQuery = new SQLQuery(oProject.Connection, cSQL, aParams, false);
			if (!oQuery.Success) {
				oQuery.Close();
				return null;
			}
			
			while (!oQuery.EOF) {
				
				// A row whose offered_article_id equals this ID becomes an editable
				// OfferedArticleFile; any other row becomes a read-only ArticleFile with overlay
				// icon 2 and its inherit flag.
				if (oQuery.FieldGetByName("offered_article_id") == (__Usual)nID) {
					oFile = new OfferedArticleFile(oQuery.FieldGetByName("fileid"), this, oProject);
				} else {
					oFile = new ArticleFile(oQuery.FieldGetByName("fileid"), new Article(nArticleId, oProject, null, false), oProject, oQuery.FieldGetByName("inherit"));
					oFile.ReadOnly = true;
					oFile.OverlayIconIndex = 2;
				}
				
				oFile.Load(oQuery);
				oFile.FileServiceManager = oFileServiceManager;
				
				VoFunctions.AAdd(aDocuments, oFile);
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			return aDocuments;
		}

		public virtual int StatusIconIndex {
			get {
				return nStatus;
			}
		}

		/// <summary>
		/// Groups lifetime cost rows by year into LifetimeCostYear objects, relying on the ORDER BY
		/// year to keep each year's rows together.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual __Array GetLifetimeCosts(params __Usual[] args) {
			__Array aLifetimeCost;
			LifetimeCostYear oLifetimeCostYear = null;
			SQLQuery oQuery;
			LifetimeCost oLifetimeCost;
			int nYear, nOldYear = 0;
			
			aLifetimeCost = new __Array(new __Usual[0]);
			oQuery = new SQLQuery(oProject.Connection, "SELECT offered_article_id, type, year, price FROM article_lifetime_cost JOIN lifetimecost_category ON (type=name) WHERE offered_article_id=? ORDER BY year, no", new __Array(new __Usual[] { nID }), false);
			if (!oQuery.Success) {
				oQuery.Close();
				return aLifetimeCost;
			}
		
			while (!oQuery.EOF) {
			
				nYear = (int)oQuery.FieldGetByName("year");
				// A new year closes the previous group. Example: years 1, 1, 2 give a year-1 group
				// with two costs and a year-2 group with one, added after the loop. nOldYear
				// starts at 0, so the first nonzero year opens the first group.
				if (nYear != nOldYear) {
					if (!VoFunctions.Empty(oLifetimeCostYear)) {
						VoFunctions.AAdd(aLifetimeCost, oLifetimeCostYear);
					}
					nOldYear = nYear;
					oLifetimeCostYear = new LifetimeCostYear(nYear, oProject);
				}
			
				oLifetimeCost = new LifetimeCost((int)oQuery.FieldGetByName("offered_article_id"), oProject);
				oLifetimeCost.Load(oQuery);
				oLifetimeCostYear.AddCost(oLifetimeCost);
				oQuery.Skip(1);
			
			}
		
			oQuery.Close();
		
			//add last
			if (!VoFunctions.Empty(oLifetimeCostYear)) {
				VoFunctions.AAdd(aLifetimeCost, oLifetimeCostYear);
			}
	
			return aLifetimeCost;
		}

		/// <summary>
		/// Loads every price correction stored for this article, each loaded from its own row.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual __Array GetPriceCorrections(params __Usual[] args) {
			SQLQuery oQuery;
			__Array aPriceCorrections;
			PriceCorrection oPriceCorr;
			
			aPriceCorrections = new __Array(new __Usual[0]);
			oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM price_correction WHERE offered_article_id=?", new __Array(new __Usual[] { ID }), false);
			if (!oQuery.Success) {
				oQuery.Close();
				return new __Array(new __Usual[0]);
			}
			
			while (!oQuery.EOF) {
				oPriceCorr = new PriceCorrection(this, (int)oQuery.FieldGetByName("id"), oProject);
				oPriceCorr.Load(oQuery);
				VoFunctions.AAdd(aPriceCorrections, oPriceCorr);
				oQuery.Skip(1);
			}

			oQuery.Close();
			return aPriceCorrections;
		}

		/// <summary>
		/// Lists the article individuals of this offered article for an agreement, addition order
		/// or order, each with its room, ordered by article_individual_no ("&lt;article
		/// number&gt;.&lt;individual no&gt;"). Any other item type gives an empty array.
		/// </summary>
		public virtual __Array Individuals(
			LevelItem oLI
		) {
			SQLQuery oQuery;
			Room oRoom;
			ArticleIndividual oIndividual;
			__Array aIndividuals = new __Array(new __Usual[0]);
			Order oOrder;
			
			// In this branch the level item's ID is the agreement ID; in the order branch it is
			// the order ID, and the agreement comes from the order.
			if (VoFunctions.IsInstanceOf(oLI, "AGREEMENT")) {
				oQuery = new SQLQuery(oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, " +
				" ai.*, ao.agreement_id, po.quantity_id, article_func_no||'.'||ai.no as article_individual_no, ai.no as ai_no, ooc.order_id as ooc_order, aoc.order_id as aoc_order " +
			 	" FROM article_individual ai, agreement_occurrence ao, room r, purchase_occurrence po " +
			 	" LEFT JOIN article USING (article_id) " +
			 	" LEFT JOIN order_occurrence ooc USING (occurrence_id) " +
			 	" LEFT JOIN addition_order_occurrence aoc USING (occurrence_id) " +
			 	" WHERE ao.offered_article_id=? AND ao.agreement_id=? AND ao.tender_id=? AND ai.occurrence_id=po.occurrence_id AND ai.occurrence_id=ao.occurrence_id AND ao.room_id = r.id " +
				"ORDER BY article_individual_no", new __Array(new __Usual[] { nID, oLI.ID, nTenderId }));
				
			} else if (VoFunctions.IsInstanceOf(oLI, "ADDITIONORDER")) {
				oQuery = new SQLQuery(oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, " +
				" ai.*, po.quantity_id, article_func_no||'.'||ai.no as article_individual_no, ai.no as ai_no, aoc.order_id as aoc_order " +
			 	" FROM article_individual ai, addition_order_occurrence aoc, room r, purchase_occurrence po " +
			 	" LEFT JOIN article USING (article_id) WHERE aoc.offered_article_id=? AND aoc.tender_id=? AND aoc.order_id=?  " +
			 	"AND ai.occurrence_id=po.occurrence_id AND aoc.occurrence_id=ai.occurrence_id " +
				"AND aoc.room_id = r.id " +
				"ORDER BY article_individual_no ", new __Array(new __Usual[] { nID, nTenderId, oLI.ID }));
				
			} else if (VoFunctions.IsInstanceOf(oLI, "ORDER")) {
				oOrder = (Order)oLI;
				oQuery = new SQLQuery(oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, " +
				" ai.*, ao.agreement_id, po.quantity_id, article_func_no||'.'||ai.no as article_individual_no, ai.no as ai_no, ooc.order_id as ooc_order " +
			 	" FROM article_individual ai JOIN purchase_occurrence po USING (occurrence_id) " +
			 	" JOIN agreement_occurrence ao USING (occurrence_id)  " +
			 	" JOIN order_occurrence ooc USING (occurrence_id) " +
			 	" JOIN room r ON ao.room_id = r.id " +
			 	" LEFT JOIN article USING (article_id) WHERE ao.offered_article_id=? AND ao.agreement_id=? AND ao.tender_id=? AND ooc.order_id=? " +
				"ORDER BY article_individual_no", new __Array(new __Usual[] { nID, oOrder.AgreementId, nTenderId, oLI.ID }));
			} else {
				return aIndividuals;
			}
			
			if (!oQuery.Success) {
				oQuery.Close();
				return aIndividuals;
			}
			
			while (!oQuery.EOF) {
				oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, false);
				oRoom.Name                = Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber  = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
						
				oIndividual = new ArticleIndividual(this, oRoom, oProject, oQuery);
				oIndividual.Load(oQuery);
				
				VoFunctions.AAdd(aIndividuals, oIndividual);
				oQuery.Skip(1);
			}
			
			oQuery.Close();
			return aIndividuals;
		}

		/// <summary>
		/// Removes the individuals of every occurrence of this article in the given agreement,
		/// addition order or order by calling remove_individuals_for_occurrence once per matching
		/// occurrence row; the result reports only whether the query succeeded.
		/// </summary>
		public virtual bool RemoveIndividuals(
			LevelItem oLI
		) {
			SQLQuery oQuery;
			string cSQL = "";
			string cWhereSQL = "";
			__Array aParams;
			Agreement oAgreementItem;
			AdditionOrder oAdditionOrder;
			Order oOrder;
			bool lSuccess;
			
			// The statement is assembled as this prefix, a table name and a WHERE clause, and the
			// parameter array must match its placeholders in order.
			cSQL = "SELECT remove_individuals_for_occurrence(occurrence_id) FROM ";
			
			cWhereSQL = " WHERE offered_article_id=? AND agreement_id = ? AND tender_id = ? ";
			
			if (VoFunctions.IsInstanceOf(oLI, "AGREEMENT")) {
				oAgreementItem = (Agreement)oLI;
				cSQL += " agreement_occurrence " + cWhereSQL;
				aParams = new __Array(new __Usual[] { nID, oAgreementItem.ID, oAgreementItem.TenderId });
				
			} else if (VoFunctions.IsInstanceOf(oLI, "ADDITIONORDER")) {
				oAdditionOrder = (AdditionOrder)oLI;
				cSQL += " addition_order_occurrence " + cWhereSQL + " AND order_id =? ";
				aParams = new __Array(new __Usual[] { nID, oAdditionOrder.AgreementId, oAdditionOrder.TenderId, oAdditionOrder.ID });
			
			} else if (VoFunctions.IsInstanceOf(oLI, "ORDER")) {
				oOrder = (Order)oLI;
				// The order case joins two tables that both carry the filtered columns, so it uses
				// its own qualified WHERE instead of cWhereSQL.
				cSQL += " order_occurrence oo JOIN agreement_occurrence ao USING (occurrence_id) " +
				"WHERE ao.offered_article_id=? AND oo.agreement_id = ? AND oo.tender_id = ?  " +
				"AND order_id =? ";
				aParams = new __Array(new __Usual[] { nID, oOrder.AgreementId, oOrder.TenderId, oOrder.ID });
			} else {
				Functions.DebugOutput("ERROR: unknown item: " + VoFunctions.AsString(oLI));
				return false;
			}
			
			oQuery = new SQLQuery(oProject.Connection, cSQL, aParams, false);
			
			lSuccess = oQuery.Success;
			oQuery.Close();
			return lSuccess;
		}

		/// <summary>
		/// One-argument block for AScan that matches an evaluation matrix record whose Name equals
		/// the given criterion name.
		/// </summary>
		private sealed class CriteriaNameBlock : Codeblock {
			private string cName;

			internal CriteriaNameBlock(string cName) : base(1) {
				this.cName = cName;
			}

			public override __Usual Eval(params __Usual[] args) {
				__Usual oMatrixRecord = Codeblock._BlockArg(args, 0);
				return VoFunctions.IVarGet(__Usual.ToObject(oMatrixRecord), "Name") == (__Usual)cName;
			}
		}
	}
}
