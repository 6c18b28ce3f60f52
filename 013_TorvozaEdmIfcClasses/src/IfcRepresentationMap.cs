/*
 * Loads a representation map: the mapped representation, kept only as an EdmUnknown around its
 * integer id, and the collection of mapped items that use the map. Both getters resolve the stored
 * value through ObjectStore on each read and return null when the source column was DBNull.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcRepresentationMap : EdmInstance
	{
		private EdmUnknown refMappedRepresentation;
		public IfcRepresentation MappedRepresentation
		{
			get
			{
				var ins = refMappedRepresentation;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcRepresentation>(ins);
			}
		}
		private EdmAggregate<IfcMappedItem> invAggMapUsage;
		public EdmAggregate<IfcMappedItem> MapUsage
		{
			get
			{
				var ins = invAggMapUsage;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcMappedItem>>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			if (row["MappedRepresentation"] != DBNull.Value)
			{
				refMappedRepresentation = new EdmUnknown((int)row["MappedRepresentation"]);
			}
			if (row["MapUsage"] != DBNull.Value)
			{
				invAggMapUsage = ObjectStore.Get<EdmAggregate<IfcMappedItem>>((int)row["MapUsage"], false);
			}
		}
	}
}
