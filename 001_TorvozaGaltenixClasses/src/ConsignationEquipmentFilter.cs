/*
 * Builds an SQL WHERE fragment and its matching parameter list from the public search fields and
 * the chosen statuses. Build turns each non-empty field into one DbFilter condition over the
 * columns it is matched against. It then takes the filter's parameters and condition text, and
 * ANDs on an OR group of status tests. GetQuery and GetParams only return what the last Build call
 * stored, so Build must run first. The record is never persisted: Load and Save both return false.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public class ConsignationEquipmentFilter : DBRecord
	{
		/// <summary>
		/// Condition text stored by Build and returned unchanged by GetQuery; empty until Build
		/// runs.
		/// </summary>
		protected string cWhere = "";

		/// <summary>
		/// Parameters in the same order as the ? placeholders in cWhere: first the filter's, then
		/// one per included status.
		/// </summary>
		protected __Array aParams = new __Array(new __Usual[] {});

		public string Supplier = "";

		public string Order = "";

		public string Agreement = "";

		public string TenderGroup = "";

		public string Room = "";

		public string Article = "";

		public string BarCode = "";

		public string SerialNo = "";

		public string AltID = "";

		public string BimID = "";

		/// <summary>
		/// Vulcan's Empty treats false as empty, so only a true value adds a follow-up condition.
		/// </summary>
		public bool FollowUp;

		public string FollowUpBy = "";

		public Vulcan.__VODate DeadlineFrom;

		public Vulcan.__VODate DeadlineTo;

		public bool NotInConsignation;

		/// <summary>
		/// Holds {status, flag} pairs added through SetIncludeStatus; Build reads element 0 as the
		/// status value and element 1 as the include flag.
		/// </summary>
		public __Array aIncludeStatus = new __Array(new __Usual[] {});



		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public ConsignationEquipmentFilter(params __Usual[] args) : base(0, null)
		{
		}


		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual string GetQuery(params __Usual[] args) {
			string ___Result = this.cWhere;
			return ___Result;
		}

		public override bool Load(SQLQuery oQuery) {
			bool ___Result = false;

			return ___Result;
		}

		public override bool Save() {
			bool ___Result = false;

			return ___Result;
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual void Build(params __Usual[] args) {
			int nLen;
			int nI;
			string cStatus;

			cStatus = "";
			DbFilter oF = new DbFilter();
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.Order) ) )
			{
				oF.Add(this.Order, __Usual._NIL, new __Array(new __Usual[] {"o.no", "o.name"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.Agreement) ) )
			{
				oF.Add(this.Agreement, __Usual._NIL, new __Array(new __Usual[] {"a.no", "a.name"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.Supplier) ) )
			{
				oF.Add(this.Supplier, __Usual._NIL, new __Array(new __Usual[] {"s.name"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.Room) ) )
			{
				oF.Add(
				this.Room, __Usual._NIL, new __Array(new __Usual[] {"r.room_func_no", "r.name", "r.description", "r.arcitect_no", "r.user_room_no"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.Article) ) )
			{
				oF.Add(
				this.Article, __Usual._NIL, new __Array(new __Usual[] {"art.article_func_no", "art.name"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.BimID) ) )
			{
				oF.Add(
				this.BimID, __Usual._NIL, new __Array(new __Usual[] {"art.bim_id"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.BarCode) ) )
			{
				oF.Add(
				this.BarCode, __Usual._NIL, new __Array(new __Usual[] {"barcode"}), true);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.SerialNo) ) )
			{
				oF.Add(
				this.SerialNo, __Usual._NIL, new __Array(new __Usual[] {"serial_no"}), true);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.AltID) ) )
			{
				oF.Add(
				this.AltID, __Usual._NIL, new __Array(new __Usual[] {"alt_id"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.FollowUp) ) )
			{
				oF.Add(
				this.FollowUp, __Usual._NIL, new __Array(new __Usual[] {"ce.followup"}), false);
			}
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.FollowUpBy) ) )
			{
				oF.Add(
				this.FollowUpBy, __Usual._NIL, new __Array(new __Usual[] {"ce.followup_by"}), false);
			}
			// One condition covers the whole deadline range, and both ends are passed even when
			// only one of them is set.
			if ( ! ( VulcanRTFuncs.Functions.Empty(this.DeadlineFrom) ) || ! ( VulcanRTFuncs.Functions.Empty(this.DeadlineTo) ) )
			{
				oF.Add(
				this.DeadlineFrom,
				this.DeadlineTo, new __Array(new __Usual[] {"ce.followup_deadline"}), false);
			}
			// The filter's parameters are taken first so that the status values appended below
			// follow them, matching the order of placeholders in cWhere.
			this.aParams = oF.GetParams();
			// cWhere is reset here, so calling Build twice does not repeat the conditions.
			this.cWhere = oF.GetWhereCondition();
			// Each included status adds a "ce.status = ?" test and pushes its value onto aParams.
			// For example, statuses A and B with NotInConsignation set and a filter condition X
			// give X AND (ce.status = ? OR ce.status = ? OR ce.id IS NULL), with parameters ending
			// in A, B.
			nLen = (int) VulcanRTFuncs.Functions.ALen(this.aIncludeStatus);
			for ( nI = 1; nI <= nLen; nI++ )
			{
				if ( (bool) this.aIncludeStatus.__GetElement(new int[] {nI - 1, 1}) )
				{
					if ( nI > 1 )
					{
						cStatus += " OR ";
					}
					cStatus += "ce.status = ? ";
					VulcanRTFuncs.Functions.AAdd(this.aParams, this.aIncludeStatus.__GetElement(new int[] {nI - 1, 0}));
				}
			}
			// NotInConsignation alone is enough to add the group, which then holds only the ce.id
			// IS NULL test.
			if ( ! ( VulcanRTFuncs.Functions.Empty(cStatus) ) || this.NotInConsignation )
			{
				if ( this.NotInConsignation )
				{
					cStatus += ( ! ( VulcanRTFuncs.Functions.Empty(cStatus) ) ? "OR" : "")+" ce.id IS NULL ";
				}
				// The parentheses keep the ORed status tests from binding to the filter's last AND
				// condition.
				if ( ! ( VulcanRTFuncs.Functions.Empty(this.cWhere) ) )
				{
					this.cWhere += " AND ("+cStatus+")";
				}
				else {
					this.cWhere += cStatus;
				}
			}
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "uParam", "uVal" })]
		public virtual void SetIncludeStatus(params __Usual[] args) {
			__Usual uParam = __Usual._NIL, uVal = __Usual._NIL;
			if ( args != null && args.Length > 0 )
			{
				uParam = args[0];
				if ( args.Length > 1 )
				{
					uVal = args[1];
				}
			}
			if ( (bool) uVal )
			{
				VulcanRTFuncs.Functions.AAdd(this.aIncludeStatus, new __Array(new __Usual[] {
								uParam, uVal}));
			}
		}

		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
		public virtual __Array GetParams(params __Usual[] args) {
			__Array ___Result = this.aParams;
			return ___Result;
		}

	}
}
