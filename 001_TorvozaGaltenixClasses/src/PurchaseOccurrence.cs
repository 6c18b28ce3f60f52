/*
 * Abstract base for a purchase occurrence of an item in a room, holding an owner, a status text
 * and a quantity with its own row id. The constructor either reads the occurrence and quantity ids
 * from a query row or, given an empty query, sets lNew instead; the Owner and Quantity setters
 * raise lHasChanged only when the value really changes.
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
	public abstract class PurchaseOccurrence : Occurrence 
	{
		/// <summary>Status index of an occurrence that is received in full.</summary>
		public const int STATUS_COMPLETED = 10;
		/// <summary>Status index of an occurrence that is partly received.</summary>
		public const int STATUS_PARTLY_COMPLETED = 11;


		protected int nQuantityId;
		protected int nQuantity;
		protected string cOwner;
		protected string cStatus;

		public PurchaseOccurrence(DBItem oItem,DBItem oOccursIn,Project oProject,SQLQuery oQuery,EquipmentListType oListType)
		 : base(oItem, oOccursIn, oListType, oProject)
		{
			cOwner = "";
			cStatus = "";
			// An empty query means no stored row exists yet, so nID and nQuantityId keep their
			// defaults and the object is flagged with lNew; nQuantity is not read from the query
			// in either case and starts at 0.
			if (!Empty(oQuery))
			{
				var _oq = oQuery;
				nID = FromDBToInt(_oq.FieldGetByName("occurrence_id"));
				nQuantityId = FromDBToInt(_oq.FieldGetByName("quantity_id"));
			}
			else
			{
				lNew = true;
			}
		}
		
		public virtual Room Room
		{ 
			get
			{
				// The cast is unchecked, so oOccursIn must be a Room whenever this property is
				// read.
				var oRoom = (Room) oOccursIn;
				return oRoom;
			}	
		}
		
		public virtual int OccurrenceId
		{ 
			get
			{
				var OccurrenceId = nID;
				return OccurrenceId;
			}	
		}

		public virtual string Owner
		{ 
			get
			{
				var Owner = cOwner;
				return Owner;
			}	
			set
			{
				if (!StrEquals(value, cOwner))
				{
				    cOwner = value;
				    lHasChanged = true;
				}
			}	
		}

		public override string Status
		{ 
			get
			{
				var Status = cStatus;
				return Status;
			}	
			// Unlike Owner and Quantity, assigning Status stores the value without comparing it
			// and leaves lHasChanged untouched.
			set
			{
				cStatus = value;
			}	
		}

		public virtual int Quantity
		{ 
			get
			{
				var Quantity = nQuantity;
				return Quantity;
			}	
			set
			{
				if (value != nQuantity)
				{
				    lHasChanged = true;
				    nQuantity = value;
				}
			}	
		}

		public virtual int QuantityId
		{ 
			get
			{
				var QuantityId = nQuantityId;
				return QuantityId;
			}	
		}
	}
}
