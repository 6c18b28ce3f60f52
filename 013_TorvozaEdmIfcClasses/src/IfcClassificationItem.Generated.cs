/*
 * Reads a classification item from a data row without calling the supertype loader: Notation is
 * held as an untyped EdmUnknown id, ItemOf as a typed reference and Title as a converted string.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcClassificationItem : EdmInstance
	{
		/// <summary>
		/// Holds only the row id and store until read; the getter then asks ObjectStore for an
		/// IEdmInstance.
		/// </summary>
		private EdmUnknown refNotation;
		public IEdmInstance Notation { get { return this.refNotation == null ? null : ObjectStore.Get<IEdmInstance>(this.refNotation); } }

		private IfcClassification refItemOf;
		public IfcClassification ItemOf { get { return this.refItemOf == null ? null : ObjectStore.Get<IfcClassification>(this.refItemOf); } }

		public IfcLabel Title { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// The referenced type is only known once the reference is resolved.
			if (row["Notation"] != DBNull.Value)
				this.refNotation = new EdmUnknown((int)row["Notation"]) { ObjectStore = ObjectStore };
			if (row["ItemOf"] != DBNull.Value)
				this.refItemOf = ObjectStore.Get<IfcClassification>((int)row["ItemOf"], false);
			// Field<string> yields null for a DBNull Title, and that null is what the IfcLabel
			// conversion receives.
			this.Title = (IfcLabel)row.Field<string>("Title");
		}
	}
}
