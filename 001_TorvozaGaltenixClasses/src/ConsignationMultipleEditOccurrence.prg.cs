/*
 * Applies one edit to many consignation_equipment rows at once: the rows for occurrences that a
 * SQL restriction and its parameters select, within either an order or an addition order. Each
 * setter records a value, flags that column for update and marks the item received; setting
 * Received to false marks it for removal instead. Save then either deletes the matching
 * consignation_equipment rows, or first inserts default rows for matched occurrences and
 * individuals that have none and then updates only the flagged columns on every matching row. The
 * flags are cleared after an update, so each Save writes only what was set since the previous one.
 */
namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class ConsignationMultipleEditOccurrence : Torvoza.Galtenix.Classes.PurchaseOccurrenceAccumulated 
	{
		///<summary>Protected field for lReceived</summary>
		protected bool lReceived;
		///<summary>Protected field for dFollowUpDeadline</summary>
		protected Vulcan.__VODate dFollowUpDeadline;
		///<summary>Protected field for lFollowup</summary>
		protected bool lFollowup;
		///<summary>Protected field for lSetComment</summary>
		protected bool lSetComment;
		///<summary>Protected field for lSetFollowup</summary>
		protected bool lSetFollowup;
		///<summary>Protected field for lSetFollowupBy</summary>
		protected bool lSetFollowupBy;
		///<summary>Protected field for lSetFollowupDeadline</summary>
		protected bool lSetFollowupDeadline;
		///<summary>Protected field for lSetStatus</summary>
		protected bool lSetStatus;
		///<summary>Protected field for aItemRestrictionQueryPart</summary>
		protected Vulcan.__Array aItemRestrictionQueryPart;
		/// <summary>
		/// The occurs-in item decides which tables Save uses: an ADDITIONORDER instance switches it
		/// to addition_order_occurrence, and anything else uses order and agreement occurrences.
		/// </summary>
		public ConsignationMultipleEditOccurrence(DBItem oItem,DBItem oOccursIn,Project oProject) : 
				base(oItem,oOccursIn,null,oProject) {
			lInAdditionOrder = false;
			cComment = "";
			cFollowupBy = "";
			cStatus = "";
			cItemRestrictionQueryPart = "";
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new Vulcan.__Usual(oOccursIn),"ADDITIONORDER")) {
				lInAdditionOrder = true;
			}
		}
		///<summary>Protected field for lInAdditionOrder</summary>
		protected bool lInAdditionOrder;
		///<summary>Protected field for cComment</summary>
		protected string cComment;
		///<summary>Protected field for cFollowupBy</summary>
		protected string cFollowupBy;
		///<summary>Protected field for cStatus</summary>
		protected string cStatus;
		///<summary>Protected field for cItemRestrictionQueryPart</summary>
		protected string cItemRestrictionQueryPart;
			/// <summary>
			/// Like every setter here, this one also clears a pending removal through Received, so
			/// the next Save updates instead of deleting.
			/// </summary>
			public virtual string Comment {
			set {
				{
					this.cComment = value;
					this.lHasChanged = true;
					this.Received = true;
					this.lSetComment = true;
				}
			}
		}
			public virtual string FollowupBy {
			set {
				{
					this.cFollowupBy = value;
					this.lHasChanged = true;
					this.Received = true;
					this.lSetFollowupBy = true;
				}
			}
		}
			/// <summary>
			/// Only toggles the pending removal and leaves lHasChanged alone, so setting Received
			/// to true on its own makes Save return without writing when no column was set.
			/// </summary>
			public virtual bool Received {
			set {
				{
					if (value) {
						this.lDeleted = false;
					}
					else {
						this.lDeleted = true;
					}
				}
			}
		}
		/// <summary>
		/// Returns true when there is nothing to write, false when the default-row insert fails,
		/// and otherwise whether the DELETE or UPDATE succeeded. lReceived records whether this
		/// item has written rows, so a removal before any update issues no DELETE.
		/// </summary>
		public override bool Save() {
			{
				global::SQLQuery oQuery;
				bool lSuccess;
				bool lCommaProcessed;
				string cQuery;
				string cJoinPart;
				Vulcan.__Array aParams;
				Vulcan.__Array aParamsIsNotNull;
				Vulcan.__Array aRestrictionIsNotNull;
				ConsignationManager oManager;
				lCommaProcessed = false;
				cQuery = "";
				cJoinPart = "";
				oManager = (Torvoza.Galtenix.Classes.ConsignationManager)this.oProject.ConsignationManager;
				// The same join and restriction serve as the USING list of the DELETE and as the
				// FROM list of the UPDATE, linking consignation_equipment to the matched
				// occurrences.
				cJoinPart = this.lInAdditionOrder ? " addition_order_occurrence ooc " : " agreement_occurrence ao JOIN order_occurrence ooc USING (occurrence_id) ";
				cJoinPart = cJoinPart + "WHERE consignation_equipment.occurrence_id = ooc.occurrence_id and " + this.cItemRestrictionQueryPart;
				// Holds one false per restriction parameter, so the merged flag array in the
				// UPDATE stays aligned with the merged parameter array.
				aRestrictionIsNotNull = VulcanRTFuncs.Functions.ArrayCreate(VulcanRTFuncs.Functions.ALen(this.aItemRestrictionQueryPart));
				// Fill entire array at once
				VulcanRTFuncs.Functions.AFill((Vulcan.__Usual)aRestrictionIsNotNull,(Vulcan.__Usual)false);
				if (this.lDeleted) {
					this.lDeleted = false;
					if (!this.lReceived) {
						return true;
					}
					oQuery = new global::SQLQuery(this.oProject.Connection,"DELETE FROM consignation_equipment USING " + cJoinPart,this.aItemRestrictionQueryPart,(Vulcan.__Usual)false);
					this.lReceived = false;
				}
				else if (this.lHasChanged) {
					// Missing rows are created first so that the UPDATE below reaches every
					// matched occurrence and individual; quantity follows the ordered_quantity
					// rule in ConsignationManager: 1 per individual, otherwise the occurrence's
					// quantity.
					cQuery = " INSERT INTO consignation_equipment (status, occurrence_id, individual_id, quantity)  SELECT ?, ooc.occurrence_id, ai.individual_id, CASE WHEN ai.individual_id IS NULL THEN ooc.quantity ELSE 1 END ";
					if (this.lInAdditionOrder) {
						cQuery = cQuery + " FROM addition_order_occurrence ooc ";
					}
					else {
						cQuery = cQuery + " FROM order_occurrence ooc JOIN agreement_occurrence aoc USING (occurrence_id, agreement_id) ";
					}
						cQuery = cQuery + "\tLEFT JOIN article_individual ai USING (occurrence_id) " + 
						" WHERE NOT EXISTS (SELECT * FROM consignation_equipment ce WHERE ce.occurrence_id=ooc.occurrence_id AND " + 
						"\t\t\t(ce.individual_id=ai.individual_id OR ce.individual_id IS NULL AND ai.individual_id IS NULL)) " + 
						"\tAND " + this.cItemRestrictionQueryPart;
					// insert default values
					oQuery = new global::SQLQuery(this.oProject.Connection,cQuery,global::Library.Functions.ArrayMerge(new Vulcan.__Array(new Vulcan.__Usual[] {oManager.ConsignationEquipmentStatusOptions.__GetElement(0)}),this.aItemRestrictionQueryPart),(Vulcan.__Usual)false);
					// The default status, the first entry of ConsignationEquipmentStatusOptions,
					// comes before the restriction parameters to match the placeholder order; a
					// failed insert ends Save before any update, with the flags still set.
					if (!oQuery.Success) {
						oQuery.Close();
						return false;
					}
					oQuery.Close();
					// update individual values
					aParams = new Vulcan.__Array();
					aParamsIsNotNull = new Vulcan.__Array();
					// While lCommaProcessed is true no column has been written yet: the first
					// flagged column gets SET and each later one a leading comma, so setting
					// comment and status gives SET comment = ?, status = ?.
					lCommaProcessed = true;
					cQuery = "UPDATE consignation_equipment ";
					if (this.lSetComment) {
						cQuery = cQuery + (!lCommaProcessed ? ", " : "SET ") + " comment = ? ";
						if (lCommaProcessed) {
							lCommaProcessed = false;
						}
						VulcanRTFuncs.Functions.AAdd(aParams,(Vulcan.__Usual)this.cComment);
						VulcanRTFuncs.Functions.AAdd(aParamsIsNotNull,(Vulcan.__Usual)true);
					}
					if (this.lSetFollowup) {
						cQuery = cQuery + (!lCommaProcessed ? ", " : "SET ") + " followup =? ";
						if (lCommaProcessed) {
							lCommaProcessed = false;
						}
						VulcanRTFuncs.Functions.AAdd(aParams,(Vulcan.__Usual)this.lFollowup);
						// aParamsIsNotNull gets one entry per added parameter in the same order;
						// only the followup entry is false.
						VulcanRTFuncs.Functions.AAdd(aParamsIsNotNull,(Vulcan.__Usual)false);
					}
					if (this.lSetFollowupBy) {
						cQuery = cQuery + (!lCommaProcessed ? ", " : "SET ") + " followup_by =? ";
						if (lCommaProcessed) {
							lCommaProcessed = false;
						}
						VulcanRTFuncs.Functions.AAdd(aParams,(Vulcan.__Usual)this.cFollowupBy);
						VulcanRTFuncs.Functions.AAdd(aParamsIsNotNull,(Vulcan.__Usual)true);
					}
					if (this.lSetFollowupDeadline) {
						cQuery = cQuery + (!lCommaProcessed ? ", " : "SET ") + " followup_deadline =? ";
						if (lCommaProcessed) {
							lCommaProcessed = false;
						}
						VulcanRTFuncs.Functions.AAdd(aParams,(Vulcan.__Usual)this.dFollowUpDeadline);
						VulcanRTFuncs.Functions.AAdd(aParamsIsNotNull,(Vulcan.__Usual)true);
					}
					if (this.lSetStatus) {
						cQuery = cQuery + (!lCommaProcessed ? ", " : "SET ") + " status = ? ";
						if (lCommaProcessed) {
							lCommaProcessed = false;
						}
						VulcanRTFuncs.Functions.AAdd(aParams,(Vulcan.__Usual)this.cStatus);
						VulcanRTFuncs.Functions.AAdd(aParamsIsNotNull,(Vulcan.__Usual)true);
					}
					// The FROM list comes after all SET columns; the parameters are the SET values
					// first and then the restriction values, with their flags merged in the same
					// order.
					cQuery = cQuery + " FROM " + cJoinPart;
					oQuery = new global::SQLQuery(this.oProject.Connection,cQuery,global::Library.Functions.ArrayMerge(aParams,this.aItemRestrictionQueryPart),(Vulcan.__Usual)global::Library.Functions.ArrayMerge(aParamsIsNotNull,aRestrictionIsNotNull));
					// Flags are cleared whether or not the update succeeds; lReceived notes that
					// rows now exist, so a later removal deletes them.
					this.lHasChanged = false;
					this.lSetComment = false;
					this.lSetFollowup = false;
					this.lSetFollowupBy = false;
					this.lSetFollowupDeadline = false;
					this.lSetStatus = false;
					this.lReceived = true;
				}
				else {
					return true;
				}
				lSuccess = oQuery.Success;
				oQuery.Close();
				return lSuccess;
			}
		}
			public virtual bool Followup {
			set {
				{
					this.lFollowup = value;
					this.lHasChanged = true;
					this.Received = true;
					this.lSetFollowup = true;
				}
			}
		}
			public virtual Vulcan.__VODate FollowupDeadline {
			set {
				{
					this.dFollowUpDeadline = value;
					this.lHasChanged = true;
					this.Received = true;
					this.lSetFollowupDeadline = true;
				}
			}
		}
			public virtual string Status {
			set {
				{
					this.cStatus = value;
					this.lHasChanged = true;
					this.Received = true;
					this.lSetStatus = true;
				}
			}
		}
		public override bool Load(global::SQLQuery oQuery) {
			{
				bool lReturn;
				lReturn = false;
				return lReturn;
			}
		}
	}
}
