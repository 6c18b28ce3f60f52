/*
 * Represents one row of the supplier table as an editable item. The constructor loads it by id
 * through LoadFromDB, fills it from an open query row through Load, or marks it new. Property
 * setters flag lHasChanged only on a real change, and Save then inserts, deletes or updates the
 * row depending on lNew and lDeleted. Contacts and TenderGroups read related rows on demand.
 * TenderGroups caches its result in aTenderGroups and returns TenderGroupSupplierRelation objects
 * that link this supplier, a tender group and an optional contact.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
	public class Supplier : DBItem
	{
        /// <summary>
        /// Column values kept as strings. The constructor sets each one to an empty string, so a
        /// new supplier saved without edits writes empty strings rather than nulls.
        /// </summary>
        protected string            cAdress, cAdress2, cPhone1, cPhone2, cFax1, cFax2, cEmail, cHomePage, cOrgNo, cBusiness, cNote, cCountry;
		/// <summary>
		/// aTenderGroups is the cache filled by the TenderGroups getter.
		/// </summary>
		protected __Array           aDocumentation, aComments, aTenderGroups;

        /// <summary>
        /// Builds an unsaved contact with id 0, preset with this supplier's first phone and email.
        /// Its Supplier is set to this, which its Save needs for the supplier_id column. Nothing is
        /// written to the database here, and any arguments are ignored.
        /// </summary>
        [ClipperCallingConvention]
		public virtual SupplierContact AddContact(params __Usual[] __clipArgs)
		{
			return new SupplierContact(0, oProject){PhoneWork = cPhone1, Email = cEmail, Supplier = this, FirstName=" "};
		}
		public virtual string Adress2
		{
			// Every getter in this class calls MakeValid before returning its field. Every setter
			// compares with StrEquals and sets lHasChanged only when the value differs, so
			// assigning the same text leaves the item unchanged for Save.
			get
			{
				MakeValid();
				return cAdress2;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cAdress2))))
				{
					cAdress2 = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Adress
		{
			get
			{
				MakeValid();
				return cAdress;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cAdress))))
				{
					cAdress = value;
					lHasChanged = true;
				}
			}
		}
        [ClipperCallingConvention]
		public virtual bool LoadFromDB(params __Usual[] __clipArgs)
		{
			if (VulcanRTFuncs.Functions.Empty(nID))
			{
				return false;
			}
			SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM supplier WHERE supplier_id =?", new __Array(nID), false);
			if ((!(oQuery.Success)) || oQuery.RowCount != 1)
			{
				oQuery.Close();
				return false;
			}
			Load(oQuery);
			oQuery.Close();
			return true;
		}
		public virtual string HomePage
		{
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cHomePage))))
				{
					cHomePage = value;
					lHasChanged = true;
				}
			}
			get
			{
				MakeValid();
				return cHomePage;
			}
		}

        /// <summary>
        /// Hämtar alla kontakter för leverantören. 
        /// </summary>
        /// <returns> Returnerar en array med SupplierContact() </returns>
		public virtual __Array Contacts
		{
			// Runs a fresh query on every read, with no caching, and returns contacts sorted by
			// first name. Each one is constructed with the row's id column and filled by
			// SupplierContact.Load from the same row; its Supplier property is left unset.
			get
			{
				__Array aContacts = new __Array();
				SupplierContact oContact;
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM supplier_contact WHERE supplier_id=? ORDER BY first_name", new __Array(nID), false);
				while (!(oQuery.EOF))
				{
					oContact = new SupplierContact((int)oQuery.FieldGetByName("id"), oProject);
					oContact.Load(oQuery);
					VulcanRTFuncs.Functions.AAdd(aContacts, oContact);
					oQuery.Skip(1);
				}
				oQuery.Close();
				return aContacts;
			}
		}

        /// <summary>
        /// Hämtar alla gruppspecifikationer för leverantören.
        /// Denna sparas i supplier_tendergroup_map.
        /// </summary>
        /// <returns>
        /// Returnerar en array med TenderGroupSupplierRelation().
        /// </returns>
		public virtual __Array TenderGroups
		{
			get
			{
				// The cache counts as filled only when it is non-empty, so a supplier with no
				// tender groups queries again on every read.
				if (VulcanRTFuncs.Functions.Empty(aTenderGroups))
				{
					aTenderGroups = new __Array();
					// The join returns one row per tender-group mapping, and the left join adds
					// the mapped contact's columns when one matches; full_no is computed in the
					// database by tendergroup_no.
					SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT *, tendergroup_no(level_id) as full_no FROM article_tender_structure a JOIN supplier_tendergroup_map b ON a.level_id=b.tender_group_id LEFT JOIN supplier_contact c ON b.supplier_id=c.supplier_id AND b.supplier_contact=c.id WHERE b.supplier_id=?", new __Array(nID), false);
					// On failure null is returned while aTenderGroups stays an empty array, so the
					// next read retries.
					if ((!(oQuery.Success)))
					{
						oQuery.Close();
						return null;
					}
					while (!(oQuery.EOF))
					{
						TenderGroup oTenderGroup = new TenderGroup(new __Usual[] { oQuery.FieldGetByName("level_id"), VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("name"))), new __Usual(this.oProject) });
						oTenderGroup.Load(oQuery);
						SupplierContact oContact = null;
						// A contact is built only when the map row's supplier_contact is not NIL,
						// and it reuses the joined contact columns of the same row.
						if ((Vulcan.__Usual.__InexactNotEquals(oQuery.FieldGetByName("supplier_contact"), Vulcan.__Usual._NIL)))
						{
							oContact = new SupplierContact((int)oQuery.FieldGetByName("supplier_contact"), oProject);
							oContact.Load(oQuery);
						}
						TenderGroupSupplierRelation oRelation = new TenderGroupSupplierRelation(new __Usual[] { new __Usual(oTenderGroup), new __Usual(this), new __Usual(oContact) });
						// Marked as not new because the mapping row already exists, so a later
						// Save on the relation updates or deletes it instead of inserting.
						oRelation.IsNew = false;
						VulcanRTFuncs.Functions.AAdd(aTenderGroups, oRelation);
						oQuery.Skip(1);
					}
					oQuery.Close();
				}
				return aTenderGroups;
			}
		}

        /// <summary>
        /// Takes up to three optional positional arguments: project, id and query. An id takes
        /// priority over a query; with neither, the item is marked new so that Save inserts it.
        /// </summary>
        [ClipperCallingConvention("oProject", "uId", "oQuery")]
		public Supplier(params __Usual[] __clipArgs)
		{
			__Usual uProject = Vulcan.__Usual._NIL, uId = Vulcan.__Usual._NIL, uQuery = Vulcan.__Usual._NIL;
			if (__clipArgs != null && __clipArgs.Length > 0)
			{
				uProject = __clipArgs[0];
				if (__clipArgs.Length > 1)
				{
					uId = __clipArgs[1];
					if (__clipArgs.Length > 2)
					{
						uQuery = __clipArgs[2];
					}
				}
			}
			cAdress = "";
            cAdress2 = "";
            cPhone1 = "";
            cPhone2 = "";
            cFax1 = "";
            cFax2 = "";
            cEmail = "";
            cHomePage = "";
            cOrgNo = "";
            cBusiness = "";
            cNote = "";
            cCountry = "";

			// The project must be assigned before LoadFromDB runs, because LoadFromDB queries
			// through its Connection.
			this.oProject = (Project)Vulcan.__Usual.ToObject(uProject);
			if (Vulcan.__Usual.__InexactNotEquals(uId, Vulcan.__Usual._NIL))
			{
				this.nID = (int)uId;
				this.LoadFromDB();
			}
			else if (Vulcan.__Usual.__InexactNotEquals(uQuery, Vulcan.__Usual._NIL))
			{
				this.Load((SQLQuery)Vulcan.__Usual.ToObject(uQuery));
			}
			else
			{
				this.lNew = true;
			}
		}

        /// <summary>
        /// Ovveride av DBItem.
        /// </summary>
        /// <param name="oQuery">Object av typen SQLQuery</param>
        /// <returns>Lyckades laddningen? True:false </returns>
		public override bool Load(SQLQuery oQuery)
		{
			if (VulcanRTFuncs.Functions.Empty(oQuery))
			{
				return this.LoadFromDB();
			}
			this.nID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id"));
			this.cName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
			this.cAdress = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("address"));
            this.cAdress2 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("address2"));
            this.cPhone1 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_1"));
            this.cPhone2 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_2"));
            this.cFax1 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fax_1"));
            this.cFax2 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fax_2"));
            this.cEmail = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("email"));
            this.cHomePage = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("homepage"));
            this.cOrgNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("organization_no"));
            this.cBusiness = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("business_type"));
            this.cNote = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
            this.cCountry = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("country"));
            this.lIsEmpty = false;
			this.lHasChanged = false;
			return true;
		}
		public virtual string Phone1
		{
			get
			{
				MakeValid();
				return cPhone1;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cPhone1))))
				{
					cPhone1 = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Phone2
		{
			get
			{
				MakeValid();
				return cPhone2;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cPhone2))))
				{
					cPhone2 = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Business
		{
			get
			{
				MakeValid();
				return cBusiness;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cBusiness))))
				{
					cBusiness = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Fax2
		{
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cFax2))))
				{
					cFax2 = value;
					lHasChanged = true;
				}
			}
			get
			{
				MakeValid();
				return cFax2;
			}
		}
		public virtual string Country
		{
			get
			{
				MakeValid();
				return cCountry;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cCountry))))
				{
					cCountry = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Email
		{
			get
			{
				MakeValid();
				return cEmail;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cEmail))))
				{
					cEmail = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Fax1
		{
			get
			{
				MakeValid();
				return cFax1;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cFax1))))
				{
					cFax1 = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string OrgNo
		{
			get
			{
				MakeValid();
				return cOrgNo;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cOrgNo))))
				{
					cOrgNo = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Note
		{
			get
			{
				MakeValid();
				return cNote;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cNote))))
				{
					cNote = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// A new item first reserves an id from supplier_supplier_id_seq and then inserts with it;
		/// if reserving fails, it returns false and nothing is inserted. An existing item is
		/// deleted when lDeleted is set; otherwise every column is rewritten by id.
		/// </summary>
		public override bool Save()
		{
			SQLQuery oQuery;
			if (lNew)
			{
				oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array("supplier_supplier_id_seq"));
				if ((!(oQuery.Success)))
				{
					oQuery.Close();
					return false;
				}
				nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO supplier (supplier_id,name,address,address2, phone_1,phone_2,fax_1,fax_2,email,homepage,organization_no,business_type,note,country) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?)", new __Array(nID, cName, cAdress, cAdress2, cPhone1, cPhone2, cFax1, cFax2, cEmail, cHomePage, cOrgNo, cBusiness, cNote, cCountry), new __Array(false, false, true, true, true, true, true, true, true, true, true, true, true, true));
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM supplier WHERE supplier_id=?", new __Array(nID), false);
			}
			else
			{
				oQuery = new SQLQuery(this.oProject.Connection, "UPDATE supplier SET name=?,address=?,address2=?,phone_1=?,phone_2=?,fax_1=?,fax_2=?,email=?,homepage=?,organization_no=?,business_type=?,note=?,country=? WHERE supplier_id=?", new __Array(cName, cAdress, cAdress2, cPhone1, cPhone2, cFax1, cFax2, cEmail, cHomePage, cOrgNo, cBusiness, cNote, cCountry, nID), new __Array(false, true, true, true, true, true, true, true, true, true, true, true, true, false));
			}
			GetLastChanged();
			// The query runs when it is constructed, so its outcome is read here. On success the
			// item is no longer new and no longer changed, while lDeleted keeps its value.
			bool lSaved = oQuery.Success;
			oQuery.Close();
			if (lSaved)
			{
				lNew = false;
				lHasChanged = false;
			}
			return lSaved;
		}
    }
}
