/*
 * Represents one row of supplier_contact that belongs to a Supplier. Load copies the contact
 * columns from the current row of a query, setters flag lHasChanged only on a real change, and
 * Save inserts, deletes or updates the row depending on lNew and lDeleted. The Supplier reference
 * supplies supplier_id when a new contact is inserted, and it is set by the caller, not by Load.
 */
using Vulcan;
using Library;
using Torvoza.Galtenix.Library;
using System.Data.Odbc;

namespace Torvoza.Galtenix.Classes
{
	public class SupplierContact : DBItem
	{
		protected Supplier          oSupplier;

		public virtual string Email
		{
			get
			{
				return cEmail;
			}
			// Setters in this class compare with StrEquals and set lHasChanged only when the text
			// differs; getters return the field directly.
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cEmail))))
				{
					cEmail = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Initialised to empty strings so that a contact that is never loaded can still be
		/// concatenated in Name and saved without nulls.
		/// </summary>
		protected string            cFirstName = ""
			, cLastName = ""
			, cPhoneWork = ""
			, cPhoneCell = ""
			, cFax = ""
			, cEmail = ""
			, cNote = ""
			, cPosition = "";

		public SupplierContact(int nId, Project oProject)
			: base(nId, oProject)
		{
		}
		public virtual string Fax
		{
			get
			{
				return cFax;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cFax))))
				{
					cFax = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string FirstName
		{
			get
			{
				return cFirstName;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cFirstName))))
				{
					cFirstName = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string PhoneWork
		{
			get
			{
				return cPhoneWork;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cPhoneWork))))
				{
					cPhoneWork = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// Reads columns by name from the query's current row without moving to another row. It
		/// leaves nID, the supplier and lHasChanged untouched, and it always returns true.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			cFirstName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("first_name"));
			cLastName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_name"));
			cPhoneCell = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_cell"));
			cPhoneWork = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("phone_work"));
			cFax = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fax"));
			cEmail = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("email"));
			cNote = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("note"));
			cPosition = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("position"));
			return true;
		}
		public virtual string LastName
		{
			get
			{
				return cLastName;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cLastName))))
				{
					cLastName = value;
					lHasChanged = true;
				}
			}
		}
		public override string Name
		{
			get
			{
				// For example, first name "A" and last name "B" give "A B"; an empty last name
				// leaves a trailing space.
				return cFirstName + " " + cLastName;
			}
		}
		public virtual string Note
		{
			get
			{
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
		public virtual string PhoneCell
		{
			get
			{
				return cPhoneCell;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cPhoneCell))))
				{
					cPhoneCell = value;
					lHasChanged = true;
				}
			}
		}
		public virtual string Position
		{
			get
			{
				return cPosition;
			}
			set
			{
				if ((!(global::Library.Functions.StrEquals(value, cPosition))))
				{
					cPosition = value;
					lHasChanged = true;
				}
			}
		}
		/// <summary>
		/// A new contact takes an id from supplier_contact_id_seq and inserts with the Supplier's
		/// ID, so Supplier must be set before saving. An existing contact is deleted, or fully
		/// updated by id.
		/// </summary>
		public override bool Save()
		{
			SQLQuery oQuery;
			if (lNew)
			{
				oQuery = new SQLQuery(this.oProject.Connection,  "SELECT nextval(?)", new __Array("supplier_contact_id_seq"));
				if ((!(oQuery.Success)))
				{
					oQuery.Close();
					return false;
				}
				nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				oQuery = new SQLQuery(this.oProject.Connection,  "INSERT INTO supplier_contact (id, supplier_id, first_name, last_name, phone_work, phone_cell, fax, email, note,position) VALUES (?,?,?,?,?,?,?,?,?,?)", new __Array(nID, this.oSupplier.ID, cFirstName, cLastName, cPhoneWork, cPhoneCell, cFax, cEmail, cNote, cPosition), new __Array(false, false, true, true, true, true, true, true, true, true));
			}
			else if (lDeleted)
			{
				oQuery = new SQLQuery(this.oProject.Connection,  "DELETE FROM supplier_contact WHERE id=?", new __Array(nID), false);
			}
			else
			{
				oQuery = new SQLQuery(this.oProject.Connection, "UPDATE supplier_contact SET first_name=?, last_name=?, phone_work=?, phone_cell=?, fax=?, email=?, note=?, Position=? WHERE id=?", new __Array(cFirstName, cLastName, cPhoneWork, cPhoneCell, cFax, cEmail, cNote, cPosition, nID), true);
			}
			// The query runs when it is constructed; on success the contact becomes not new and
			// unchanged.
			bool lSaved = oQuery.Success;
			oQuery.Close();
			if (lSaved)
			{
				lNew = false;
				lHasChanged = false;
			}
			return lSaved;
		}
		public virtual Supplier Supplier
		{
			get
			{
				return oSupplier;
			}
			set
			{
				oSupplier = value;
			}
		}
    }
}
