/*
 * Abstract element base adding a Tag string and the ContainedInStructure inverse aggregate, both
 * read after the supertype columns.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcProduct

	public abstract class IfcElement : IfcProduct
	{
		public IfcIdentifier Tag { get; private set; }

		/// <summary>
		/// The row stores only this aggregate's id; it is resolved through ObjectStore here and
		/// again by the getter on every read, and it stays null when the column is DBNull.
		/// </summary>
		private EdmAggregate<IfcRelContainedInSpatialStructure> invAggContainedInStructure;
		public EdmAggregate<IfcRelContainedInSpatialStructure> ContainedInStructure { get { return this.invAggContainedInStructure == null ? null : ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(this.invAggContainedInStructure); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.Tag = (IfcIdentifier)row.Field<string>("Tag");
			if (row["ContainedInStructure"] != DBNull.Value)
				this.invAggContainedInStructure = ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>((int)row["ContainedInStructure"], false);
		}
	}
}
