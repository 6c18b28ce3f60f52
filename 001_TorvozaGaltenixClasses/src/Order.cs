/*
 * Represents one order under an agreement within a tender. It reads and writes its tender_order
 * row and reads the order's files, statuses, equipment totals and article occurrences through SQL
 * queries on the project connection. The constructors set only identifiers: Load fills the detail
 * fields, and several getters call MakeValid before they read. Setters raise lHasChanged only when
 * a value really differs, and Save uses that flag, with lNew and lDeleted, to choose an INSERT, a
 * DELETE or an UPDATE. Status pairs live in aStatus: GetStatus loads them lazily, SetStatus edits
 * them, and Save writes them back when lStatusChanged is set.
 */
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Functions = VulcanRTFuncs.Functions;
using LibraryFunctions = global::Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Agreement casts the inherited oParent. AgreementId, ParentStrId and every SQL key use
	/// nParentID, which the constructor fills from the agreement id.
	/// </summary>
	public class Order : LevelItem
	{
		/// <summary>The order nId (number cNo) under the agreement nAgreementId (its parent) in the tender nTenderId.</summary>
		public Order(Vulcan.__Usual nId, Vulcan.__Usual cNo, Vulcan.__Usual cName, Vulcan.__Usual nAgreementId, Vulcan.__Usual nTenderId, Project oProject) : base(nId, cName, oProject)
		{
			// A NIL number becomes an empty string without going through FromDBToString, so cNo is
			// a string from the start. nParentID holds the agreement id and nTenderID the tender
			// id; the queries below key on both.
			this.cNo = cNo.IsNil ? "" : global::Library.Functions.FromDBToString(cNo);
			this.nParentID = global::Library.Functions.FromDBToInt(nAgreementId);
			this.nTenderID = global::Library.Functions.FromDBToInt(nTenderId);
			// LoadEquipmentStatuses splices cOccurrenceRelation into its SQL text instead of
			// binding it as a parameter, so it has to stay a plain relation name.
			this.cOccurrenceRelation = "order_occurrence";
		}

		/// <summary>
		/// Positional form for Clipper-style callers. Each missing trailing argument becomes NIL,
		/// and a caller passing fewer than six arguments gets an Order whose project is null.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cNo", "cName", "nAgreementId", "nTenderId", "oProject" })]
		public Order(params Vulcan.__Usual[] a) : this(a.Length > 0 ? a[0] : Vulcan.__Usual._NIL, a.Length > 1 ? a[1] : Vulcan.__Usual._NIL, a.Length > 2 ? a[2] : Vulcan.__Usual._NIL, a.Length > 3 ? a[3] : Vulcan.__Usual._NIL, a.Length > 4 ? a[4] : Vulcan.__Usual._NIL, a.Length > 5 ? (Project)Vulcan.__Usual.ToObject(a[5]) : null)
		{
		}

		protected int nTenderID;
		
		protected string cNo;
		
		/// <summary>
		/// Load reads this from the locked column and Save writes it back in its UPDATE.
		/// </summary>
		protected bool lLocked;
		
		protected __VODate dDeliveryDate;
		
		protected __VODate dReceivedDate;

		protected __VODate dConfirmedDeliveryDate;
		
		protected string cConsignationComment;
		
		protected string cConsignationSupplierComment;

		/// <summary>
		/// aStatus holds {type, status} string pairs. lStatusLoaded tells GetStatus whether it must
		/// query again, and lStatusChanged tells Save to push every pair through
		/// update_order_status.
		/// </summary>
		protected __Array aStatus;
		protected bool lStatusLoaded;
		protected bool lStatusChanged;
		
		/// <summary>
		/// Only LoadEquipmentStatuses fills these totals; both stay 0 until its second query
		/// succeeds.
		/// </summary>
		protected int nOrderedQuantity;
		protected int nConsignationQuantity;

		/// <summary>
		/// Holds {status, summed quantity} pairs in status option position order.
		/// GetEquipmentStatusCount reads them.
		/// </summary>
		protected __Array aEquipmentStatuses;
		
		protected string cOccurrenceRelation;
		
		/// <summary>
		/// Owner filter for OccurrencesToInclude. An empty value means no filter, and the localized
		/// LANG_NOT_SET text selects rows whose owner is NULL.
		/// </summary>
		protected string cRestrictToOwner;

		public virtual Agreement Agreement
		{
			get
			{
				var agreement = (Agreement)oParent;
				return agreement;
				
			}
			
		}
		
		/// <summary>
		/// Returns the cached total with no MakeValid call and no query, so it stays 0 until
		/// LoadEquipmentStatuses has run.
		/// </summary>
		public virtual int ConsignationQuantity
		{
			get
			{
				var quantity = this.nConsignationQuantity;
				return quantity;
				
			}
			
		}
		
		public virtual __VODate DeliveryDate
		{
			get
			{
				// MakeValid runs before the read only when the date is empty. Once a date is set,
				// the getter returns the field without any further call.
				if (Functions.Empty(this.dDeliveryDate))
				{
					
					this.MakeValid();
					
				}
				
				var deliveryDate = this.dDeliveryDate;
				return deliveryDate;
				
			}
			set
			{
				// Comparing first keeps lHasChanged false when the same date is assigned again, so
				// Save sends no UPDATE for an order that did not change.
				if(value != this.dDeliveryDate)
				{
					
					this.dDeliveryDate = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			
		}
		
		public virtual string ConsignationComment
		{
			set
			{
				// StrEquals decides equality here, so assigning a value it treats as equal leaves
				// lHasChanged untouched.
				if (!(LibraryFunctions.StrEquals( value, this.cConsignationComment)))
				{
					
					this.cConsignationComment = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			get
			{
				
				// Unlike the date getters, the comment getters call MakeValid on every read, even
				// when a comment is already present.
				this.MakeValid();
				
				var comment = this.cConsignationComment;
				return comment;
				
			}
		}

		/// <summary>
		/// Returns nParentID directly, the same value bound as agreement_id in every query of this
		/// class.
		/// </summary>
		public virtual int AgreementId
		{
			get
			{
				var agreementId = this.nParentID;
				return agreementId;
			}
		}

		public virtual __Array ConsignationOccurrences
		{
			get
			{
				__Array result; SQLQuery query; __Array occurrences; ConsignationManager manager;
				
				occurrences = new __Array(new __Usual[0]);
				
				manager = (ConsignationManager) this.oProject.ConsignationManager;
				
				
				// The order id is the single parameter of the manager's OrderAccumulatedQuery.
				// BuildAccumulated then turns the result rows into accumulated occurrences for
				// this order.
				query = new SQLQuery(this.oProject.Connection, manager.OrderAccumulatedQuery, new __Array( new __Usual [] { this.nID} ));
				
				// A failed query returns null, not an empty array. Occurrences, by contrast,
				// returns an empty array on failure.
				if (!query.Success)
				{
					
					query.Close();
					
					result = null;
				}
				else
				{
					
					occurrences = manager.BuildAccumulated(query, this);
					
					query.Close();

					result = occurrences;
					
				}
				
				return result;
			}
		}
		
		/// <summary>
		/// Works like DeliveryDate: MakeValid runs only while the field is empty, and the setter
		/// flags a change only for a different value.
		/// </summary>
		public virtual __VODate ConfirmedDeliveryDate
		{
			get
			{
				if (Functions.Empty(this.dConfirmedDeliveryDate))
				{
					
					this.MakeValid();
					
				}
				
				var confirmedDeliveryDate = this.dConfirmedDeliveryDate;
				return confirmedDeliveryDate;
				
			}
			set
			{
				if(value != this.dConfirmedDeliveryDate)
				{
					
					this.dConfirmedDeliveryDate = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			
		}
		
		public override LevelItemFactory Factory
		{
			get
			{
				LevelItemFactory factory;
				
				// Each read builds a new OrderLevelItemFactory, so no factory state carries over
				// between calls.
				factory = new OrderLevelItemFactory();
				
				
				return factory;
				
			}
			
		}
		
		public virtual string ConsignationSupplierComment
		{
			get
			{
				
				this.MakeValid();
				
				var comment = this.cConsignationSupplierComment;
				return comment;
				
			}
			set
			{
				if (!(LibraryFunctions.StrEquals( value, this.cConsignationSupplierComment)))
				{
					
					this.cConsignationSupplierComment = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			
		}
		
		public override __Array ContextMenuAIDs
		{
			get
			{
				// Builds two menu entries, each an array of {id, caption, true}. The first caption
				// comes from the language table and the second is NIL.
				var menuItems = new __Array( new __Usual [] { new __Array( new __Usual [] {1142, (__Usual) Language.Language.GetLang("LANG_LOG"), true} ), new __Array( new __Usual [] {1140, __Usual._NIL, true} )});
				return menuItems;
			}
		}
		
		public override string TypeText
		{
			get
			{
				var typeText = Language.Language.GetLang("LANG_ORDER");
				return typeText;
			}
			
		}
		
		/// <summary>
		/// Returns the total that LoadEquipmentStatuses stored for cStatusType. It returns 0 when
		/// the list is empty or was never loaded, when the status is absent, or when its total is
		/// empty. Example: with {{"A", 4}}, "A" gives 4 and "B" gives 0.
		/// </summary>
		public virtual int GetEquipmentStatusCount ( string cStatusType )
		{
			int result; int position;
			
			if (Functions.Empty(this.aEquipmentStatuses))
			{
				
				result = 0;
				
			}
			else
			{
				
				// AScanExact gives a 1-based position, with 0 meaning not found, while
				// __GetElement takes 0-based indexes. So position - 1 selects the row and index 1
				// selects the quantity column.
				position = checked((int) Functions.AScanExact( this.aEquipmentStatuses, (__Usual)(Codeblock) new FirstElementMatcher( cStatusType )));
				
				if(position > 0)
				{
					
					if(Functions.Empty(this.aEquipmentStatuses.__GetElement(checked(position - 1), 1)))
					{
						
						result = 0;
						
					}
					
					else
					{
						
						result = (int) this.aEquipmentStatuses.__GetElement(checked(position - 1), 1);
						
					}
					
				}
				
				else
				{
					
					result = 0;
					
				}
				
			}
			
			return result;
			
		}
		[ClipperCallingConvention(new string[] { })]
		public override __Array GetFiles( params __Usual[] args)
		{
			__Array result; SQLQuery query; __Array files; FileServiceManager fileServiceManager; FileRecord file;
			var tableName = "";
			
			tableName = "";
			
			fileServiceManager = this.oProject.FileServiceManager;
			
			files = new __Array(new __Usual[0]);
			
			// The two placeholders bind in order to the order id and the agreement id (nParentID).
			query = new SQLQuery(this.oProject.Connection,
				@"SELECT *, 'order_file' as table_name FROM order_file JOIN order_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE order_id = ? UNION ALL SELECT *, 'agreement_file' as table_name FROM agreement_file JOIN agreement_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE agreement_id = ? ORDER BY document_name",
				new __Array(new __Usual [] {this.nID, this.nParentID}), false);
			if (!query.Success)
			{
				
				query.Close();
				
				result = null;
			}
			else
			{
				
				while (!query.EOF)
				{
					
					tableName = LibraryFunctions.FromDBToString(query.FieldGetByName("table_name"));
					
					// Rows from order_file become OrderFile objects owned by this order. Rows from
					// agreement_file become AgreementFile objects owned by the Agreement.
					if (tableName == "order_file")
					{
						
						
						file = new OrderFile(new __Usual [] {query.FieldGetByName("fileid"), new __Usual(this), new __Usual(this.oProject)});
						
						
					}
					else if (tableName == "agreement_file")
					{
						file = new AgreementFile(new __Usual [] {query.FieldGetByName("fileid"), new __Usual(this.Agreement), new __Usual(this.oProject)});
						
					}
					else
					{
						new ErrorBox( new __Usual [] {__Usual._NIL, "Unable to load file - unknown type: " + tableName}).Show();
						
						continue;
					}
					

					
					// Each file fills its own fields from the current row before the loop moves on
					// with Skip(1).
					file.Load( query);
					

					
					file.FileServiceManager = fileServiceManager;
					
					// Any file that is not an ORDERFILE instance, which here means the agreement
					// files, is set ReadOnly with overlay icon index 2. Order files keep their
					// defaults.
					if (!(Functions.IsInstanceOfUsual(new __Usual(file), "ORDERFILE")))
					{
						
						file.ReadOnly = true;
						
						file.OverlayIconIndex = 2;
						
					}
					
					Functions.AAdd( files, new __Usual(file));
					
					query.Skip(1);
					
				}
				
				query.Close();
				
				result = files;
				
			}
			
			return result;
			
		}

		[ClipperCallingConvention(new string[] { "uType" })]
		public virtual string GetStatus( params __Usual[] args)
		{
			string result; SQLQuery query; __Usual uType; int position;
			uType = (args != null && args.Length>0)?args[0]:__Usual._NIL;

			// The load runs once until Load or the StatusLoaded setter clears lStatusLoaded. A
			// failed query still sets the flag with aStatus empty, so later calls return ""
			// without querying again.
			if (!this.lStatusLoaded)
			{
				aStatus = new __Array(new __Usual[0]);
				
				query = new SQLQuery(this.oProject.Connection, "SELECT type, status FROM consignation_order_status_value WHERE tender_id=? AND agreement_id=? AND order_id=? ORDER BY type", new __Array( new __Usual [] {this.nTenderID, this.AgreementId, this.nID}), false);
				
				if (query.Success)
				{
					
					while (!query.EOF)
					{
						
						Functions.AAdd( aStatus, (__Usual) new __Array( new __Usual [] {LibraryFunctions.FromDBToString(query.FieldGetByName("type")), LibraryFunctions.FromDBToString(query.FieldGetByName("status"))}));
						
						query.Skip(1);
						
					}
					
				}
				
				this.lStatusLoaded = true;
				
			}
			
			if (Functions.Empty(this.aStatus))
			{
				
				result = "";
				
			}
			else
			{
				
				// FirstElementMatcher matches on the first element (the type) using ==, and the
				// status is read from the second element. Example: with {{"T", "S"}} and uType
				// "T", position is 1 and element (0, 1) gives "S".
				position = checked((int) Functions.AScanExact( this.aStatus, (__Usual)(Codeblock) new FirstElementMatcher( uType)));
				
				if(position > 0)
				{
					
					if(Functions.Empty(this.aStatus.__GetElement(checked(position - 1), 1)))
					{
						
						result = "";
						
					}
					
					else
					{
						
						result = (string) this.aStatus.__GetElement(checked(position - 1), 1);
						
					}
					
				}
				
				else
				{
					
					result = "";
					
				}
				
			}
			
			return result;
			
		}
		
		public override string Label
		{
			get
			{
				string label;
				
				// Example: cNo "12" and cName "Chairs" give "12 - Chairs". A name alone gives the
				// name, a number alone gives the number, and neither gives "??".
				if (!(Functions.Empty(this.cName)) && !(Functions.Empty( this.cNo)))
				{
					
					label = this.cNo + " - " + this.cName;
					
				}
				
				else if (Functions.Empty(this.cNo))
				{
					
					if (Functions.Empty(this.cName))
					{
						
						label = "??";
						
					}
					else
					{
						
						label = this.cName;
						
					}
					
				}
				
				else
				{
					
					label = this.cNo;
					
				}
				
				return label;
				
			}
			
		}
		
		/// <summary>
		/// The oQuery argument is not read; the row is re-read by tender, agreement and order id
		/// each time. The LEFT JOIN on tender_order_log with ORDER BY time DESC LIMIT 1 picks the
		/// newest log entry, whose user and time become cChangedBy and cChanged.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			bool result; SQLQuery query = null;
			
			query = new SQLQuery(this.oProject.Connection, "SELECT o.*, l.username as log_changed_by, l.time FROM tender_order o LEFT JOIN tender_order_log l USING (order_id, agreement_id, tender_id) WHERE tender_id=? AND agreement_id=? AND order_id=? ORDER BY l.time DESC LIMIT 1", new __Array(new __Usual [] {this.TenderId, this.AgreementId, this.ID}));
			
			if (!query.Success)
			{
				
				query.Close();
				
				result = false;
			}
			
			else if (query.RowCount < 1)
			{
				
				// When no row matches, the order is no longer stored. The user sees an error box
				// and Load returns false with the fields unchanged.
				LibraryFunctions.ErrorMsgBox("Feil", "Kan ikke lenger finne bestillingen. Den er sannsyneligvis slettet. Lukk vindu og åpne det igjen", null);
				
				result = false;
				
			}
			else
			{
				
				this.cName = LibraryFunctions.FromDBToString(query.FieldGetByName("name"));
				
				this.lLocked = LibraryFunctions.FromDBToLogic(query.FieldGetByName("locked"));
				
				this.cCreated = LibraryFunctions.FromDBToString(query.FieldGetByName("created"));
				
				this.cCreatedBy = LibraryFunctions.FromDBToString(query.FieldGetByName("created_by"));
				
				this.cChanged = LibraryFunctions.FormatDateTimeString(query.FieldGetDateTimeByName("time"));
				
				this.cChangedBy = LibraryFunctions.FromDBToString(query.FieldGetByName("log_changed_by"));
				
				this.cNo = LibraryFunctions.FromDBToString(query.FieldGetByName("no"));
				
				this.dDeliveryDate = LibraryFunctions.FromDBToDate(query.FieldGetByName("delivery_date"));
				
				this.dConfirmedDeliveryDate = LibraryFunctions.FromDBToDate(query.FieldGetByName("confirmed_delivery_date"));
				
				this.dReceivedDate = LibraryFunctions.FromDBToDate(query.FieldGetByName("received_date"));
				
				this.cConsignationComment = LibraryFunctions.FromDBToString(query.FieldGetByName("consignation_comment"));
				
				this.cConsignationSupplierComment = LibraryFunctions.FromDBToString(query.FieldGetByName("supplier_comment"));

				query.Close();
				
				// Clearing the flags marks the object as matching the database, so Save has
				// nothing to update. Because lStatusLoaded is false, the next GetStatus re-reads
				// the statuses.
				this.lIsEmpty = false;
				
				this.lHasChanged = false;
				
				this.lStatusLoaded = false;
				
				this.lStatusChanged = false;
				
				result = true;
				
			}
			
			return result;
			
		}
		[ClipperCallingConvention(new string[] { })]
		public override FileRecord NewFile( params __Usual[] args)

		{
			FileRecord result; FileServiceManager fileServiceManager; OrderFile file;
			
			fileServiceManager = this.oProject.FileServiceManager;
			
			// The file is created with id 0 and owned by this order. It shares the project's
			// FileServiceManager, like the files built in GetFiles.
			file = new OrderFile(new __Usual [] {0, new __Usual(this), new __Usual(this.oProject)});
			

			file.FileServiceManager = fileServiceManager;

			result = file;
			return result;
			
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool LoadEquipmentStatuses( params __Usual[] args)
		{
			bool result; SQLQuery query = null;
			
			this.aEquipmentStatuses = new __Array(new __Usual[0]);

			// Sums consignation_equipment quantities per status across this order's occurrences.
			// Grouping on so.position as well lets the rows come out in the status option's
			// position order.
			query = new SQLQuery(this.oProject.Connection, "SELECT status, sum(ce.quantity) as sum_status FROM consignation_equipment ce JOIN consignation_equipment_status_option so USING (status)  JOIN " + this.cOccurrenceRelation + " ooc USING (occurrence_id) WHERE ooc.order_id =? GROUP BY status, so.position ORDER BY so.position ASC", new __Array(new __Usual [] {this.nID}), false);

			if (!query.Success)
			{
				
				query.Close();
				
				result = false;
			}
			else
			{
				
				while (!query.EOF)
				{
					
					Functions.AAdd( this.aEquipmentStatuses, (__Usual) new __Array( new __Usual [] {LibraryFunctions.FromDBToString(query.FieldGetByName("status")), LibraryFunctions.FromDBToInt(query.FieldGetByName("sum_status"))}));
					
					query.Skip(1);
					
				}
				
				query.Close();
				
				// Returns one row with two scalar subqueries: the total quantity in
				// cOccurrenceRelation for this order, and the consignation equipment quantity
				// joined to those occurrences. The three keys are bound once per subquery, which
				// gives six parameters.
				query = new SQLQuery(this.oProject.Connection, "SELECT (SELECT sum(quantity) FROM " + this.cOccurrenceRelation + " WHERE tender_id=? AND agreement_id=? AND order_id=?) AS quantity_ordered, " + "(SELECT sum(c.quantity) FROM " + this.cOccurrenceRelation + " o JOIN consignation_equipment c USING (occurrence_id) " + "\t\tWHERE o.tender_id=? AND o.agreement_id=? AND o.order_id=?) AS quantity_consignation ", new __Array(new __Usual [] {this.TenderId, this.AgreementId, this.ID, this.TenderId, this.AgreementId, this.ID}), false);
				
				if (!query.Success)
				{
					
					query.Close();
					
					result = false;
				}
				
				else
				{
					
					this.nOrderedQuantity = LibraryFunctions.FromDBToInt(query.FieldGetByName("quantity_ordered"));
					
					this.nConsignationQuantity = LibraryFunctions.FromDBToInt(query.FieldGetByName("quantity_consignation"));
					

					query.Close();
					
					result = true;
					
				}
				
			}
			
			return result;
			
		}
		
		/// <summary>
		/// The getter calls MakeValid on every read. The setter flags a change only when the new
		/// value differs.
		/// </summary>
		public virtual bool Locked
		{
			get
			{
				
				this.MakeValid();
				
				var locked = this.lLocked;
				return locked;
				
			}
			set
			{
				if ((value != this.lLocked) == true)
				{
					
					this.lLocked = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			
		}
		
		public virtual string RestrictToOwner
		{
			get
			{
				var owner = this.cRestrictToOwner;
				return owner;
			}
			// Setting the owner filter does not touch lHasChanged. It only narrows what
			// OccurrencesToInclude reads, and Save never writes it.
			set
			{
				this.cRestrictToOwner = value;
			}
		}
		
		public virtual string No
		{
			get
			{
				var number = this.cNo;
				return number;
				
			}
			// Save writes cNo in its UPDATE. For a new order, Save overwrites any number set here
			// with the one create_order_no returns.
			set
			{
				if (!(LibraryFunctions.StrEquals( value, this.cNo)))
				{
					
					this.cNo = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			
		}
		
		/// <summary>
		/// Works like DeliveryDate: the setter flags only a different value, and the getter calls
		/// MakeValid only while the field is empty.
		/// </summary>
		public virtual __VODate ReceivedDate
		{
			set
			{
				if(value != this.dReceivedDate)
				{
					
					this.dReceivedDate = value;
					
					this.lHasChanged = true;
					
				}
				
			}
			get
			{
				if (Functions.Empty(this.dReceivedDate))
				{
					
					this.MakeValid();
					
				}
				
				var receivedDate = this.dReceivedDate;
				return receivedDate;
				
			}
			
		}
		
		/// <summary>
		/// Returns one accumulated occurrence per offered article in purchase_occurrence for this
		/// order. Each is built from a TenderArticle and an OfferedArticle read from the same row.
		/// A failed query gives an empty array.
		/// </summary>
		public override __Array Occurrences
		{
			get{
				__Array result; SQLQuery query; OrderOccurrenceAccumulated occurrence; TenderArticle article; OfferedArticle offeredArticle;
				__Array occurrences = new __Array(new __Usual[0]);
				
				// Rows are grouped per offered article, summing the purchase quantities and
				// counts. The ORDER BY sorts a part (part_of set) under its parent's function
				// number followed by its own number; other rows sort by their own function number.
				query = new SQLQuery(this.oProject.Connection, "SELECT a.article_func_no, a.bim_id,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id as ta_article_id, sum(p.net_quantity) AS quantity, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  ,sum(addition_order_quantity) as addition_order_quantity, sum(p.individual_count) AS individual_count, sum(p.order_count) AS order_count, sum(p.consignation_count) AS consignation_count, count(received_quantity) AS received_count, count(received_quantity) AS received_quantity FROM purchase_occurrence('order',?,?) p JOIN offered_article oa USING (offered_article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id)  LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) LEFT JOIN article a ON a.article_id=p.article_id  LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id   GROUP BY a.article_func_no, a.bim_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY COALESCE(a_part_of.article_func_no||COALESCE(a.article_func_no, oa.article_no, '/'),a.article_func_no) ", new __Array(new __Usual [] {this.nID, this.oProject.Number, this.nTenderID, this.nParentID}));
				
				if (!query.Success)
				{
					
					query.Close();
					
					result = occurrences;
				}
				else
				{
					
					while (!query.EOF)
					{
						
						
						article = new TenderArticle(new __Usual [] {new __Usual(this.oProject), new __Usual(query), new __Usual(this.Agreement.Tender), false});
						
						article.LoadPartly(query);
						
						offeredArticle = new OfferedArticle((int) query.FieldGetByName("offered_article_id"), this.oProject, this.Agreement.Offer, article);
						
						offeredArticle.Load(query);

						// A non-NIL addition_order_quantity selects
						// AdditionOrderOccurrenceAccumulated; otherwise a plain
						// OrderOccurrenceAccumulated is built. Both are loaded from the same row.
						if (__Usual.__InexactNotEquals(query.FieldGetByName("addition_order_quantity"), __Usual._NIL))
						{
							
							occurrence = new AdditionOrderOccurrenceAccumulated(new __Usual [] {new __Usual(offeredArticle), new __Usual(this), new __Usual(this.oProject)});
							
						}
						else
						{
							
							occurrence = new OrderOccurrenceAccumulated(offeredArticle, this, this.oProject);
							
						}
						
						occurrence.Load(query);
						
						Functions.AAdd( occurrences, new __Usual(occurrence));
						
						query.Skip(1);
						
					}
					
					result = occurrences;
					
				}

				return result;
				
			}
		}
		
		/// <summary>
		/// Sums the price converted to the base currency times ordered_quantity over
		/// purchase_occurrence for this order. A failed query leaves the default value.
		/// </summary>
		public virtual __VOFloat Value
		{
			
			get
			{
				
				SQLQuery query = null;

				query = new SQLQuery(this.oProject.Connection,
				"select sum(value_to_base_currency(oa.price, oa.currency)*po.ordered_quantity) FROM purchase_occurrence('order',?,?) po JOIN offered_article oa USING (offered_article_id)",
				new __Array( new __Usual [] {this.nID, this.oProject.Number}), false);

				__VOFloat value = default(__VOFloat);

				if (query.Success)
				{
					
					value = LibraryFunctions.FromDBToFloat(query.FieldGet( 1));
					
				}
				
				query.Close();
				
				return value;
				
			}
			
		}
		
		/// <summary>
		/// Lists agreement occurrences of this tender and agreement that no order_occurrence row
		/// references yet. Each offered article gets one accumulated entry with its room-level
		/// occurrences nested beneath it. Returns null if either query fails.
		/// </summary>
		public virtual __Array OccurrencesToInclude
		{
			
			get
			{
				
				__Array result; SQLQuery articleQuery; SQLQuery roomQuery; OrderOccurrenceAccumulatedToInclude accumulated; OrderOccurrenceToInclude occurrence; Room room; TenderArticle article; OfferedArticle offeredArticle;
				
				__Array occurrences = new __Array(new __Usual[0]);
				
				var articleSql = "";
				
				var roomSql = "";

				var ownerParameters = new __Array(new __Usual[0]);
				
				articleSql = @"SELECT a.article_func_no, a.article_id, a.name, a.bim_id, a.budget_group, a.responsibility, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value , sum(ao.quantity) as quantity, sum(ao.quantity_option) as quantity_option FROM agreement_occurrence ao, offered_article oa LEFT JOIN article a USING (article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE (ao.offered_article_id=oa.offered_article_id) AND ao.tender_id=? AND ao.agreement_id=? AND NOT EXISTS (SELECT * FROM order_occurrence oc WHERE oc.occurrence_id=ao.occurrence_id) ";
				
				// The leading placeholder is the order id, echoed back as the order_id column so
				// each room row carries this order. The next two placeholders bind the tender and
				// the agreement.
				roomSql = @"SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, oa.offered_article_id, ao.quantity, ao.quantity_option, ao.owner, a.article_id, r.id as room_id, ao.occurrence_id, 0 as quantity_id, ao.agreement_id, ? as order_id FROM agreement_occurrence ao, room r, offered_article oa LEFT JOIN article a USING (article_id) WHERE (ao.offered_article_id=oa.offered_article_id) AND (ao.room_id=r.id) AND ao.tender_id=? AND ao.agreement_id=? AND NOT EXISTS (SELECT * FROM order_occurrence oc WHERE oc.occurrence_id=ao.occurrence_id) ";

				 //owner condition
				if (!(Functions.Empty(this.cRestrictToOwner)))
				{
					
					if (this.cRestrictToOwner == Language.Language.GetLang("LANG_NOT_SET"))
					{
						
						articleSql = articleSql + " AND ao.owner IS NULL ";
						
						roomSql = roomSql + " AND ao.owner IS NULL ";
						
					}
					else
					{
						
						articleSql = articleSql + " AND ao.owner = ? ";
						
						roomSql = roomSql + " AND ao.owner = ? ";
						
						Functions.AAdd(ownerParameters, (__Usual) this.cRestrictToOwner);
						
					}
					
				}
				
				// Both queries are ordered by offered_article_id, so the loop below walks them in
				// step like a merge. Example: article rows 5 and 8 with room rows 5, 5, 8 give
				// article 5 two rooms and article 8 one.
				articleSql = articleSql + "GROUP BY a.article_func_no, a.article_id, a.name, a.bim_id, a.budget_group, a.responsibility, oa.offered_article_id, oa.supplier_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no ORDER BY oa.offered_article_id ";
				
				roomSql = roomSql + "ORDER BY ao.offered_article_id, r.room_func_no ";
				
				articleQuery = new SQLQuery(this.oProject.Connection, articleSql, LibraryFunctions.ArrayMerge( new __Array(new __Usual [] {this.nTenderID, this.nParentID}), ownerParameters));
				
				if (!articleQuery.Success)
				{
					
					articleQuery.Close();
					
					result = null;
					
				}
				else
				{
					
					roomQuery = new SQLQuery(this.oProject.Connection, roomSql, LibraryFunctions.ArrayMerge( new __Array(new __Usual [] {this.nID, this.nTenderID, this.nParentID}), ownerParameters));
					
					if (!roomQuery.Success)
					{
						
						roomQuery.Close();
						
						result = null;
						
					}
					else
					{
						
						while(!articleQuery.EOF)
						{
							
							article = null;
							
							// When article_id is empty, the offered article is built with a null
							// TenderArticle. Otherwise the article's number, name, BIM id, budget
							// group and responsibility come straight from this row.
							if (!Functions.Empty(articleQuery.FieldGetByName("article_id")))
							{
								
								article = new TenderArticle(new __Usual [] {new __Usual(this.oProject), new __Usual(articleQuery), new __Usual(this.Agreement.Tender), false});
								
								article.ArticleNumber = (string) articleQuery.FieldGetByName("article_func_no");
								
								article.Name = (string) articleQuery.FieldGetByName("name");
								
								article._BimID = LibraryFunctions.FromDBToString(articleQuery.FieldGetByName("bim_id"));
								
								article.BudgetGroup = LibraryFunctions.FromDBToString(articleQuery.FieldGetByName("budget_group"));
								
								article.Responsibility = LibraryFunctions.FromDBToString(articleQuery.FieldGetByName("responsibility"));
								
							}
							
							offeredArticle = new OfferedArticle((int) articleQuery.FieldGetByName("offered_article_id"), this.oProject, this.Agreement.Offer, article);
							
							offeredArticle.Load(articleQuery);
							
							accumulated = new OrderOccurrenceAccumulatedToInclude(new __Usual [] {new __Usual(offeredArticle), new __Usual(this), new __Usual(this.oProject)});
							
							accumulated.Quantity = LibraryFunctions.FromDBToInt(articleQuery.FieldGetByName("quantity"));

							accumulated.QuantityOption = LibraryFunctions.FromDBToInt(articleQuery.FieldGetByName("quantity_option"));

							// An article with no agreed quantity starts with Include false.
							if (accumulated.Quantity == 0)
							{
								
								accumulated.Include = false;
								
							}
							
							// The inner loop compares the two ids as __Usual values. It stops at
							// the end of the room rows or at the first row belonging to another
							// offered article.
							while(!roomQuery.EOF && roomQuery.FieldGetByName("offered_article_id") == articleQuery.FieldGetByName("offered_article_id"))
							{
								
								room = new Room((int) roomQuery.FieldGetByName("id"), this.oProject, roomQuery, false);
								

								room.Name = LibraryFunctions.FromDBToString(roomQuery.FieldGetByName("name"));
								
								room.RoomFunctionNumber = LibraryFunctions.FromDBToString(roomQuery.FieldGetByName("room_func_no"));
								
								room.ArcitectNumber = LibraryFunctions.FromDBToString(roomQuery.FieldGetByName("arcitect_no"));
								
								room.UserRoomNumber = LibraryFunctions.FromDBToString(roomQuery.FieldGetByName("user_room_no"));

								occurrence = new OrderOccurrenceToInclude(new __Usual [] {new __Usual(accumulated), new __Usual(room), new __Usual(this.oProject), new __Usual(roomQuery)});
								

								occurrence.Quantity = LibraryFunctions.FromDBToInt(roomQuery.FieldGetByName("quantity"));
								
								occurrence.QuantityOption = LibraryFunctions.FromDBToInt(roomQuery.FieldGetByName("quantity_option"));
								
								occurrence.Owner = LibraryFunctions.FromDBToString(roomQuery.FieldGetByName("owner"));
								
								// A room occurrence starts excluded when it is an option
								// (QuantityOption > 0) or has no quantity. Otherwise it keeps
								// Include's default.
								if (occurrence.QuantityOption > 0)
								{
									
									occurrence.Include = false;
									
								}
								
								if (occurrence.Quantity == 0)
								{
									
									//Ingen mengde er registrert, ingenting skal inkluderes
									occurrence.Include = false;
									
								}
								
							
								accumulated.AddOccurrence( occurrence);
								
								roomQuery.Skip(1);
								
								
							}
							
							Functions.AAdd(occurrences, new __Usual(accumulated));
							
							articleQuery.Skip(1);
							
						}
						
						articleQuery.Close();
						
						roomQuery.Close();
						
						result = occurrences;
						
					}
					
				}
				
				return result;
				
			}
			
		}
		
		/// <summary>
		/// Returns the total from the last successful LoadEquipmentStatuses, or 0 before any.
		/// </summary>
		public virtual int OrderedQuantity
		{
			
			get
			{
				
				var quantity = this.nOrderedQuantity;
				return quantity;
				
			}
			
		}
		
		public override string ParentStrId
		{
			get
			{
				// Builds the parent's string id as "Agreement" followed by nParentID as text, to
				// go with the "ORDER" prefix used by StrId.
				var parentStrId = "Agreement" + Functions.AsString((__Usual) this.nParentID);
				return parentStrId;
			}
			
		}
		
		public virtual int TenderId
		{
			get
			{
				var tenderId = this.nTenderID;
				return tenderId;
			}
			
		}
		
		public override bool Save()
		{
			 bool result; SQLQuery query = null;
			
			if (this.lNew)
			{
				
				// One round trip reserves the next id from tender_order_order_id_seq and gets the
				// number from create_order_no for the agreement. Both are stored before the
				// INSERT, so a failed INSERT leaves the object still lNew but holding that id and
				// number.
				query = new SQLQuery(this.oProject.Connection, "SELECT nextval(?), create_order_no(?)", new __Array( new __Usual [] {"tender_order_order_id_seq", this.nParentID}));
				
				if (!query.Success)
				{
					
					query.Close();
					
					result = false;
				}
				else
				{
					
					this.nID = LibraryFunctions.FromDBToInt(query.FieldGet(1));
					
					this.cNo = LibraryFunctions.FromDBToString(query.FieldGet(2));
					
					query.Close();
					
					query = new SQLQuery(this.oProject.Connection, "INSERT INTO tender_order (order_id, agreement_id, tender_id, name, no) VALUES (?,?,?,?,?)", new __Array( new __Usual [] {this.nID, this.AgreementId, this.nTenderID, this.cName, this.cNo}));
					
					if (!query.Success)
					{
						
						query.Close();
						
						result = false;
					}
					else
					{
						
						this.lNew = false;
						
						query.Close();
						
						// After a successful insert, the parent agreement is set Locked and saved.
						// Its Save result does not change the value returned here.
						this.Agreement.Locked = true;
						
						this.Agreement.Save();
						
						result = true;
					}
					
				}
				
			}
			else if (this.lDeleted)
			{
				
				// Deletes by the full tender, agreement and order key, and returns false if the
				// statement fails.
				query = new SQLQuery(this.oProject.Connection, "DELETE FROM tender_order WHERE tender_id=? AND agreement_id=? AND order_id=?", new __Array( new __Usual [] {this.nTenderID, this.AgreementId, this.nID}));
				
				if (!query.Success)
				{
					
					query.Close();
					
					result = false;
				}
				else
				{
					
					query.Close();
					
					result = true;
				}
				
			}
			else
			{
				
				// An existing order that has not changed returns true without touching the
				// database.
				if (this.lHasChanged)
				{
					
					uint statusCount; __Array updateValues; uint statusIndex;
					
					updateValues = new __Array( new __Usual [] {this.cName, this.lLocked, this.cNo, this.dDeliveryDate, this.dReceivedDate, this.dConfirmedDeliveryDate, this.cConsignationComment, this.cConsignationSupplierComment, this.nTenderID, this.AgreementId, this.nID});
					
					// The second array has one flag per bound value, in the same order as
					// updateValues. The database sets last_changed and last_changed_by itself with
					// now() and _current_user().
					query = new SQLQuery(this.oProject.Connection, "UPDATE tender_order SET name=?, locked=?, no=?, delivery_date=?, received_date=?, confirmed_delivery_date=?, consignation_comment=?, supplier_comment=?, last_changed=now(), last_changed_by=_current_user() WHERE tender_id=? AND agreement_id=? AND order_id=?", updateValues, new __Array( new __Usual [] {true, false, true, true, true, true, true, true, false, false, false}));
					
					if (!query.Success)
					{
						
						query.Close();
						
						result = false;
						return result;
					}
					
					query.Close();
					

					
					// lHasChanged is cleared before the status calls run, and their outcome does
					// not affect the result.
					this.lHasChanged = false;
					
					if (this.lStatusChanged)
					{
						
						statusCount = Functions.ALen( this.aStatus);
						
						// The loop counts from 1 while __GetElement is 0-based. Element 0 is the
						// type and element 1 the status, sent with the tender, agreement and order
						// ids to update_order_status.
						for (statusIndex = 1; statusIndex <= statusCount; statusIndex = statusIndex + 1)
						{
							
							query = new SQLQuery(this.oProject.Connection, "SELECT update_order_status(?,?,?,?,?)", new __Array( new __Usual [] {this.aStatus.__GetElement((int) statusIndex - 1, 0), this.aStatus.__GetElement((int) statusIndex - 1, 1), this.nTenderID, this.AgreementId, this.nID}), new __Array( new __Usual [] {false, true, false, false, false}));
							
							
						}
						
						this.lStatusChanged = false;
						
					}
					
				}
				
				result = true;
				
			}
			
			return result;
			
		}
		[ClipperCallingConvention(new string[] { "uType", "uVal" })]
		public virtual void SetStatus( params __Usual[] args)
		{
			var uType = default(__Usual); var uValue = default(__Usual); int position; string newStatus;
			uType = (args != null && args.Length>0)?args[0]:__Usual._NIL;
			uValue = (args != null && args.Length>1)?args[1]:__Usual._NIL;
			position = checked((int) Functions.AScanExact( this.aStatus, (__Usual)(Codeblock) new FirstElementMatcher( uType)));
			
			if(position > 0)
			{
				
				newStatus = (string) uValue;
				
				if ((LibraryFunctions.StrEquals( (string) this.aStatus.__GetElement(checked(position - 1), 1), newStatus) == false))
				{
					
					this.aStatus.__SetElement(uValue, checked(position - 1), 1);
					
					this.lStatusChanged = true;
					
					this.lHasChanged = true;
					
				}
				
			}
			
			else
			{
				
				// An empty aStatus gets a fresh array before the append. A GetStatus call made
				// while lStatusLoaded is false rebuilds aStatus from the database and drops pairs
				// added here.
				if (Functions.Empty(this.aStatus))
				{
					
					this.aStatus = new __Array(new __Usual[0]);
					
				}
				
				Functions.AAdd( this.aStatus, (__Usual) new __Array( new __Usual [] {uType, uValue}));
				
				this.lStatusChanged = true;
				
				this.lHasChanged = true;
				
			}
			
		}
		
		/// <summary>
		/// A write-only flag that lets callers mark statuses as pending or saved without going
		/// through SetStatus.
		/// </summary>
		public virtual bool StatusChanged
		{
			set
			{
				this.lStatusChanged = value;
			}
			
		}
		
		/// <summary>
		/// Setting this to false makes the next GetStatus query the database again.
		/// </summary>
		public virtual bool StatusLoaded
		{
			set
			{
				this.lStatusLoaded = value;
			}
			
		}
		
		public override string StrId
		{
			get
			{
				var strId = "ORDER" + Functions.AsString((__Usual) this.nID);
				return strId;
			}
			
		}
		
		public override int TreeImageIndex
		{
			get
			{
				int imageIndex;

				imageIndex = 7;
				
				return imageIndex;
				
			}
			
		}

		/// <summary>
		/// A one-argument Codeblock used with AScanExact. It treats each array element as a row and
		/// matches when the row's first item == the stored value. GetEquipmentStatusCount,
		/// GetStatus and SetStatus all use it.
		/// </summary>
		private sealed class FirstElementMatcher : Codeblock
		{
			private __Usual uValue;

			internal FirstElementMatcher(__Usual uValue) : base(1)
			{
				this.uValue = uValue;
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual element = Codeblock._BlockArg(args, 0);
				return (__Usual) (((__Array) element).__GetElement(0) == this.uValue);
			}
		}
		
	}
	
}
