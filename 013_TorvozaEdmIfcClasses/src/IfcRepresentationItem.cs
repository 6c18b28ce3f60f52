/*
 * Abstract base for representation items that loads two linked collections from a DataRow: layer
 * assignments and styled items. LoadValues stores the handles that ObjectStore.Get returns for the
 * column ids. Each getter resolves its handle again through ObjectStore and returns null when the
 * column was DBNull.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
	public abstract class IfcRepresentationItem : EdmInstance, IfcLayeredItem, ISelectClass, IEdmInstance
	{
		private EdmAggregate<IfcPresentationLayerAssignment> invAggLayerAssignments;
		public EdmAggregate<IfcPresentationLayerAssignment> LayerAssignments
		{
			get
			{
				var ins = invAggLayerAssignments;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>(ins);
			}
		}
		private EdmAggregate<IfcStyledItem> invAggStyledByItem;
		public EdmAggregate<IfcStyledItem> StyledByItem
		{
			get
			{
				var ins = invAggStyledByItem;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcStyledItem>>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			if (row["LayerAssignments"] != DBNull.Value)
			{
				invAggLayerAssignments = ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>((int)row["LayerAssignments"], false);
			}
			if (row["StyledByItem"] != DBNull.Value)
			{
				invAggStyledByItem = ObjectStore.Get<EdmAggregate<IfcStyledItem>>((int)row["StyledByItem"], false);
			}
		}
	}
}
