/*
 * Abstract base for an occurrence that carries only an integer quantity; setting Quantity to a
 * different value stores it and sets lHasChanged, while an equal value leaves the object
 * unchanged.
 */
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class PurchaseOccurrenceAccumulated : Occurrence 
	{

		protected int nQuantity;

		public PurchaseOccurrenceAccumulated(DBItem oItem,DBItem oOccursIn,EquipmentListType oListType,Project oProject)
		 : base(oItem, oOccursIn, oListType, oProject)
		{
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
	}
}
