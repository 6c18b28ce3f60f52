/*
 * Reads an application row's developer reference and three text columns; the developer instance is
 * fetched from ObjectStore only when the property is read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcApplication : EdmInstance
	{
		/// <summary>
		/// Holds only the developer's integer id wrapped in EdmUnknown; stays null when the column
		/// is DBNull.
		/// </summary>
		private EdmUnknown refApplicationDeveloper;
		public IEdmInstance ApplicationDeveloper { get { return this.refApplicationDeveloper == null ? null : ObjectStore.Get<IEdmInstance>(this.refApplicationDeveloper); } }

		public IfcLabel Version { get; private set; }

		public IfcLabel ApplicationFullName { get; private set; }

		public IfcIdentifier ApplicationIdentifier { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// The referenced type is only known once the reference is resolved.
			if (row["ApplicationDeveloper"] != DBNull.Value)
				this.refApplicationDeveloper = new EdmUnknown((int)row["ApplicationDeveloper"]) { ObjectStore = ObjectStore };
			this.Version = (IfcLabel)row.Field<string>("Version");
			this.ApplicationFullName = (IfcLabel)row.Field<string>("ApplicationFullName");
			// A DBNull column reads as null, and IfcIdentifier keeps that null inside the struct.
			this.ApplicationIdentifier = (IfcIdentifier)row.Field<string>("ApplicationIdentifier");
		}
	}
}
