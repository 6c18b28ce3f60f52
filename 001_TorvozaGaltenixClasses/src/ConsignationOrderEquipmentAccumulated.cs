/*
 * Summarizes consignation equipment for one offered article at one oOccursIn across its orders.
 * Load reads received and ordered quantities, counts, any-follow-up and a common status. These
 * come either from a supplied query row or from the manager's single-order or addition-order
 * accumulated query, keyed by the oOccursIn ID and the offered article ID. From the received and
 * total order counts it sets StatusIndex and lReceived.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{

	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class ConsignationOrderEquipmentAccumulated : ConsignationMultipleEditOccurrence
	{
        /// <summary>
        /// Positional usual arguments in this order: item, occurs-in object, project.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "oOccursIn", "oProject" })]
        public ConsignationOrderEquipmentAccumulated(params Vulcan.__Usual[] a)
            : base((DBItem)Vulcan.__Usual.ToObject(a[0]), (DBItem)Vulcan.__Usual.ToObject(a[1]), (Project)Vulcan.__Usual.ToObject(a[2]))
        {
        }

		protected	Int32 nOrderedQuantity;
		protected	Boolean lAnyFollowup;
		protected	String cCommonStatus;
		
		public override Boolean Load(SQLQuery oQuery)
		{
			Int32 nReceivedCount = 0;
			Int32 nTotalCount = 0;
			String cTmp = "";
			Boolean lNeedClose = (Boolean) false;
			// With no query supplied, Load runs its own query, picking the addition-order version
			// when lInAdditionOrder is set, and closes it at the end.
			if (Functions.Empty(oQuery))
			{
				ConsignationManager oCons = (ConsignationManager) oProject.ConsignationManager;
				if (lInAdditionOrder)
				{
					cTmp = (String) oCons.SingleAdditionOrderAccumulatedQuery;
				}
				else
				{
					cTmp = (String) oCons.SingleOrderAccumulatedQuery;
				}
				
				oQuery = new SQLQuery(oProject.Connection, (String) cTmp, new __Array(((DBRecord) oOccursIn).ID, ((DBRecord) OfferedArticle).ID));
				// A failed query or no row returns false and leaves the fields untouched.
				if (!oQuery.Success || oQuery.EOF)
				{
					oQuery.Close();
					return (Boolean) false;
				}
				
				lNeedClose = (Boolean) true;
			}
			
			this.Quantity = (Int32) global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_received"));
			this.OrderedQuantity = (Int32) global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_ordered"));
			nReceivedCount = (Int32) global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_count"));
			nTotalCount = (Int32) global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count"));
			lAnyFollowup = (Boolean) global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("any_followup"));
			// A common status is shown only when every order is received. For example, 3 of 3
			// shows common_status, while 2 of 3 shows "".
			this.cCommonStatus = (String) (nReceivedCount == nTotalCount ? global::Library.Functions.FromDBToString(oQuery.FieldGetByName("common_status")) : "");
			// Reset after the Quantity and OrderedQuantity setters above, which may have flagged a
			// change just from loading.
			this.HasChanged = (Boolean) false;
			// Some but not all received gives 10 and all received gives 9. None received gives 6
			// for an addition order and 5 otherwise.
			if (nReceivedCount > 0)
			{
				if (nReceivedCount < nTotalCount)
				{
					StatusIndex = (Int32) 10;
				}
				else
				{
					StatusIndex = (Int32) 9;
				}
				
				lReceived = (Boolean) true;
			}
			else
			{
				if (lInAdditionOrder)
				{
					StatusIndex = (Int32) 6;
				}
				else
				{
					StatusIndex = (Int32) 5;
				}
				
				lReceived = (Boolean) false;
			}
			
			// Only a query this method opened is closed; a caller's query stays open.
			if (lNeedClose)
			{
				oQuery.Close();
			}
			
			return (Boolean) true;
		}
		
		public virtual String AnyFolloupText
		{
			get
			{
				return lAnyFollowup ? (String) Language.Language.GetLang("LANG_YES") : (String) "";
			}
			
		}
		
		public virtual String CommonStatus
		{
			get
			{
				return cCommonStatus;
			}
			
		}
		
		public virtual OfferedArticle OfferedArticle
		{
			get
			{
				return (OfferedArticle) oItem;
			}
			
		}
		
		public virtual Int32 OrderedQuantity
		{
			set
			{
				if (nOrderedQuantity != value)
				{
					lHasChanged = (Boolean) true;
					nOrderedQuantity = (Int32) value;
				}
				
			}
			
			get
			{
				return nOrderedQuantity;
			}
			
		}
		
		
	}
	
	
}
