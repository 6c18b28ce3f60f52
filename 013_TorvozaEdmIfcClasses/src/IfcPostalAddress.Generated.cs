/*
 * Postal address that reads six optional label columns and one AddressLines aggregate after its
 * IfcAddress columns. Each string column goes through Field<string>, so a DBNull value reaches the
 * IfcLabel conversion as null, while the aggregate is stored as an ObjectStore reference.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcAddress

	public class IfcPostalAddress : IfcAddress
	{
		public IfcLabel InternalLocation { get; private set; }

		/// <summary>
		/// AddressLines is a separate aggregate instance; the row carries only its id, and the
		/// getter resolves it on each read.
		/// </summary>
		private EdmAggregate<IfcLabel> aggAddressLines;
		public EdmAggregate<IfcLabel> AddressLines { get { return this.aggAddressLines == null ? null : ObjectStore.Get<EdmAggregate<IfcLabel>>(this.aggAddressLines); } }

		public IfcLabel PostalBox { get; private set; }

		public IfcLabel Town { get; private set; }

		public IfcLabel Region { get; private set; }

		public IfcLabel PostalCode { get; private set; }

		public IfcLabel Country { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.InternalLocation = (IfcLabel)row.Field<string>("InternalLocation");
			if (row["AddressLines"] != DBNull.Value)
				this.aggAddressLines = ObjectStore.Get<EdmAggregate<IfcLabel>>((int)row["AddressLines"], false);
			this.PostalBox = (IfcLabel)row.Field<string>("PostalBox");
			this.Town = (IfcLabel)row.Field<string>("Town");
			this.Region = (IfcLabel)row.Field<string>("Region");
			this.PostalCode = (IfcLabel)row.Field<string>("PostalCode");
			this.Country = (IfcLabel)row.Field<string>("Country");
		}
	}
}
