/*
 * Styled representation item that, after the IfcRepresentationItem columns, keeps Item as an
 * untyped EdmUnknown, resolves the Styles aggregate id through ObjectStore and reads the Name
 * label.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRepresentationItem

	public class IfcStyledItem : IfcRepresentationItem
	{
		/// <summary>
		/// Item resolves as IfcRepresentationItem, the same base this class extends, so the
		/// property type also admits another IfcStyledItem.
		/// </summary>
		private EdmUnknown refItem;
		public IfcRepresentationItem Item { get { return this.refItem == null ? null : ObjectStore.Get<IfcRepresentationItem>(this.refItem); } }

		private EdmAggregate<IEdmInstance> aggStyles;
		public EdmAggregate<IEdmInstance> Styles { get { return this.aggStyles == null ? null : ObjectStore.Get<EdmAggregate<IEdmInstance>>(this.aggStyles); } }

		public IfcLabel Name { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["Item"] != DBNull.Value)
				this.refItem = new EdmUnknown((int)row["Item"]) { ObjectStore = ObjectStore };
			// Styles holds IEdmInstance items, so their concrete types are known only after they
			// are resolved.
			if (row["Styles"] != DBNull.Value)
				this.aggStyles = ObjectStore.Get<EdmAggregate<IEdmInstance>>((int)row["Styles"], false);
			this.Name = (IfcLabel)row.Field<string>("Name");
		}
	}
}
