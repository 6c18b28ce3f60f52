/*
 * Groups the LifetimeCost entries of one year, whose record id is the year, and keeps a running
 * total of their prices. AddCost appends a cost and adds its price. SetCostForType and
 * GetCostForType search linearly for the first cost of a type and show an error box when none
 * matches. Save saves every cost in turn.
 */
using Torvoza.Galtenix.Library;
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LifetimeCostYear : DBRecord
	{
		protected __Array aCosts = new __Array();
		protected __Array aCostTypes = new __Array();
		protected __VOFloat nSumPrice = (0);

		public virtual void AddCost(LifetimeCost oCost)
		{
			// The total is kept in step here and in SetCostForType; changing a cost's Price
			// directly leaves SumCost stale.
			this.nSumPrice = this.nSumPrice + oCost.Price;
			Functions.AAdd(this.aCostTypes, oCost.Type);
			Functions.AAdd(this.aCosts, new __Usual(oCost));
		}

		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}

		public LifetimeCostYear(int nId, Project oProject) : base(nId, oProject) { }

		public virtual void SetCostForType(string cType, __VOFloat nVal)
		{
			uint nI;
			var nTot = (Functions.ALen(this.aCosts));
			for (nI = (1); ((uint)nI <= nTot); nI = (uint)nI + 1)
			{
				var oCost = ((LifetimeCost)__Usual.ToObject(aCosts[(int)nI - 1]));
				if ((bool)(oCost.Type == cType))
				{
					// Adjusts by the difference: total 300, old price 100, new 150 gives 350.
					this.nSumPrice = (nSumPrice + (nVal - oCost.Price));
					oCost.Price = nVal;
					return;
				}
			}
			// An unknown type changes nothing beyond showing the error.
			new ErrorBox(__Usual._NIL, "LifetimeCostYear:SetCostForType() unable to set price for type: " + cType).Show();
		}

		public virtual __Array Costs
		{
			get
			{
				return this.aCosts;
			}
		}

		public virtual __VOFloat SumCost
		{
			get
			{
				return this.nSumPrice;
			}
		}

		public override bool Save()
		{
			uint nI;
			var nTot = (Functions.ALen(this.aCosts));
			for (nI = (1); ((uint)nI <= nTot); nI = (uint)nI + 1)
			{
				((LifetimeCost)__Usual.ToObject(aCosts[(int)nI - 1])).Save();
			}
			return true;
		}

		public virtual __Array CostTypes
		{
			get
			{
				return this.aCostTypes;
			}
		}

		public virtual __VOFloat GetCostForType(string cType)
		{
			uint nI;
			var nTot = (Functions.ALen(this.aCosts));
			for (nI = (1); ((uint)nI <= nTot); nI = (uint)nI + 1)
			{
				var oCost = ((LifetimeCost)__Usual.ToObject(aCosts[(int)nI - 1]));
				if ((bool)(oCost.Type == cType))
				{
					return oCost.Price;
				}
			}
			new ErrorBox(__Usual._NIL, "LifetimeCostYear:GetCostForType() unable to get price for type: " + cType).Show();
			// A missing type also returns 0 after the error box, the same value as a stored zero
			// price.
			return 0;
		}

		public virtual int Year
		{
			get
			{
				// The year is the record id passed to the constructor.
				return (int)this.nID;
			}
		}
	}
}
