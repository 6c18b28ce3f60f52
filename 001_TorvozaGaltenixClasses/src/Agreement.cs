using Vulcan;
using Torvoza.Galtenix.Library;

using Functions = Library.Functions;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// Defines the agreement class.
	/// </summary>
	public class Agreement : LevelItem {
		/// <summary>The agreement nId with the supplier nSupplierId in the tender nTenderId (its parent), numbered cNo.</summary>
		public Agreement(Vulcan.__Usual nId, Vulcan.__Usual nSupplierId, Vulcan.__Usual nTenderId, Vulcan.__Usual cNo, Vulcan.__Usual cName, Project oProject) : base(nId, cName, oProject) {
			this.nSupplierId = global::Library.Functions.FromDBToInt(nSupplierId);
			this.nParentID = global::Library.Functions.FromDBToInt(nTenderId);
			this.cNo = cNo.IsNil ? "" : global::Library.Functions.FromDBToString(cNo);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "nSupplierId", "nTenderId", "cNo", "cName", "oProject" })]
		public Agreement(params Vulcan.__Usual[] a) : this(a.Length > 0 ? a[0] : Vulcan.__Usual._NIL, a.Length > 1 ? a[1] : Vulcan.__Usual._NIL, a.Length > 2 ? a[2] : Vulcan.__Usual._NIL, a.Length > 3 ? a[3] : Vulcan.__Usual._NIL, a.Length > 4 ? a[4] : Vulcan.__Usual._NIL, a.Length > 5 ? (Project)Vulcan.__Usual.ToObject(a[5]) : null) {
		}


		#region Field declarations

		/// <summary>
		/// The id of the supplier for which the agreement is created with.
		/// </summary>
		protected int nSupplierId;

		/// <summary>
		/// The supplier which the agreement is created with.
		/// </summary>
		protected Supplier oSupplier;

		/// <summary>
		/// The offer on which the agreement is created on.
		/// </summary>
		protected Offer oOffer;

		/// <summary>
		/// The date when the agreement was sent.
		/// </summary>
		protected __VODate dAgreementDate;

		/// <summary>
		/// A comment attached to the Agreement
		/// </summary>
		protected string cComment;

		/// <summary>
		/// An integer which identifies the Agreement in the specific Tender
		/// </summary>
		protected string cNo;

		/// <summary>
		/// If true, this Agreement agreement is locked and cannot be altered.
		/// </summary>
		protected bool lLocked;

		/// <summary>
		/// If a direct purchase has been made.
		/// </summary>
		protected bool lDirectPurchase;

		/// <summary>
		/// The total order valut for this agreement (with len(tender.articles)==n).
		/// </summary>
		protected __VOFloat nSumPurchase;

		/// <summary>
		/// The total order with option value for this agreement (with len(tender.articles)==n).
		/// </summary>
		protected __VOFloat nSumOption;

		/// <summary>
		/// The total quantity price  (not incl options).
		/// </summary>
		protected __VOFloat nValue;

		/// <summary>
		/// The total quantity option price.
		/// </summary>
		protected __VOFloat nValueOption;

		/// <summary>
		/// The total
		/// </summary>
		protected __VOFloat nSumValue;

		/// <summary>
		/// The order value of this agreement.
		/// </summary>
		protected __VOFloat nValueOrder;

		/// <summary>
		/// The addition order value.
		/// </summary>
		protected __VOFloat nValueAdditionOrder;

		/// <summary>
		/// If true, the value has been loaded.
		/// </summary>
		protected bool lValuesLoaded;

		#endregion
	
		#region Property Definitions

		/// <summary>
		/// Gets the addition order value.
		/// </summary>
		/// <value>The addition order value.</value>
		public virtual __VOFloat AdditionOrderValue {
			get {
				LoadValues(false);
				__VOFloat value=nValueAdditionOrder;
				return value;
			}
		}
		
		/// <summary>
		/// Gets the agreement occurrences.
		/// </summary>
		/// <value>The agreement occurrences.</value>
		public virtual __Array OccurrencesToAgreement {
			get {
				__Array aOccurrences;
				SQLQuery oQuery;
				SQLQuery oOccQuery;
				AgreementOccurrenceAccumulatedToInclude oO;
				AgreementOccurrenceAccumulatedToInclude oF;
				AgreementOccurrenceForPurchase oRoomOcc;
				Room oRoom;
				OfferedArticle oOfferedArticle;
				OfferedArticle oOA;
				TenderArticle oTenderArticle;
				__Array aOccurrences_ = new __Array(new __Usual[0]);
				cSQLConnection oCon = oProject.Connection;

				// This query returns one row per offered article from this agreement's supplier in
				// this tender that still has tender occurrences with no agreement_occurrence row.
				// Occurrences that are already agreed are filtered out by NOT EXISTS.
				oQuery = new SQLQuery(oCon, " SELECT a.article_id, a.article_func_no, a.bim_id, a.budget_group, a.responsibility, ta.name, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM tender_occurrence toc, purchase_occurrence po, article a, tender_article ta, offered_article oa  LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id)  WHERE (toc.occurrence_id=po.occurrence_id) AND (a.article_id=po.article_id) AND (po.article_id = ta.article_id AND po.article_tender_id = ta.tender_id) AND (oa.article_id = po.article_id AND oa.tender_id=po.article_tender_id) AND NOT EXISTS (     SELECT occurrence_id FROM agreement_occurrence ao     WHERE toc.occurrence_id = ao.occurrence_id  ) AND oa.supplier_id=? AND toc.tender_id=?  GROUP BY a.article_id, a.article_func_no, ta.name, a.bim_id, a.budget_group, a.responsibility, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY a.article_func_no, oa.alternative_no, oa.offered_article_id",
					new __Array(new __Usual[] { nSupplierId, oParent.ID }));

				// If either query fails, the result is an empty array, not null, so callers cannot
				// tell a failure from having nothing open.
				if (!oQuery.Success) {
					oQuery.Close();
					return aOccurrences_;
				}

				// This query returns the per-room rows for the same articles. The leading
				// parameter is this agreement's id, returned as agreement_id, so each room
				// occurrence is tied to this agreement.
				oOccQuery = new SQLQuery(oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, oa.offered_article_id, toc.quantity, toc.quantity_option, toc.owner, a.article_id, r.id as room_id, toc.occurrence_id, 0 as quantity_id, toc.tender_id, ? as agreement_id FROM tender_occurrence toc, purchase_occurrence po, room r, article a, tender_article ta, offered_article oa  LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id)  WHERE (toc.occurrence_id=po.occurrence_id) AND (po.room_id=r.id) AND (a.article_id=po.article_id) AND (po.article_id = ta.article_id AND po.article_tender_id = ta.tender_id) AND (oa.article_id = po.article_id AND oa.tender_id=po.article_tender_id) AND NOT EXISTS (     SELECT occurrence_id FROM agreement_occurrence ao     WHERE toc.occurrence_id = ao.occurrence_id  ) AND oa.supplier_id=? AND toc.tender_id=?  ORDER BY a.article_func_no, oa.alternative_no, oa.offered_article_id, r.room_func_no ",
					new __Array(new __Usual[] { nID, nSupplierId, oParent.ID }));

				if (!oOccQuery.Success) {
					oOccQuery.Close();
					oQuery.Close();
					return aOccurrences_;
				}

				while (!oQuery.EOF) {
					oTenderArticle = new TenderArticle(oProject, oQuery, oParent, false);
					oTenderArticle.Name = (string)oQuery.FieldGetByName("name");
					
					oTenderArticle.ArticleNumber = (string)oQuery.FieldGetByName("article_func_no");
					oTenderArticle._BimID = Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
					oOfferedArticle = new OfferedArticle(Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, oOffer, oTenderArticle);
					oOfferedArticle.Load(oQuery);
					
					oO = new AgreementOccurrenceAccumulatedToInclude(oOfferedArticle, this, oProject);
					
					// The accumulated entry starts at zero quantities and is included by default.
					// The quantities are then built up from the room occurrences added in the loop
					// below.
					oO.Quantity = 0;
					oO.QuantityOption = 0;
					oO.Include = true;
					
					// Both queries are ordered by article_func_no, alternative_no,
					// offered_article_id, so the room rows for one offered article follow each
					// other. This inner loop uses up every room row that matches the current outer
					// row and then stops. If either ORDER BY changes, room rows get attached to
					// the wrong article or are skipped.
					while (!oOccQuery.EOF && (oQuery.FieldGetByName("offered_article_id") == oOccQuery.FieldGetByName("offered_article_id"))) {
						oRoom = new Room((int)oOccQuery.FieldGetByName("id"), oProject, oOccQuery, false);
						oRoom.Name = Functions.FromDBToString(oOccQuery.FieldGetByName("name"));
						oRoom.RoomFunctionNumber = Functions.FromDBToString(oOccQuery.FieldGetByName("room_func_no"));
						oRoom.ArcitectNumber = Functions.FromDBToString(oOccQuery.FieldGetByName("arcitect_no"));
						oRoom.UserRoomNumber = Functions.FromDBToString(oOccQuery.FieldGetByName("user_room_no"));

						oRoomOcc = new AgreementOccurrenceForPurchase(oO, oRoom, oProject, oOccQuery);
						oRoomOcc.Quantity = Functions.FromDBToInt(oOccQuery.FieldGetByName("quantity"));
						oRoomOcc.QuantityOption = Functions.FromDBToInt(oOccQuery.FieldGetByName("quantity_option"));
						oRoomOcc.Owner = Functions.FromDBToString(oOccQuery.FieldGetByName("owner"));
						oO.AddRoomOccurrence(oRoomOcc);
						oOccQuery.Skip(1);
					}
					
					// An offered article that is an alternative to one already in the list is
					// attached to that earlier entry and marked as not included. It is still added
					// to the result below. The lookup only scans entries added earlier, so an
					// alternative that sorts before its base article stays included on its own.
					if (!VulcanRTFuncs.Functions.Empty(oOfferedArticle.AlternativeToId)) {
						for (uint iIndex = 1; iIndex <= VulcanRTFuncs.Functions.ALen(aOccurrences_); iIndex++) {
							__Usual uOccurrence = aOccurrences_.__GetElement((int)iIndex - 1);
							oOA = (OfferedArticle)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(uOccurrence), "Item"));
							if (oOA.ID == oOfferedArticle.AlternativeToId) {
								oF = (AgreementOccurrenceAccumulatedToInclude)__Usual.ToObject(uOccurrence);
								oF.AppendAlternative(oO);
								oO.Include = false;
								break;
							}
						}
					}
									
					VulcanRTFuncs.Functions.AAdd(aOccurrences_, oO);

					oQuery.Skip(1);
				}

				oQuery.Close();
				oOccQuery.Close();

				aOccurrences = aOccurrences_;
				
				return aOccurrences;
			}
		}

		/// <summary>
		/// Gets or sets the date the agreement was sent.
		/// </summary>
		/// <value>The date when the agreement was sent.</value>
		public virtual __VODate AgreementDate {
			get {
				// Getters for the stored fields call MakeValid first so that a lazily loaded
				// instance is filled before it is read. No, TenderId and the supplier members
				// return their fields directly.
				MakeValid();

				__VODate value = dAgreementDate;
				return value;
			}
			set {
				// Each setter marks the instance as changed only when the value really differs, so
				// Save can skip an update that has nothing to write.
				if (value != dAgreementDate) {
					dAgreementDate = value;
					lHasChanged = true;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets if a direct purchase has been made.
		/// </summary>
		/// <value>If a direct purchase has been made.</value>
		public virtual bool DirectPurchase {
			set {
				if (value != lDirectPurchase) {
					lDirectPurchase = value;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				return lDirectPurchase;
			}
		}

		/// <summary>
		/// Gets or sets a comment attached to the Agreement.
		/// </summary>
		/// <value>A comment attached to the Agreement.</value>
		public virtual string Comment {
			get {
				MakeValid();

				string value = cComment;
				return value;
			}
			set {
				if (!Functions.StrEquals(value, cComment)) {
					cComment = value;
					lHasChanged = true;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the total order with option value for this agreement (with len(tender.articles)==n).
		/// </summary>
		/// <value>The sum option.</value>
		public virtual __VOFloat SumOption {
			get {
				MakeValid();
				__VOFloat value = nSumOption;
				return value;
			}
			set {
				if (value != nSumOption) {
					nSumOption = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets if this Agreement agreement is locked and cannot be altered.
		/// </summary>
		/// <value>If true, this Agreement agreement is locked and cannot be altered.</value>
		public virtual bool Locked {
			set {
				if (value != lLocked) {
					lLocked = value;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				return lLocked;
			}
		}

		/// <summary>
		/// Gets the children type text for this instance.
		/// </summary>
		/// <value></value>
		public override string ChildType {
			get {
				return Language.Language.GetLang("LANG_ORDER");
			}
		}
		#endregion

		#region Member Definitions


		/// <summary>
		/// Writes an instance of this class to the database if needed.
		/// </summary>
		/// <returns>True if the instance was successfully written to the database.</returns>
		public override bool Save() {
			SQLQuery oQuery;
			__Array aParameters;

			// A new agreement takes its id from the sequence and its number from
			// create_agreement_no for the parent tender, both in one round trip, before the row is
			// inserted.
			if (lNew) {
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?), create_agreement_no(?)",
					new __Array(new __Usual[] { "agreement_agreement_id_seq", nParentID }));

				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}

				nID = Functions.FromDBToInt(oQuery.FieldGet(1));
				cNo = Functions.FromDBToString(oQuery.FieldGet(2));
				oQuery.Close();

				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO agreement (agreement_id, tender_id, supplier_id, name, no) VALUES (?,?,?,?,?)",
					new __Array(new __Usual[] { nID, nParentID, nSupplierId, cName, cNo }));

				// Once the first insert succeeds, the parent tender is locked and saved. The
				// tender save's result is not checked, so this method still returns true if that
				// save fails.
				if (oQuery.Success) {
					lNew = false;
					oQuery.Close();
					Tender.Locked = true;
					Tender.Save();
					return true;
				} else {
					oQuery.Close();
					return false;
				}
			} else if (lDeleted) {
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM agreement WHERE agreement_id=? AND tender_id=?",
					new __Array(new __Usual[] { nID, nParentID }));

				if (oQuery.Success) {
					oQuery.Close();
					return true;
				} else {
					oQuery.Close();
					return false;
				}
			} else {

				// An existing agreement is written only when a property has changed, and the flag
				// is cleared only after the update succeeds. A failed update leaves it set so it
				// can be retried.
				if (lHasChanged) {
					// The parameter order must match the placeholders. The extra array flags each
					// parameter one by one, and the two trailing key parameters are flagged false.
					aParameters = new __Array(new __Usual[] { cName, cNo, lLocked, dAgreementDate, lDirectPurchase, cComment, nSumPurchase, nSumOption, oParent.ID, ID });

					oQuery = new SQLQuery(oProject.Connection,
								"UPDATE agreement SET name=?, no=?, locked=?, agreement_date=?, direct_purchase=?, comment=?, sum_purchase=?, sum_option=?, last_changed=now(), last_changed_by=_current_user() WHERE tender_id = ? AND agreement_id = ?",
								aParameters,
								new __Array(new __Usual[] { true, true, false, true, false, true, true, true, false, false }));

					if (!oQuery.Success) {
						oQuery.Close();
						return false;
					}
					
					oQuery.Close();
					
					lHasChanged = false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the context menu aser Ids.
		/// </summary>
		/// <value></value>
		public override __Array ContextMenuAIDs {
			get {
				__Array aTemp = new __Array(new __Usual[] {
								new __Array(new __Usual[] { 1141, Language.Language.GetLang("LANG_ADD_ORDER"), true }),
								new __Array(new __Usual[] { 1139, Language.Language.GetLang("LANG_ADD_ADDITIONAL_ORDER"), true }),
								new __Array(new __Usual[] { 1142, Language.Language.GetLang("LANG_LOG"), true }),
								new __Array(new __Usual[] { 1140, __Usual._NIL, true }) });

				return aTemp;
			}
		}

		/// <summary>
		/// Gets the type text.
		/// </summary>
		/// <value>The type text.</value>
		public override string TypeText {
			get {
				return Language.Language.GetLang("LANG_AGREEMENT");
			}
		}

		/// <summary>
		/// Gets the factory for this type.
		/// </summary>
		/// <value>The factory.</value>
		public override LevelItemFactory Factory {
			get {
				return new AgreementLevelItemFactory();
			}
		}

		/// <summary>
		/// Gets or sets the total order value for this agreement (with len(tender.articles)==n).
		/// </summary>
		/// <value>The sum purchase.</value>
		public virtual __VOFloat SumPurchase {
			get {
				MakeValid();
				__VOFloat value = nSumPurchase;
				return value;
			}
			set {
				if (value != nSumPurchase) {
					nSumPurchase = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets the files attached to this instance.
		/// </summary>
		/// <returns>An __Array with the files attached to this instance.</returns>
		public override __Array GetFiles(params __Usual[] args) {
			FileServiceManager oFsm = oProject.FileServiceManager;
			SQLQuery oQuery;
			__Array aFiles = new __Array(new __Usual[0]);
			AgreementFile oFile;
			
			oQuery = new SQLQuery(oProject.Connection,
				"SELECT * FROM agreement_file JOIN agreement_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE agreement_id = ? ORDER BY document_name",
				new __Array(new __Usual[] { nID }),
				false);

			if (!oQuery.Success) {
				oQuery.Close();
				
				// Unlike the occurrence getters, a failed query here returns null and not an empty
				// array.
				return null;
			}
			
			while (!oQuery.EOF) {
				oFile = new AgreementFile(oQuery.FieldGetByName("fileid"), this, oProject);
				oFile.Load(oQuery);
				oFile.FileServiceManager = oFsm;
				VulcanRTFuncs.Functions.AAdd(aFiles, oFile);
				oQuery.Skip(1);
			}
			
			oQuery.Close();
				
			return aFiles;
		}

		/// <summary>
		/// Gets a descriptive label for this instance.
		/// </summary>
		/// <value></value>
		public override string Label {
			get {
				// This assumes the supplier is set. SupplierName checks for an empty supplier, but
				// this label does not.
				return cNo + " - " + cName + " / " + oSupplier.Name;
			}
		}

		/// <summary>
		/// Gets the total option value.
		/// </summary>
		/// <value>The total option value.</value>
		public virtual __VOFloat ValueOption {
			get {
				LoadValues(false);
				__VOFloat value = nValueOption;
				return value;
			}
		}

		/// <summary>
		/// Loads this instance from the server.
		/// </summary>
		/// <param name="oQuery">An instantiated but unit (not necessarily with a filled buffer) cSQLSelect-subclass object to fill with data.</param>
		/// <returns>True if the instance was successfully loaded.</returns>
		public override bool Load(SQLQuery oQuery) {
			// The passed query is replaced, and the row is reloaded by tender id and agreement id.
			// A missing row returns false and leaves the fields unchanged.
			oQuery = new SQLQuery(oProject.Connection,
				"SELECT * FROM agreement WHERE tender_id = ? AND agreement_id = ?",
				new __Array(new __Usual[] { nParentID, nID }));
				
			if (oQuery.Success && !oQuery.EOF) {
				cNo = Functions.FromDBToString(oQuery.FieldGetByName("no"));
				lLocked = Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
				dAgreementDate = Functions.FromDBToDate(oQuery.FieldGetByName("agreement_date"));
				lDirectPurchase = Functions.FromDBToLogic(oQuery.FieldGetByName("direct_purchase"));
				cComment = Functions.FromDBToString(oQuery.FieldGetByName("comment"));
				nSumPurchase = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_purchase"));
				nSumOption = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option"));
				cCreated = Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
				cCreatedBy = Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
				cChanged = Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("last_changed"));
				cChangedBy = Functions.FromDBToString(oQuery.FieldGetByName("last_changed_by"));
				
				oQuery.Close();
				lIsEmpty = false;
				lHasChanged = false;
				// Reloading clears the cached totals, so the next value getter queries them again.
				lValuesLoaded = false;
				return true;
			} else {
				oQuery.Close();
				
				return false;
			}
		}

		/// <summary>
		/// Creates a new file attached to this instance.
		/// </summary>
		/// <returns>Returns a new FileRecord.</returns>
		public override FileRecord NewFile(params __Usual[] args) {
			FileServiceManager oFsm = oProject.FileServiceManager;
			AgreementFile oFile = new AgreementFile(0, this, oProject);
			oFile.FileServiceManager = oFsm;
			return oFile;
		}

		/// <summary>
		/// Loads total option value and order values.
		/// </summary>
		/// <param name="lForceReload">If true, the value will be reloaded even if they already exist.</param>
		/// <returns></returns>
		public virtual bool LoadValues(bool lForceReload) {
			SQLQuery oQuery;
			
			// The totals are cached until a reload is forced or ValuesLoaded is reset. The flag is
			// set before the queries run, so a failed query still counts as loaded, and the values
			// from before stay in place.
			if (lValuesLoaded && !lForceReload) {
				return true;
			}
			
			lValuesLoaded = true;
			
			// Every price is converted to the base currency before it is multiplied by a quantity.
			// For example, a price of 10 that converts to 12, with quantity 3 and option 2, gives
			// 36 for quantity, 24 for option and 60 in total.
			oQuery = new SQLQuery(oProject.Connection,
				"SELECT sum(value_to_base_currency(oa.price, oa.currency)*ao.quantity) AS sum_quantity,  sum(value_to_base_currency(oa.price, oa.currency)*ao.quantity_option) AS sum_option,  sum(value_to_base_currency(oa.price, oa.currency)*(ao.quantity+ao.quantity_option)) AS sum_tot FROM agreement_occurrence ao, offered_article oa WHERE (ao.offered_article_id=oa.offered_article_id AND  ao.tender_id=oa.tender_id)  AND agreement_id=? AND ao.tender_id=? ",
				new __Array(new __Usual[] { nID, TenderId }));
				
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
				
			nValue = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity"));
				
			nValueOption = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option"));
				
			nSumValue = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_tot"));
				
			oQuery.Close();
				
			// Ordered value counts only order occurrences that also exist as agreement occurrences
			// for the same occurrence and tender.
			oQuery = new SQLQuery(oProject.Connection,
				"SELECT sum(value_to_base_currency(oa.price, oa.currency)*oo.quantity) AS sum_quantity FROM order_occurrence oo JOIN agreement_occurrence ao USING (occurrence_id, tender_id) JOIN offered_article oa USING (offered_article_id, tender_id)  WHERE oo.agreement_id=? AND tender_id=? ",
				new __Array(new __Usual[] { nID, TenderId }));

			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
				
			nValueOrder = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity"));

			oQuery.Close();

			// Additional orders are priced directly from offered_article and are not joined to
			// agreement occurrences.
			oQuery = new SQLQuery(oProject.Connection,
				"SELECT sum(value_to_base_currency(oa.price, oa.currency)*aoo.quantity) AS sum_quantity FROM addition_order_occurrence aoo JOIN offered_article oa USING (offered_article_id, tender_id)  WHERE agreement_id=? AND tender_id=? ",
				new __Array(new __Usual[] { nID, TenderId }));

			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
				
			nValueAdditionOrder = Functions.FromDBToFloat(oQuery.FieldGetByName("sum_quantity"));

			oQuery.Close();
				
			return true;
		}

		/// <summary>
		/// Gets / sets the identification number.
		/// </summary>
		/// <value></value>
		public virtual string No {
			get {
				return cNo;
			}
			set {
				if (!Functions.StrEquals(value, cNo)) {
					cNo = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Gets the sum order value.
		/// </summary>
		/// <value>The sum order value.</value>
		public virtual __VOFloat SumOrderValue {
			get {
				// Each operand calls LoadValues, which runs the queries only once while the cache
				// holds.
				__VOFloat ReturnValue = OrderValue + AdditionOrderValue;
				return ReturnValue;
			}
		}

		/// <summary>
		/// Gets the occurrence instances in this instance.
		/// </summary>
		/// <value>An __Array containing the child instances.</value>
		public override __Array Occurrences {
			get {
				__Array aOccurrences;
				SQLQuery oQuery;
				AgreementOccurrenceAccumulated oO;
				OfferedArticle oOfferedArticle;
				TenderArticle oTenderArticle;
				__Array aOccurrences_ = new __Array(new __Usual[0]);
				cSQLConnection oCon = oProject.Connection;

				// purchase_occurrence is called with this agreement's id and the project number.
				// Sorting puts each article that is part of another under its parent's function
				// number, and articles with no parent fall back to their own number.
				oQuery = new SQLQuery(oCon, "SELECT a.article_func_no, a.bim_id, sum(p.agreement_quantity) AS quantity, sum(p.agreement_quantity_option) AS quantity_option, sum(ordered_quantity) as oocc_sum,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value , count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, count(agreement_quantity) as aoc_count, sum(p.individual_count) AS individual_count, sum(p.order_count) AS order_count, sum(p.consignation_count) AS consignation_count, count(received_quantity) AS received_quantity FROM purchase_occurrence('agreement',?,?) p  LEFT JOIN article a ON a.article_id=p.article_id LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id , offered_article oa LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id)  WHERE oa.offered_article_id=p.offered_article_id  GROUP BY a.article_func_no, a.bim_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY COALESCE(a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'')||COALESCE(a.article_func_no, oa.article_no, ''),a.article_func_no)",
					new __Array(new __Usual[] { nID, oProject.Number }),
					false);

				if (!oQuery.Success) {
					oQuery.Close();
					return aOccurrences_;
				}
				
				while (!oQuery.EOF) {
					oTenderArticle = null;
					// Rows with no article_id have no tender article. The offered article is then
					// built with a null tender article.
					if (!VulcanRTFuncs.Functions.Empty(oQuery.FieldGetByName("article_id"))) {
						oTenderArticle = new TenderArticle(oProject, oQuery, oParent, false);
						oTenderArticle.LoadPartly(oQuery);
					}
					
					oOfferedArticle = new OfferedArticle(Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, oOffer, oTenderArticle);
					oOfferedArticle.Load(oQuery);
					oO = new AgreementOccurrenceAccumulated(oOfferedArticle, this, oProject);
					oO.Load(oQuery);
					
					VulcanRTFuncs.Functions.AAdd(aOccurrences_, oO);
					oQuery.Skip(1);
				}

				oQuery.Close();

				aOccurrences = aOccurrences_;
				
				return aOccurrences;
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public virtual __VOFloat Value {
			get {
				LoadValues(false);
				__VOFloat value = nValue;
				return value;
			}
		}

		/// <summary>
		/// Gets or sets the offer on which the agreement is based upon.
		/// </summary>
		/// <value>The offer on which the agreement is based upon.</value>
		public virtual Offer Offer {
			get {
				return oOffer;
			}
			set {
				// Setting the offer also replaces the supplier with the offer's own supplier, so
				// the value must not be null. The supplier id field is not changed.
				oSupplier = value.Supplier;
				oOffer = value;
			}

		}

		/// <summary>
		/// Gets the order value.
		/// </summary>
		/// <value>The order value.</value>
		public virtual __VOFloat OrderValue {
			get {
				__VOFloat value;
				LoadValues(false);
				value = nValueOrder;
				return value;
			}
		}

		/// <summary>
		/// Gets the parent string id.
		/// </summary>
		/// <value></value>
		public override string ParentStrId {
			get {
				return "Tender" + VulcanRTFuncs.Functions.AsString(nParentID);
			}
		}

		/// <summary>
		/// Gets the name of the supplier.
		/// </summary>
		/// <value></value>
		public virtual string SupplierName {
			get {

				if (!VulcanRTFuncs.Functions.Empty(oSupplier)) {
					return oSupplier.Name;
				} else {
					return "";
				}
			}
		}

		/// <summary>
		/// Gets the tender id.
		/// </summary>
		/// <value>The tender id.</value>
		public virtual int TenderId {
			get {
				return nParentID;
			}
		}

		/// <summary>
		/// Gets a string id uniquely identifying the instance over all possible datatypes.
		/// </summary>
		/// <value></value>
		public override string StrId {
			get {
				return "Agreement" + VulcanRTFuncs.Functions.AsString(nID);
			}
		}

		/// <summary>
		/// Gets the sum value (not incl options).
		/// </summary>
		/// <value>The value.</value>
		public virtual __VOFloat SumValue {
			get {
				LoadValues(false);
				__VOFloat value = nSumValue;
				return value;
			}
		}

		/// <summary>
		/// Gets / sets the supplier which the agreement is created with.
		/// </summary>
		/// <value></value>
		public virtual Supplier Supplier {
			get {
				return oSupplier;
			}
			set {
				oSupplier = value;
			}
		}

		/// <summary>
		/// Gets the supplier id that this agreement is based upon.
		/// </summary>
		/// <value>The supplier id.</value>
		public virtual int SupplierId {
			get {
				return nSupplierId;
			}
		}

		/// <summary>
		/// Gets the parent tender.
		/// </summary>
		/// <value>The parent tender.</value>
		public virtual Tender Tender {
			get {
				return (Tender)oParent;
			}
		}

		/// <summary>
		/// Gets the tree image index.
		/// </summary>
		/// <value></value>
		public override int TreeImageIndex {
			get {
				return 6;
			}
		}

		/// <summary>
		/// Sets whether the value has been loaded.
		/// </summary>
		/// <value>If true, the value has been loaded.</value>
		public virtual bool ValuesLoaded {
			set {
				lValuesLoaded = value;
			}
		}

		#endregion
	}
}
