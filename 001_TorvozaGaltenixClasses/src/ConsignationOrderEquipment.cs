/*
 * Holds one consignation equipment row for an occurrence. Load fills the fields from a query row.
 * The edit setters flag changes and, through Received, schedule an insert or delete. Save then
 * writes the pending change to the consignation_equipment table. Editing Comment, Followup,
 * FollowupBy, FollowupDeadline or Status sets lHasChanged and also sets Received to true, so
 * editing an unreceived record schedules an insert rather than an update. Display texts for
 * article, room, supplier and follow-up are derived from oItem, oOccursIn and oOrder.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class ConsignationOrderEquipment : PurchaseOccurrence
	{
		protected	Int32 nOccurrenceID;
		protected	Int32 nIndividualID;
		protected	Boolean lReceived;
		protected	String cBimID;
		protected	String cReceivedDate;
		protected	String cReceivedBy;
		protected	String cComment;
		protected	Boolean lFollowup;
		protected	String cFollowupBy;
		protected	__VODate dFollowUpDeadline;
		protected   Int32 nOrderedQuantity;
		protected	ArticleIndividual oArticleIndividual;
		protected	Order oOrder;
		
		public ConsignationOrderEquipment(DBItem oItem, DBItem oOccursIn, Project oProject, SQLQuery oQuery) : base(oItem, oOccursIn, oProject, oQuery, null)
		{
			cBimID = "";
			cReceivedDate = "";
			cReceivedBy = "";
			cComment = "";
			cFollowupBy = "";
			// Keeps nID as the base constructor left it, because Load then overwrites nID with the
			// row's id column. OccurrenceId and the insert's occurrence_id use this saved value.
			nOccurrenceID = nID;
			if (!Functions.Empty((SQLQuery) oQuery))
			{
				Load((SQLQuery) oQuery);
			}
		}
		
		public virtual Agreement Agreement
		{
			get
			{
				// Returns null when no order is attached.
				return Functions.Empty(oOrder) ? (Agreement) null : oOrder.Agreement;
			}
			
		}
		
		public virtual String AlternativID
		{
			set
			{
				if (!Functions.Empty(oArticleIndividual))
				{
					{
						oArticleIndividual.AlternativID = (String) value;
						lHasChanged = (Boolean) true;
					}
				}
				
			}
			
			get
			{
				// A dashed placeholder is shown when there is no individual, and the setter above
				// silently ignores the value in that case.
				return Functions.Empty(oArticleIndividual) ? (String) "---------" : (String) oArticleIndividual.AlternativID;
			}
			
		}
		
		public virtual String ArticleText
		{
			get
			{
				String cRetVal = "";
				OfferedArticle oOfferedArticle = null;
				TenderArticle oTA = null;
				// oItem is cast without a check, so it must be an OfferedArticle. The tender
				// article's number and name are preferred; for example, "A12" and "Chair" give
				// "A12 - Chair". Otherwise the model number and name are used.
				oOfferedArticle = (OfferedArticle) oItem;
				if (!Functions.Empty(oOfferedArticle.TenderArticle.ArticleNumber))
				{
					{
						oTA = oOfferedArticle.TenderArticle;
						cRetVal = (String) (oTA.ArticleNumber + " - " + oTA.Name);
					}
				}
				else
				{
					{
						cRetVal = (String) (oOfferedArticle.ModelNo + " - " + oOfferedArticle.Name);
					}
				}
				
				return cRetVal;
			}
			
		}
		
		public virtual String BarCode
		{
			get
			{
				return Functions.Empty(oArticleIndividual) ? (String) "---------" : (String) oArticleIndividual.BarCode;
			}
			
		}
		
		public virtual String Comment
		{
			set
			{
				if (value != cComment)
				{
					cComment = (String) value;
					lHasChanged = (Boolean) true;
					// On an unreceived record this schedules an insert. On a received record it
					// clears any pending insert or delete instead.
					Received = (Boolean) true;
				}
				
			}
			
			get
			{
				return cComment;
			}
			
		}
		
		public virtual Boolean Followup
		{
			set
			{
				if (value != lFollowup)
				{
					lFollowup = (Boolean) value;
					lHasChanged = (Boolean) true;
					Received = (Boolean) true;
				}
				
			}
			
			get
			{
				return lFollowup;
			}
			
		}
		
		public virtual String FollowupBy
		{
			set
			{
				if (value != cFollowupBy)
				{
					cFollowupBy = (String) value;
					lHasChanged = (Boolean) true;
					Received = (Boolean) true;
				}
				
			}
			
			get
			{
				return cFollowupBy;
			}
			
		}
		
		public virtual __VODate FollowupDeadline
		{
			set
			{
				if (!(value == dFollowUpDeadline))
				{
					dFollowUpDeadline = (__VODate) value;
					lHasChanged = (Boolean) true;
					Received = (Boolean) true;
				}
				
			}
			
			get
			{
				return dFollowUpDeadline;
			}
			
		}
		
		public virtual String BimID
		{
			get
			{
				return cBimID;
			}
			
		}
		
		public virtual String FollowUpText
		{
			get
			{
				return lFollowup ? (String) Language.Language.GetLang("LANG_YES") : (String) "";
			}
			
		}
		
		public virtual Order Order
		{
			set
			{
				oOrder = (Order) value;
			}
			
			get
			{
				return oOrder;
			}
			
		}
		
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "uType" })]
		public virtual String GetOrderStatus(params __Usual[] uType) 
		{
			__Usual uFirstType = default(__Usual);
			if (uType != null && uType.Length > 0)
			{
				uFirstType = uType[0];
			}
			
			// Only the first argument is forwarded, or an empty usual when none is passed.
			return Order.GetStatus(new __Usual[] { uFirstType });
		}
		
		public virtual ArticleIndividual Individ
		{
			get
			{
				return oArticleIndividual;
			}
			
		}
		
		public virtual String IndividNo
		{
			get
			{
				return Functions.Empty(oArticleIndividual) ? (String) "" : (String) oArticleIndividual.ArticleNo;
			}
			
		}
		
		public override Int32 StatusIconIndex
		{
			get
			{
				// A received record wins over the order type. An ADDITIONORDER instance comes
				// next, and any other order falls to the last index.
				if (lReceived)
				{
					return 10;
				}
				else if (Functions.IsInstanceOf((System.Object) oOrder, "ADDITIONORDER"))
				{
					return 6;
				}
				else
				{
					return 5;
				}
				
			}
			
		}
		
		public virtual String SerialNo
		{
			set
			{
				if (!Functions.Empty(oArticleIndividual))
				{
					{
						oArticleIndividual.SerialNo = (String) value;
						lHasChanged = (Boolean) true;
					}
				}
				
			}
			
			get
			{
				return Functions.Empty(oArticleIndividual) ? (String) "---------" : (String) oArticleIndividual.SerialNo;
			}
			
		}
		
		public override Boolean Load(SQLQuery oQuery)
		{
			nID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id"));
			cReceivedDate = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("received"));
			// A non-empty received column is the only thing that marks the record as received.
			if (Functions.Empty(cReceivedDate))
			{
				lReceived = (Boolean) false;
			}
			else
			{
				lReceived = (Boolean) true;
			}
			
			cReceivedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("received_by"));
			nQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
			nOrderedQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("ordered_quantity"));
			cOwner = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));
			cBimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
			lFollowup = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("followup"));
			cFollowupBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("followup_by"));
			dFollowUpDeadline = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("followup_deadline"));
			cStatus = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status"));
			cComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("comment"));
			// The individual is built from the same query row, and only when individual_id is
			// non-empty.
			if (!Functions.Empty(oQuery.FieldGetByName("individual_id")))
			{
				{
					oArticleIndividual = new ArticleIndividual(this, oOccursIn, oProject, oQuery);
					oArticleIndividual.Load((SQLQuery) oQuery);
				}
			}
			
			// Always reports success, whatever columns were missing.
			return (Boolean) true;
		}
		
		public override Int32 OccurrenceId
		{
			get
			{
				return nOccurrenceID;
			}
			
		}
		
		public virtual String ReceivedDate
		{
			get
			{
				return cReceivedDate;
			}
			
		}
		
		public virtual Int32 OrderedQuantity
		{
			get
			{
				return nOrderedQuantity;
			}
			
		}
		
		/// <summary>
		/// The setter never changes lReceived itself; it only schedules the next Save. Setting true
		/// on an unreceived record marks an insert; setting false on a received record marks a
		/// delete. Setting the current value cancels any pending insert or delete.
		/// </summary>
		public virtual Boolean Received
		{
			set
			{
				if (value == lReceived)
				{
					lNew = (Boolean) false;
					lDeleted = (Boolean) false;
				}
				else if (value)
				{
					{
						lDeleted = (Boolean) false;
						lNew = (Boolean) true;
					}
				}
				else if (lReceived)
				{
					{
						lNew = (Boolean) false;
						lDeleted = (Boolean) true;
					}
				}
				
			}
			
			get
			{
				return lReceived;
			}
			
		}
		
		public virtual String ReceivedBy
		{
			get
			{
				return cReceivedBy;
			}
			
		}
		
		public virtual String RoomText
		{
			get
			{
				String cRetVal = "";
				Room oRoom = null;
				cRetVal = "";
				// oOccursIn must be a Room. For example, function number "2.01", architect number
				// "B7" and name "Office" give "2.01/B7 - Office". Without an architect number the
				// result is "2.01 - Office".
				oRoom = (Room) oOccursIn;
				if (!Functions.Empty(oRoom.ArcitectNumber))
				{
					cRetVal = "/" + oRoom.ArcitectNumber;
				}
				
				return oRoom.RoomFunctionNumber + cRetVal + " - " + oRoom.Name;
			}
			
		}
		
		public override Boolean Save()
		{
			SQLQuery oQuery = null;
			Boolean lRetVal = (Boolean) false;
			String cCommand = "";
			ConsignationManager oCons = (ConsignationManager) oProject.ConsignationManager;
			// A pending delete takes precedence over an insert, and an insert over a plain update.
			if (lDeleted)
			{
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM consignation_equipment WHERE id=?", new __Array(nID));
				// The delete flag is cleared even when the delete fails, so a failed delete is not
				// retried by the next Save.
				lDeleted = (Boolean) false;
				if (oQuery.Success)
				{
					// After a successful delete the received fields are reset so the object reads
					// as unreceived. nID is kept.
					lReceived = (Boolean) false;
					cReceivedDate = "";
					cReceivedBy = "";
					cComment = "";
					nQuantity = 0;
					lFollowup = (Boolean) false;
					cFollowupBy = "";
					dFollowUpDeadline = new __VODate((Int64) 0);
					cStatus = "";
				}
				
			}
			else if (lNew)
			{
				// The new id is taken from the sequence before the insert. If that fails, Save
				// returns false with lNew still set.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array("consignation_equipment_id_seq"));
				if (!oQuery.Success)
				{
					oQuery.Close();
					return (Boolean) false;
				}
				
				nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				
				// The inserted quantity always starts as the ordered quantity, replacing whatever
				// nQuantity held.
				nQuantity = nOrderedQuantity;
				if (Functions.Empty(cStatus))
				{
					// When no status was chosen, the first option from the consignation manager is
					// used.
					cStatus = (String) oCons.ConsignationEquipmentStatusOptions.__GetElement(0);
				}
				
				cCommand = "INSERT INTO consignation_equipment " + "(id, occurrence_id, individual_id, comment, quantity, followup, followup_by, followup_deadline, status) " + " VALUES (?,?,?,?,?,?,?,?,?)";
				// An individual id of 0 is stored when there is no individual. The second array
				// holds one flag per value, in the same order as the nine placeholders.
				oQuery = new SQLQuery(oProject.Connection, (String) cCommand, new __Array(nID, nOccurrenceID, !Functions.Empty(oArticleIndividual) ? (Int32) ((Occurrence) oArticleIndividual).ID : (Int32) 0, cComment, nQuantity, lFollowup, cFollowupBy, dFollowUpDeadline, cStatus), new __Array(false, false, true, true, false, false, true, true, false));
				if (oQuery.Success)
				{
					lReceived = (Boolean) true;
				}
				
				// lNew and lHasChanged are cleared even if the insert failed, so a failed insert
				// is dropped rather than retried.
				lNew = (Boolean) false;
				lHasChanged = (Boolean) false;
			}
			else if (lHasChanged)
			{
				// Only the editable columns are written, keyed by id. lHasChanged stays set on
				// failure, so the update is retried by the next Save.
				oQuery = new SQLQuery(oProject.Connection, "UPDATE consignation_equipment SET comment=?, quantity=?, followup=?, followup_by=?, followup_deadline=?, status=? WHERE id=?", new __Array(cComment, nQuantity, lFollowup, cFollowupBy, dFollowUpDeadline, cStatus, nID), new __Array(true, false, false, true, true, true, false));
				if (oQuery.Success)
				{
					lHasChanged = (Boolean) false;
				}
				
			}
			else
			{
				// Returns without touching the database or the individual. Edits through
				// AlternativID or SerialNo also set lHasChanged, which routes them through the
				// update branch below.
				return true;
			}
			
			// The result reflects only the main statement; the individual's Save result is not
			// included.
			lRetVal = (Boolean) oQuery.Success;
			oQuery.Close();
			if (!Functions.Empty(oArticleIndividual))
			{
				if (oArticleIndividual.HasChanged)
				{
					oArticleIndividual.Save();
				}
				
			}
			
			return lRetVal;
		}
		
		public override String Status
		{
			set
			{
				if (value != cStatus)
				{
					cStatus = (String) value;
					lHasChanged = (Boolean) true;
					// Same change tracking as Comment: a changed status also schedules an insert
					// for an unreceived record.
					Received = (Boolean) true;
				}
				
			}
			
			get
			{
				return base.Status;
			}
			
		}
		
		public virtual Supplier Supplier
		{
			get
			{
				Agreement oCt = null;
				oCt = Agreement;
				// Null when there is no order or its agreement is empty.
				return Functions.Empty(oCt) ? (Supplier) null : oCt.Supplier;
			}
			
		}
		
		
	}
	
	
}
