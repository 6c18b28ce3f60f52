/*
 * Read-only summary of one item's purchase history as seen from one room: Load fills it from a
 * single query row, and the properties return what Load stored. Load builds the planned, tender
 * and offered articles and derives a numeric nStatus from how far the item got. For each stage
 * (planned, was planned, agreed, ordered, additionally ordered) it either loads that stage's
 * quantities, when the stage room is this room, or records the other room. Last it writes a text
 * status when the item moved between rooms across stages; quantities are kept as strings so a
 * missing value shows as empty.
 */
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Library;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class PurchaseSummaryOccurrence : Occurrence 
	{

		protected string cPlannedQuantityGross = "";
		protected string cPlannedQuantityNet = "";
		protected string cWasPlannedQuantity = "";
		protected string cTenderQuantity = "";
		protected string cTenderQuantityOption = "";
		protected string cAgreedQuantity = "";
		protected string cAgreedQuantityOption = "";
		protected string cOrderedQuantity = "";
		protected string cAdditionOrderedQuantity = "";
		protected string cReceivedQuantity = "";
		protected string cStatus = "";

		protected Room oPlannedInRoom;
		protected Room oWasPlannedInRoom;
		protected Room oAgreedInRoom;
		protected Room oOrderedInRoom;
		protected Room oAddOrderedInRoom;
		protected Article oPlannedArticle;
		protected TenderArticle oTenderArticle;
		protected OfferedArticle oOfferedArticle;

		public PurchaseSummaryOccurrence(DBItem oItem,DBItem oOccursIn,EquipmentListType oListType,Project oProject)
		 : base(oItem, oOccursIn, oListType, oProject)
		{
		}

		/// <summary>
		/// A NIL database value gives an empty string, so a missing quantity never shows as a
		/// number; any other value goes through AsString.
		/// </summary>
		public virtual string __Quantity2String(__Usual n)
		{
			string result;
			if (n == __Usual._NIL)
			{
				result = "";
			}
			else
			{
				result = AsString(n);
			}
			return result;
		}
		
		public virtual string AgreedQuantity
		{ 
			get
			{
				var AgreedQuantity = cAgreedQuantity;
				return AgreedQuantity;
			}	
		}

		public virtual string OrderedQuantity
		{ 
			get
			{
				var OrderedQuantity = cOrderedQuantity;
				return OrderedQuantity;
			}	
		}

		public virtual TenderArticle TenderArticle
		{ 
			get
			{
				var TenderArticle = oTenderArticle;
				return TenderArticle;
			}	
		}

		public virtual string AdditionOrderedQuantity
		{ 
			get
			{
				var AdditionOrderedQuantity = cAdditionOrderedQuantity;
				return AdditionOrderedQuantity;
			}	
		}

		public virtual string ReceivedQuantity
		{ 
			get
			{
				var ReceivedQuantity = cReceivedQuantity;
				return ReceivedQuantity;
			}	
		}

		public virtual string AgreedQuantityOption
		{ 
			get
			{
				var AgreedQuantityOption = cAgreedQuantityOption;
				return AgreedQuantityOption;
			}	
		}

		public virtual Article PlannedArticle
		{ 
			get
			{
				var PlannedArticle = oPlannedArticle;
				return PlannedArticle;
			}	
		}

		/// <summary>
		/// Returns true in every case; oOccursIn must be a Room, since it is cast without a check
		/// and its ID is compared with each stage room.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			bool result;
			var oRoom = (Room) oOccursIn;
			int nPlannedArticleId = FromDBToInt(oQuery.FieldGetByName("article_id"));
			// The nStatus assignments below run in order and each later match overwrites the
			// earlier one, so the last stage the row reaches decides the value.
			if (!Empty(nPlannedArticleId))
			{
				oPlannedArticle = new Article(FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, null, false);
				oPlannedArticle.ArticleNumber = FromDBToString(oQuery.FieldGetByName("article_func_no"));
				oPlannedArticle.Name = FromDBToString(oQuery.FieldGetByName("planned_article_name"));
				nStatus = 99;
			}
			// A non-zero occurrence_id means a tender article exists; it then replaces the planned
			// article, so PlannedArticle returns the tender article from here on.
			int nTenderArticleId = FromDBToInt(oQuery.FieldGetByName("occurrence_id"));
			if (!Empty(nTenderArticleId))
			{
				var oTender = new Tender(FromDBToInt(oQuery.FieldGetByName("tender_id")), "", 0, oProject, __Usual._NIL);
				oTenderArticle = new TenderArticle(oProject, oQuery, oTender, false);
				oTenderArticle.ArticleNumber = FromDBToString(oQuery.FieldGetByName("article_func_no"));
				oTenderArticle.Name = FromDBToString(oQuery.FieldGetByName("planned_article_name"));
				oPlannedArticle = oTenderArticle;
				nStatus = 2;
			}
			int nOfferedArticleID = FromDBToInt(oQuery.FieldGetByName("offered_article_id"));
			if (!Empty(nOfferedArticleID))
			{
				var oOffer = new Offer(FromDBToInt(oQuery.FieldGetByName("supplier_id")), FromDBToInt(oQuery.FieldGetByName("tender_id")), "", oProject, false);
				oOfferedArticle = new OfferedArticle(nOfferedArticleID, oProject, oOffer, oTenderArticle);
				oOfferedArticle.SupplierName = FromDBToString(oQuery.FieldGetByName("supplier_name"));
				oOfferedArticle.ModelNo = FromDBToString(oQuery.FieldGetByName("supplier_article_no"));
				oOfferedArticle.Name = FromDBToString(oQuery.FieldGetByName("supplier_article_name"));
				// A NIL ordered_quantity gives 4, and any other value, zero included, gives 5.
				if (oQuery.FieldGetByName("ordered_quantity") != __Usual._NIL)
				{
					nStatus = 5;
				}
				else
				{
					nStatus = 4;
				}
			}
			cReceivedQuantity = __Quantity2String(oQuery.FieldGetByName("received_quantity"));
			// Equal non-zero order and consignation counts give 10; otherwise any
			// consignation at all gives 11.
			if (FromDBToInt(oQuery.FieldGetByName("order_count")) > 0 && FromDBToInt(oQuery.FieldGetByName("order_count")) == FromDBToInt(oQuery.FieldGetByName("consignation_count")))
			{
				// 10 and 11 equal STATUS_COMPLETED and STATUS_PARTLY_COMPLETED in
				// PurchaseOccurrence. Example: order_count 3 and consignation_count 3 give 10; 3
				// and 1 give 11; 0 and 0 keep whatever the article checks set.
				nStatus = 10;
			}
			else if (FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0)
			{
				nStatus = 11;
			}
			// Cleared here so the move messages at the end start from an empty text.
			cStatus = "";
			// Each stage below follows one pattern: room id 0 leaves the stage room null and its
			// quantities empty; another room's id creates a Room with only its function number
			// filled and loads no quantities; this room's id reuses oRoom and loads the
			// quantities, so quantities only show for stages placed in this room.
			int nPlannedInRoomID = FromDBToInt(oQuery.FieldGetByName("planned_room"));
			if (nPlannedInRoomID == 0)
			{
			}
			else if (nPlannedInRoomID != oRoom.ID)
			{
				oPlannedInRoom = new Room(nPlannedInRoomID, oProject, null, false);
				oPlannedInRoom.RoomFunctionNumber = FromDBToString(oQuery.FieldGetByName("pr_room_func_no"));
			}
			else
			{
				oPlannedInRoom = oRoom;
				cPlannedQuantityGross = __Quantity2String(oQuery.FieldGetByName("planned_quantity_gross"));
				cPlannedQuantityNet = __Quantity2String(oQuery.FieldGetByName("planned_quantity_net"));
			}
			int nWasPlannedInRoomID = FromDBToInt(oQuery.FieldGetByName("was_planned_room"));
			if (nWasPlannedInRoomID == 0)
			{
			}
			else if (nWasPlannedInRoomID != oRoom.ID)
			{
				oWasPlannedInRoom = new Room(nWasPlannedInRoomID, oProject, null, false);
				oWasPlannedInRoom.RoomFunctionNumber = FromDBToString(oQuery.FieldGetByName("wr_room_func_no"));
			}
			else
			{
				// Unlike the other stages, a match leaves oWasPlannedInRoom null; the tender
				// quantities are read only in this branch.
				cWasPlannedQuantity = __Quantity2String(oQuery.FieldGetByName("was_planned_quantity"));
				cTenderQuantity = __Quantity2String(oQuery.FieldGetByName("tender_quantity"));
				cTenderQuantityOption = __Quantity2String(oQuery.FieldGetByName("tender_quantity_option"));
			}
			int nAgreedInRoomID = FromDBToInt(oQuery.FieldGetByName("agreement_room"));
			if (nAgreedInRoomID == 0)
			{
			}
			else if (nAgreedInRoomID != oRoom.ID)
			{
				oAgreedInRoom = new Room(nAgreedInRoomID, oProject, null, false);
				oAgreedInRoom.RoomFunctionNumber = FromDBToString(oQuery.FieldGetByName("ar_room_func_no"));
			}
			else
			{
				oAgreedInRoom = oRoom;
				cAgreedQuantity = __Quantity2String(oQuery.FieldGetByName("agreement_quantity"));
				cAgreedQuantityOption = __Quantity2String(oQuery.FieldGetByName("agreement_quantity_option"));
			}
			int nOrderedInRoomID = FromDBToInt(oQuery.FieldGetByName("ordered_room"));
			if (nOrderedInRoomID == 0)
			{
			}
			else if (nOrderedInRoomID != oRoom.ID)
			{
				oOrderedInRoom = new Room(nOrderedInRoomID, oProject, null, false);
				oOrderedInRoom.RoomFunctionNumber = FromDBToString(oQuery.FieldGetByName("ordered_room_func_no"));
			}
			else
			{
				oOrderedInRoom = oRoom;
				cOrderedQuantity = __Quantity2String(oQuery.FieldGetByName("ordered_quantity"));
			}
			int nAddOrderedInRoomID = FromDBToInt(oQuery.FieldGetByName("addition_order_room"));
			if (nAddOrderedInRoomID == 0)
			{
			}
			else
			{
				// Any non-zero room id here is taken as this room; the id is not compared with
				// oRoom.ID.
				oAddOrderedInRoom = oRoom;
				cAdditionOrderedQuantity = __Quantity2String(oQuery.FieldGetByName("addition_order_quantity"));
			}
			// Later matches overwrite cStatus, so agreed-to-ordered beats planned-to-ordered,
			// which beats planned-to-agreed. Example: planned in A, agreed in B, ordered in C
			// writes all three in turn and leaves the message from B to C. Both rooms named in a
			// message have RoomFunctionNumber set by the branches above.
			if (nPlannedInRoomID != 0)
			{
				if (nAgreedInRoomID != 0 && (nPlannedInRoomID != nAgreedInRoomID))
				{
					cStatus = "Flyttet i avtale fra " + oPlannedInRoom.RoomFunctionNumber + " til " + oAgreedInRoom.RoomFunctionNumber;
				}
				if (nOrderedInRoomID != 0 && (nPlannedInRoomID != nOrderedInRoomID))
				{
					cStatus = "Flyttet i bestilling fra " + oPlannedInRoom.RoomFunctionNumber + " til " + oOrderedInRoom.RoomFunctionNumber;
				}
			}
			if (nAgreedInRoomID != 0)
			{
				if (nOrderedInRoomID != 0 && (nAgreedInRoomID != nOrderedInRoomID))
				{
					cStatus = "Flyttet i bestilling fra " + oAgreedInRoom.RoomFunctionNumber + " til " + oOrderedInRoom.RoomFunctionNumber;
				}
			}
			result = true;
			return result;
		}
		
		public virtual OfferedArticle OfferedArticle
		{ 
			get
			{
				var OfferedArticle = oOfferedArticle;
				return OfferedArticle;
			}	
		}
		
		/// <summary>
		/// Gross 4 and net 3 give 4/3; gross 4 with an empty net gives 4; both empty give an empty
		/// string.
		/// </summary>
		public virtual string PlannedQuantity
		{ 
			get
			{
				string PlannedQuantity;
				if (Empty(cPlannedQuantityGross) || Empty(cPlannedQuantityNet))
				{
				    PlannedQuantity = cPlannedQuantityGross + cPlannedQuantityNet;
				}
				else
				{
				    PlannedQuantity = cPlannedQuantityGross + "/" + cPlannedQuantityNet;
				}
				return PlannedQuantity;
			}	
		}
		
		public virtual string PlannedQuantityGross
		{ 
			get
			{
				var PlannedQuantityGross = cPlannedQuantityGross;
				return PlannedQuantityGross;
			}	
		}
		
		public virtual string PlannedQuantityNet
		{ 
			get
			{
				var PlannedQuantityNet = cPlannedQuantityNet;
				return PlannedQuantityNet;
			}
		}

		/// <summary>
		/// No setter here, so only Load changes this text.
		/// </summary>
		public override string Status
		{ 
			get
			{
				var Status = cStatus;
				return Status;
			}
		}
		
		public virtual string TenderQuantity
		{ 
			get
			{
				var TenderQuantity = cTenderQuantity;
				return TenderQuantity;
			}	
		}
		
		public virtual string TenderQuantityOption
		{ 
			get
			{
				var TenderQuantityOption = cTenderQuantityOption;
				return TenderQuantityOption;
			}	
		}
		
		public virtual string WasPlannedQuantity
		{ 
			get
			{
				var WasPlannedQuantity = cWasPlannedQuantity;
				return WasPlannedQuantity;
			}
		}
	}
}
