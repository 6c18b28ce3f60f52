/*
 * Links a supplier to a tender group with an optional contact, stored as one row in
 * supplier_tendergroup_map keyed by the supplier and tender-group ids. Save chooses insert, delete
 * or update from the state flags and skips the database when nothing changed.
 */
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	public class TenderGroupSupplierRelation : DBRecord
	{
		/// <summary>The supplier oSupplier assigned to the tender group, with the contact oContact (may be none).</summary>
		public TenderGroupSupplierRelation(TenderGroup oTenderGroup, Supplier oSupplier, SupplierContact oContact) : base(0, oTenderGroup == null ? null : oTenderGroup.Project)
		{
			this.oTenderGroup = oTenderGroup;
			this.oSupplier = oSupplier;
			this.oContact = oContact;
		}

		public TenderGroupSupplierRelation(TenderGroup oTenderGroup, Supplier oSupplier) : this(oTenderGroup, oSupplier, null)
		{
		}

		/// <summary>
		/// Needs at least two arguments; a third one, when present, is the contact.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oTenderGroup", "oSupplier", "oContact" })]
		public TenderGroupSupplierRelation(params Vulcan.__Usual[] a)
			: this((TenderGroup)Vulcan.__Usual.ToObject(a[0]), (Supplier)Vulcan.__Usual.ToObject(a[1]), a.Length > 2 ? (SupplierContact)Vulcan.__Usual.ToObject(a[2]) : null)
		{
		}

		protected TenderGroup       oTenderGroup;
		protected SupplierContact   oContact;
		protected Supplier          oSupplier;
        public override bool Load(SQLQuery oQuery)
		{
			bool lSuccess = false;
			return lSuccess;
		}
		public virtual SupplierContact Contact
		{
			get
			{
				return oContact;
			}
			set
			{
				// Compared by reference, so a different object for the same contact still counts
				// as a change.
				if ((!(oContact == value)))
				{
					oContact = value;
					lHasChanged = true;
				}
			}
		}
		public virtual Supplier Supplier
		{
			get
			{
				return oSupplier;
			}
		}
		public override bool Save()
		{
			SQLQuery oQuery;
			if (lNew)
			{
				// A missing contact is stored as 0 rather than null, here and in the update below.
				oQuery = new SQLQuery(this.oProject.Connection,  "INSERT INTO supplier_tendergroup_map (supplier_id, tender_group_id, supplier_contact) VALUES (?,?,?)", new __Array(oSupplier.ID, oTenderGroup.ID, (VulcanRTFuncs.Functions.Empty(oContact) ? 0 : oContact.ID)), new __Array(false, false, true));
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(this.oProject.Connection,  "DELETE FROM supplier_tendergroup_map WHERE supplier_id=? AND tender_group_id=?", new __Array(oSupplier.ID, oTenderGroup.ID), false);
			}
			else if (lHasChanged)
			{
				oQuery = new SQLQuery(this.oProject.Connection,  "UPDATE supplier_tendergroup_map SET supplier_contact=? WHERE supplier_id=? AND tender_group_id=?", new __Array((VulcanRTFuncs.Functions.Empty(oContact) ? 0 : oContact.ID), oSupplier.ID, oTenderGroup.ID), new __Array(true, false, false));
			}
			else
			{
				// Nothing changed, so it returns true without a query.
				return true;
			}
			// On success all three state flags are cleared.
			if (oQuery.Success)
			{
				lNew = false;
				lDeleted = false;
				lHasChanged = false;
				return true;
			}
			else
			{
				return false;
			}
		}
		public virtual TenderGroup TenderGroup
		{
			get
			{
				return oTenderGroup;
			}
		}
	}
}
