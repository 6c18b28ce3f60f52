/*
 * Builds and holds the SQL that reads consignment equipment for orders and addition orders, and
 * turns query rows into equipment objects. The constructor assembles each query from shared
 * fragments, so the order, addition order, search and per-article summary variants all select the
 * same equipment columns over the same room, article, individual and consignation_equipment joins.
 * GetEquipmentWithFilter runs both search variants as one union and resolves each row's order
 * through the Orders map, which must already hold those orders; BuildAccumulated walks the rows of
 * a summary query. Equipment and order status options are read from their tables on first read and
 * kept in fields after that.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class ConsignationManager : Torvoza.Galtenix.Classes.OldManager 
	{
		/// <summary>
		/// Every combined query string is fixed here and never rebuilt, so changing a fragment
		/// field later does not reach the combined fields; the only exception is the GROUP BY/ORDER
		/// BY tail, which the accumulated properties append on each read.
		/// </summary>
		public ConsignationManager(Project oProject) : base(oProject)
		{
			// The consignment module's caches (ConsignationOrderLevelItemFactory) and the order status types, read once.
			this.oTenders = new global::HashMap(32u);
			this.oAgreements = new global::HashMap(32u);
			this.oOrders = new global::HashMap(32u);
			this.oSuppliers = new global::HashMap(32u);
			// Starts empty so that ConsignationOrderStatusTypes sees the order statuses as not
			// loaded; the equipment status options field is not set here and is first filled when
			// ConsignationEquipmentStatusOptions is read.
			this.aConsignationOrderStatusOptions = new Vulcan.__Array();
			// An order's (oc: order_occurrence or addition_order_occurrence) equipment: one row per room
			// occurrence and individual, with its consignation_equipment row (ce) if received. The queries
			// end where a WHERE can follow; order_id, agreement_id and offered_article_id are only oc's (an
			// order occurrence's offered article is its agreement occurrence's, as the order's queries read it).
			this._cEquipmentSelectPart = "SELECT oc.occurrence_id, oc.occurrence_id AS quantity_id, oc.room_id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, art.article_func_no, art.bim_id, " +
				"ce.id, ce.received, ce.received_by, ce.quantity, CASE WHEN ai.individual_id IS NULL THEN oc.quantity ELSE 1 END AS ordered_quantity, oc.owner, ce.followup, ce.followup_by, ce.followup_deadline, ce.status, ce.comment, " +
				"ai.individual_id, ai.no AS ai_no, ai.barcode, ai.note, art.article_func_no||'.'||ai.no AS article_individual_no, ai.alt_id, ai.serial_no ";
			// The derived table oc gives order occurrences the column set the later fragments read
			// from oc, so the same joins and select list work over both order_occurrence and
			// addition_order_occurrence.
			this._cEquipmentOrderFromPart = " FROM (SELECT o.occurrence_id, o.order_id, o.agreement_id, o.quantity, o.room_id, o.owner, a.offered_article_id FROM order_occurrence o JOIN agreement_occurrence a USING (occurrence_id, agreement_id)) oc ";
			this._cEquipmentAdditionOrderFromPart = " FROM addition_order_occurrence oc ";
			// Yields one row per occurrence, or one per individual when the occurrence has
			// individuals; the consignation_equipment join pairs a row with its individual, or
			// with the bare occurrence when neither side has an individual. Example: an occurrence
			// of quantity 3 with three individuals gives three rows each ordered 1, and without
			// individuals one row ordered 3. The article join is LEFT, so a missing article leaves
			// its columns null instead of dropping the row.
			this._cEquipmentFromPart = " JOIN room r ON r.id = oc.room_id JOIN article_room_quantity q ON q.quantity_id = oc.occurrence_id LEFT JOIN article art ON art.article_id = q.article_id " +
				" LEFT JOIN article_individual ai ON (oc.occurrence_id = ai.occurrence_id) " +
				" LEFT JOIN consignation_equipment ce ON (ce.occurrence_id = oc.occurrence_id AND (ce.individual_id = ai.individual_id OR ce.individual_id IS NULL AND ai.individual_id IS NULL)) ";
			this.cEquipmentOrderQuery = this._cEquipmentSelectPart + this._cEquipmentOrderFromPart + this._cEquipmentFromPart;
			this.cEquipmentAdditionOrderQuery = this._cEquipmentSelectPart + this._cEquipmentAdditionOrderFromPart + this._cEquipmentFromPart;
			// The search (ConsignationEquipmentFilter's aliases: o order, a agreement, s supplier, r room, art article, ce).
			this._cEquipmentSearchSelectPart = ", oc.order_id, oc.offered_article_id, art.article_id, art.name AS planned_article_name, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, " +
				"a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no ";
			// These joins come after the common ones because they read oc's order, agreement and
			// offered article ids. The part_of joins give the number of the article an offered
			// article belongs to: func number 12 with alternative 2 gives 12.2, and with no
			// alternative just 12, since '.' joined to null is null and COALESCE turns that into
			// an empty string.
			this._cEquipmentSearchFromPart = " JOIN tender_order o ON o.order_id = oc.order_id JOIN agreement a ON a.agreement_id = oc.agreement_id LEFT JOIN supplier s ON s.supplier_id = a.supplier_id " +
				" JOIN offered_article oa ON oa.offered_article_id = oc.offered_article_id LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id = a_part_of.article_id) ";
			// Select parts come first and FROM parts after, each in the order its aliases depend
			// on; the order and addition order variants differ only in how oc is formed.
			this.cEquipmentOrderSearchQuery = this._cEquipmentSelectPart + this._cEquipmentSearchSelectPart + this._cEquipmentOrderFromPart + this._cEquipmentFromPart + this._cEquipmentSearchFromPart;
			this.cEquipmentAdditionOrderSearchQuery = this._cEquipmentSelectPart + this._cEquipmentSearchSelectPart + this._cEquipmentAdditionOrderFromPart + this._cEquipmentFromPart + this._cEquipmentSearchFromPart;
			// An order's equipment summed per offered article (BuildAccumulated, ConsignationOrderEquipmentAccumulated.Load):
			// the order id is the parameter, the Single queries add the offered article's.
			this._cEquipmentAccumulatedSelectPart1 = "SELECT oa.offered_article_id, oa.article_id, art.name, art.article_func_no, art.bim_id, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, " +
				"a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, ";
			// quantity_received sums ce.quantity, which is null for rows without a
			// consignation_equipment row, and SQL sums skip nulls; received_count counts only rows
			// that have a ce row while order_count counts every row, so equal counts mean every
			// row has been received.
			this._cEquipmentAccumulatedSelectPart2 = "sum(ce.quantity) AS quantity_received, sum(CASE WHEN ai.individual_id IS NULL THEN oc.quantity ELSE 1 END) AS quantity_ordered, count(ce.id) AS received_count, count(*) AS order_count, ";
			// any_followup is true when any received row has followup set. common_status is the
			// one status shared by all received rows and null when they differ: statuses A, A give
			// A, while A, B give null. Rows without ce are ignored by min and max.
			this._cEquipmentAccumulatedSelectPart3 = "bool_or(ce.followup) AS any_followup, CASE WHEN min(ce.status) = max(ce.status) THEN min(ce.status) END AS common_status ";
			// The WHERE with the order id parameter closes this fragment so that the Single
			// queries can append one more AND condition before the grouping tail.
			this._cEquipmentAccumulatedFromPart = " JOIN offered_article oa ON oa.offered_article_id = oc.offered_article_id LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id = a_part_of.article_id) WHERE oc.order_id=? ";
			// Held apart from the combined queries and appended by the properties after any extra
			// condition; rows come back sorted by planned article number, then by offered article
			// number.
			this._cEquipmentAccumulatedGroupOrderPart = " GROUP BY oa.offered_article_id, art.name, art.article_func_no, art.bim_id, a_part_of.article_func_no, oa_part_of.alternative_no ORDER BY art.article_func_no, oa.article_no ";
			this.cOrderEquipmentAccumulatedQuery = this._cEquipmentAccumulatedSelectPart1 + this._cEquipmentAccumulatedSelectPart2 + this._cEquipmentAccumulatedSelectPart3 + this._cEquipmentOrderFromPart + this._cEquipmentFromPart + this._cEquipmentAccumulatedFromPart;
			this.cAdditionOrderEquipmentAccumulatedQuery = this._cEquipmentAccumulatedSelectPart1 + this._cEquipmentAccumulatedSelectPart2 + this._cEquipmentAccumulatedSelectPart3 + this._cEquipmentAdditionOrderFromPart + this._cEquipmentFromPart + this._cEquipmentAccumulatedFromPart;
		}

		///<summary>Internal property holder for <see cref="ConsignationEquipmentStatusOptions"/></summary>
		protected Vulcan.__Array aConsignationEquipmentStatusOptions;
		///<summary>Internal property holder for <see cref="ConsignationOrderStatusTypes"/></summary>
		protected Vulcan.__Array aConsignationOrderStatusOptions;
		///<summary>Internal property holder for <see cref="EquipmentOrderQuery"/></summary>
		protected string cEquipmentOrderQuery;
		///<summary>Internal property holder for <see cref="EquipmentAdditionOrderQuery"/></summary>
		protected string cEquipmentAdditionOrderQuery;
		///<summary>Internal property holder for <see cref="EquipmentOrderSearchQuery"/></summary>
		protected string cEquipmentOrderSearchQuery;
		///<summary>Internal property holder for <see cref="EquipmentAdditionOrderSearchQuery"/></summary>
		protected string cEquipmentAdditionOrderSearchQuery;
		///<summary>Protected field for _cEquipmentSelectPart</summary>
		protected string _cEquipmentSelectPart;
		///<summary>Protected field for _cEquipmentFromPart</summary>
		protected string _cEquipmentFromPart;
		///<summary>Protected field for _cEquipmentSearchFromPart</summary>
		protected string _cEquipmentSearchFromPart;
		///<summary>Protected field for _cEquipmentSearchSelectPart</summary>
		protected string _cEquipmentSearchSelectPart;
		///<summary>Protected field for _cEquipmentOrderFromPart</summary>
		protected string _cEquipmentOrderFromPart;
		///<summary>Protected field for _cEquipmentAdditionOrderFromPart</summary>
		protected string _cEquipmentAdditionOrderFromPart;
		///<summary>Internal property holder for <see cref="OrderAccumulatedQuery"/></summary>
		protected string cOrderEquipmentAccumulatedQuery;
		///<summary>Internal property holder for <see cref="AdditionOrderAccumulatedQuery"/></summary>
		protected string cAdditionOrderEquipmentAccumulatedQuery;
		///<summary>Protected field for _cEquipmentAccumulatedSelectPart1</summary>
		protected string _cEquipmentAccumulatedSelectPart1;
		///<summary>Protected field for _cEquipmentAccumulatedSelectPart2</summary>
		protected string _cEquipmentAccumulatedSelectPart2;
		///<summary>Protected field for _cEquipmentAccumulatedSelectPart3</summary>
		protected string _cEquipmentAccumulatedSelectPart3;
		///<summary>Protected field for _cEquipmentAccumulatedFromPart</summary>
		protected string _cEquipmentAccumulatedFromPart;
		///<summary>Protected field for _cEquipmentAccumulatedGroupOrderPart</summary>
		protected string _cEquipmentAccumulatedGroupOrderPart;
		///<summary>Internal property holder for <see cref="Tenders"/></summary>
		protected global::HashMap oTenders;
		///<summary>Internal property holder for <see cref="Agreements"/></summary>
		protected global::HashMap oAgreements;
		///<summary>Internal property holder for <see cref="Orders"/></summary>
		protected global::HashMap oOrders;
		///<summary>Internal property holder for <see cref="Suppliers"/></summary>
		protected global::HashMap oSuppliers;
		/// <summary>
		/// Completes the addition order summary query; its one parameter is the order id matched
		/// against oc.order_id.
		/// </summary>
		public virtual string AdditionOrderAccumulatedQuery {
			get {
				{
					return this.cAdditionOrderEquipmentAccumulatedQuery + this._cEquipmentAccumulatedGroupOrderPart;
				}
			}
		}
			public virtual global::HashMap Agreements {
			get {
				{
					return this.oAgreements;
				}
			}
		}
		/// <summary>
		/// Turns each row from the current position up to EOF of a summary query
		/// (OrderAccumulatedQuery and its variants) into a ConsignationOrderEquipmentAccumulated,
		/// and leaves the query open at EOF for the caller to close. Every row gets its own
		/// TenderArticle and OfferedArticle, built from the row's columns and from the order's
		/// tender and offer, so oOrder.Agreement must be set. A query with no rows gives an empty
		/// array.
		/// </summary>
		public virtual Vulcan.__Array BuildAccumulated(global::SQLQuery oQuery, Order oOrder) {
			{
				Vulcan.__Array aEquipment;
				ConsignationOrderEquipmentAccumulated oEquipment;
				TenderArticle oArticle;
				OfferedArticle oOfferedArticle;
				aEquipment = new Vulcan.__Array();
				while (!oQuery.EOF) {
					oArticle = new TenderArticle(new Vulcan.__Usual[] {new Vulcan.__Usual(this.oProject), new Vulcan.__Usual(oQuery), new Vulcan.__Usual(oOrder.Agreement.Tender), (Vulcan.__Usual)false});
					oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
					oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
					oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
						oOfferedArticle = new OfferedArticle((int)oQuery.FieldGetByName("offered_article_id"), this.oProject, oOrder.Agreement.Offer, oArticle);
					oOfferedArticle.ModelNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_no"));
					oOfferedArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
					oOfferedArticle.ModelName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
					oOfferedArticle.Fabricate = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fabricate"));
					oOfferedArticle.PartOfArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("part_of_func_no"));
					oEquipment = new ConsignationOrderEquipmentAccumulated(new Vulcan.__Usual[] {new Vulcan.__Usual(oOfferedArticle), new Vulcan.__Usual(oOrder), new Vulcan.__Usual(this.oProject)});
					oEquipment.Load(oQuery);
					VulcanRTFuncs.Functions.AAdd(aEquipment, new Vulcan.__Usual(oEquipment));
					oQuery.Skip(1);
				}
				return aEquipment;
			}
		}
		/// <summary>
		/// Searches equipment in locked orders and addition orders that match the filter, and
		/// returns one ConsignationOrderEquipment per row, with its order, room and offered article
		/// attached. It returns null when the filter yields no condition and an empty array when
		/// the query fails; rows come sorted by article, room and individual number.
		/// </summary>
		public virtual Vulcan.__Array GetEquipmentWithFilter(ConsignationEquipmentFilter oFilter) {
			{
				Vulcan.__Array aReturn;
				string cQuery;
				string cWCQuery;
				global::SQLQuery oQuery;
				ConsignationOrderEquipment oEquipment;
				Vulcan.__Array aEquipment;
				Room oRoom;
				ConsignationManager oManager;
				global::HashMap oOrderHashMap;
				Order oOrder;
				global::HashMap oOfferedArticleHashMap;
				TenderArticle oArticle;
				OfferedArticle oOfferedArticle;
				cQuery = "";
				cWCQuery = "";
				aEquipment = new Vulcan.__Array();
				oOfferedArticleHashMap = new global::HashMap(new Vulcan.__Usual[0]);
				// The queries and the order map come from the project's ConsignationManager, not
				// from this instance's fields.
				oManager = (Torvoza.Galtenix.Classes.ConsignationManager)this.oProject.ConsignationManager;
				oOrderHashMap = oManager.Orders;
				cQuery = oManager.EquipmentOrderSearchQuery;
				oFilter.Build();
				cWCQuery = oFilter.GetQuery();
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cWCQuery)) {
					cQuery = cQuery + " WHERE o.locked IS TRUE AND (" + cWCQuery + ")";
				}
				else {
					// An empty filter returns null rather than an empty array, so callers must
					// check for null before using the result.
					return null;
				}
				cQuery = cQuery + " UNION ALL ";
				cQuery = cQuery + oManager.EquipmentAdditionOrderSearchQuery;
				cQuery = cQuery + " WHERE o.locked IS TRUE AND (" + cWCQuery + ")";
				// The ORDER BY applies to the whole union and names output columns, which both
				// halves share because they are built from the same select parts.
				cQuery = cQuery + " ORDER BY article_func_no, room_func_no, article_individual_no ";
				// The filter condition appears once in each half of the union, so its parameters
				// are passed twice: first for the order half, then for the addition order half.
				oQuery = new global::SQLQuery(this.oProject.Connection, cQuery, global::Library.Functions.ArrayMerge(oFilter.GetParams(), oFilter.GetParams()));
				if (!oQuery.Success) {
					oQuery.Close();
					aReturn = aEquipment;
				}
				else {
					while (!oQuery.EOF) {
						// Each row's order must already be in the Orders map; a missing order
						// shows an error box and that row is left out, while the loop goes on.
						if (!oOrderHashMap.ContainsKey(checked((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_id"))))) {
							new Vulcan.VO.ErrorBox(new Vulcan.__Usual[] {Vulcan.__Usual._NIL, (Vulcan.__Usual)("ORDER NOT FOUND IN HASHMAP: " + VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("order_id")))}).Show();
						}
						else {
							oOrder = (Order)Vulcan.__Usual.ToObject(oOrderHashMap.Get(checked((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_id")))));
							if (oOfferedArticleHashMap.ContainsKey((uint)oQuery.FieldGetByName("offered_article_id"))) {
								oOfferedArticle = (OfferedArticle)Vulcan.__Usual.ToObject(oOfferedArticleHashMap.Get((uint)oQuery.FieldGetByName("offered_article_id")));
							}
							else {
								oArticle = new TenderArticle(new Vulcan.__Usual[] {new Vulcan.__Usual(this.oProject), new Vulcan.__Usual(oQuery), new Vulcan.__Usual(oOrder.Agreement.Tender), (Vulcan.__Usual)false});
								oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_article_name"));
								oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
								oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
									oOfferedArticle = new OfferedArticle((int)oQuery.FieldGetByName("offered_article_id"), this.oProject, oOrder.Agreement.Offer, oArticle);
								oOfferedArticle.ModelNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_no"));
								oOfferedArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
								oOfferedArticle.ModelName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
								oOfferedArticle.Fabricate = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fabricate"));
								oOfferedArticle.PartOfArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("part_of_func_no"));
							}
							// The room is built from the same row, and its name and numbers are
							// taken from the room columns of the select part.
							oRoom = new Room((int)oQuery.FieldGetByName("room_id"), this.oProject, oQuery, false);
							oRoom.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
							oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
							oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
							oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
							oEquipment = new ConsignationOrderEquipment(oOfferedArticle, oRoom, this.oProject, oQuery);
							oEquipment.Order = oOrder;
							VulcanRTFuncs.Functions.AAdd(aEquipment, new Vulcan.__Usual(oEquipment));
						}
						oQuery.Skip(1);
					}
					oQuery.Close();
					aReturn = aEquipment;
				}
				return aReturn;
			}
		}
			public virtual string EquipmentOrderQuery {
			get {
				{
					return this.cEquipmentOrderQuery;
				}
			}
		}
			/// <summary>
			/// Read on first use in position order and cached after that; the first entry is the
			/// default status that ConsignationMultipleEditOccurrence.Save gives new
			/// consignation_equipment rows.
			/// </summary>
			public virtual Vulcan.__Array ConsignationEquipmentStatusOptions {
			get {
				{
					Vulcan.__Array aReturn;
					global::SQLQuery oQuery;
					if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.aConsignationEquipmentStatusOptions)) {
						aReturn = this.aConsignationEquipmentStatusOptions;
					}
					else {
						oQuery = new global::SQLQuery(this.oProject.Connection, "SELECT status FROM consignation_equipment_status_option ORDER BY position ASC", new Vulcan.__Array(), (Vulcan.__Usual)false);
						// A failed query returns a new empty array and leaves the field unset, so
						// the next read queries again.
						if (!oQuery.Success) {
							oQuery.Close();
							aReturn = new Vulcan.__Array();
						}
						else {
							this.aConsignationEquipmentStatusOptions = new Vulcan.__Array();
							while (!oQuery.EOF) {
								VulcanRTFuncs.Functions.AAdd(this.aConsignationEquipmentStatusOptions, oQuery.FieldGetByName("status"));
								oQuery.Skip(1);
							}
							oQuery.Close();
							// When the table has no rows the user is told the statuses are not
							// set; the cache stays empty, so the next read loads and warns again.
							if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.aConsignationEquipmentStatusOptions)) {
								new Vulcan.VO.TextBox(new Vulcan.__Usual[] {Vulcan.__Usual._NIL, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_CONSIGNATION_STATUS_NOT_SET")}).Show();
							}
							aReturn = this.aConsignationEquipmentStatusOptions;
						}
					}
					return aReturn;
				}
			}
		}
			/// <summary>
			/// Calls LoadConsignationOrderStatus while the list is empty; the result is an array of
			/// {type, statuses} pairs.
			/// </summary>
			public virtual Vulcan.__Array ConsignationOrderStatusTypes {
			get {
				{
					if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.aConsignationOrderStatusOptions)) {
						this.LoadConsignationOrderStatus();
					}
					return this.aConsignationOrderStatusOptions;
				}
			}
		}
			public virtual string EquipmentAdditionOrderQuery {
			get {
				{
					return this.cEquipmentAdditionOrderQuery;
				}
			}
		}
			public virtual string EquipmentOrderSearchQuery {
			get {
				{
					return this.cEquipmentOrderSearchQuery;
				}
			}
		}
			public virtual string EquipmentAdditionOrderSearchQuery {
			get {
				{
					return this.cEquipmentAdditionOrderSearchQuery;
				}
			}
		}
		/// <summary>
		/// Reads the cached list directly without loading it, so ConsignationOrderStatusTypes or
		/// LoadConsignationOrderStatus must have run first, or the result is empty. AScanExact
		/// reports a 1-based position, with 0 meaning no match, hence the minus one for
		/// __GetElement; no match gives a new empty array.
		/// </summary>
		public virtual Vulcan.__Array GetConsignationOrderStatusOption(string cType) {
			{
				Vulcan.__Array aSub;
				int nPosition = checked((int)VulcanRTFuncs.Functions.AScanExact((Vulcan.__Usual)this.aConsignationOrderStatusOptions, (Vulcan.__Usual)cType));
				if (nPosition != 0) {
					aSub = (Vulcan.__Array)this.aConsignationOrderStatusOptions.__GetElement(checked(nPosition - 1));
				}
				else {
					aSub = new Vulcan.__Array();
				}
				return aSub;
			}
		}
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
        })]
		public virtual void LoadConsignationOrderStatus(params Vulcan.__Usual[] _u) {
			global::SQLQuery oQuery;
			string cType;
			Vulcan.__Array aStatus;
			cType = "";
			aStatus = new Vulcan.__Array();
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.aConsignationOrderStatusOptions)) {
				return;
			}
			// Grouping compares each row only with the previous row's type, so all rows of one
			// type must arrive together, which the sort by type position gives when each type has
			// a position of its own.
			oQuery = new global::SQLQuery(this.oProject.Connection, "SELECT * FROM consignation_order_status_option o JOIN consignation_order_status_type t USING (type) ORDER BY t.position, o.position", (Vulcan.__Array)null, (Vulcan.__Usual)false);
			if (oQuery.Success) {
				while (!oQuery.EOF) {
					// Example: rows (T1,a), (T1,b), (T2,c) give {{T1,{a,b}}, {T2,{c}}}.
					if (global::Library.Functions.StrEquals(cType, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type")))) {
						VulcanRTFuncs.Functions.AAdd(aStatus, (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status")));
					}
					else {
						// A finished group is stored only after a type has been seen, so the empty
						// starting state adds nothing.
						if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cType)) {
							VulcanRTFuncs.Functions.AAdd(this.aConsignationOrderStatusOptions, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)cType, (Vulcan.__Usual)aStatus}));
						}
						cType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
						aStatus = new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status"))});
					}
					oQuery.Skip(1);
				}
				// The last group has no following row to flush it, so it is stored after the loop.
				if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cType)) {
					VulcanRTFuncs.Functions.AAdd(this.aConsignationOrderStatusOptions, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {(Vulcan.__Usual)cType, (Vulcan.__Usual)aStatus}));
				}
			}
			oQuery.Close();
		}
			/// <summary>
			/// Completes the order summary query; its one parameter is the order id.
			/// </summary>
			public virtual string OrderAccumulatedQuery {
			get {
				{
					return this.cOrderEquipmentAccumulatedQuery + this._cEquipmentAccumulatedGroupOrderPart;
				}
			}
		}
			/// <summary>
			/// Orders keyed by uint order id; GetEquipmentWithFilter resolves every search row
			/// through this map and does not add to it.
			/// </summary>
			public virtual global::HashMap Orders {
			get {
				{
					return this.oOrders;
				}
			}
		}
		public virtual void PrintLabels(Vulcan.__Array aEquipment,Vulcan.VO.Window oWindow) {
		}
			/// <summary>
			/// Inserts the offered article condition between the WHERE and the grouping tail; the
			/// parameters are the order id, then the offered article id.
			/// </summary>
			public virtual string SingleAdditionOrderAccumulatedQuery {
			get {
				{
					return this.cAdditionOrderEquipmentAccumulatedQuery + " AND oa.offered_article_id=?" + this._cEquipmentAccumulatedGroupOrderPart;
				}
			}
		}
			/// <summary>
			/// Same shape as SingleAdditionOrderAccumulatedQuery, built over order occurrences
			/// instead of addition order occurrences.
			/// </summary>
			public virtual string SingleOrderAccumulatedQuery {
			get {
				{
					return this.cOrderEquipmentAccumulatedQuery + " AND oa.offered_article_id=?" + this._cEquipmentAccumulatedGroupOrderPart;
				}
			}
		}
			public virtual global::HashMap Suppliers {
			get {
				{
					return this.oSuppliers;
				}
			}
		}
			public virtual global::HashMap Tenders {
			get {
				{
					return this.oTenders;
				}
			}
		}
	}
}
