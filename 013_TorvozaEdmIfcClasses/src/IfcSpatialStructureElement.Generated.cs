/*
 * Abstract spatial structure base for IfcSite and IfcSpace. After the IfcProduct columns it reads,
 * in order, LongName, a CompositionType enum parsed from text and the ContainsElements inverse
 * aggregate.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcProduct

	public abstract class IfcSpatialStructureElement : IfcProduct
	{
		public IfcLabel LongName { get; private set; }

		public IfcElementCompositionEnum CompositionType { get; private set; }

		/// <summary>
		/// Inverse aggregate of containment relationships, stored only as an id and resolved
		/// through ObjectStore on each read; it is null when the column is DBNull.
		/// </summary>
		private EdmAggregate<IfcRelContainedInSpatialStructure> invAggContainsElements;
		public EdmAggregate<IfcRelContainedInSpatialStructure> ContainsElements { get { return this.invAggContainsElements == null ? null : ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(this.invAggContainsElements); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.LongName = (IfcLabel)row.Field<string>("LongName");
			// A null from DBNull is stopped by IsNullOrEmpty before IsDefined, so CompositionType
			// stays at its enum default.
			var valueCompositionType = row.Field<string>("CompositionType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueCompositionType) && Enum.IsDefined(typeof(IfcElementCompositionEnum), valueCompositionType))
				this.CompositionType = (IfcElementCompositionEnum)Enum.Parse(typeof(IfcElementCompositionEnum), valueCompositionType);
			if (row["ContainsElements"] != DBNull.Value)
				this.invAggContainsElements = ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>((int)row["ContainsElements"], false);
		}
	}
}
