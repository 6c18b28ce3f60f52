/*
 * Loads one representation record from a DataRow and exposes its labels and its links to a
 * context, its items and three other linked collections. LoadValues runs first and stores only
 * what each column holds. The context is kept as an EdmUnknown wrapping the raw integer id. Each
 * collection is kept as whatever ObjectStore.Get returns for its id with false as the second
 * argument. Each property getter hands the stored value back to ObjectStore.Get, so the object is
 * looked up on every read. A column holding DBNull leaves its field null, and the matching getter
 * then returns null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcRepresentation : EdmInstance, IfcLayeredItem, ISelectClass, IEdmInstance
	{
		private EdmUnknown refContextOfItems;
		public IfcLabel RepresentationIdentifier { get; private set; }
		public IfcLabel RepresentationType { get; private set; }
		public IfcRepresentationContext ContextOfItems
		{
			get
			{
				var ins = refContextOfItems;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcRepresentationContext>(ins);
			}
		}
		private EdmAggregate<IfcRepresentationItem> aggItems;
		public EdmAggregate<IfcRepresentationItem> Items
		{
			get
			{
				var ins = aggItems;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcRepresentationItem>>(ins);
			}
		}
		private EdmAggregate<IfcRepresentationMap> invAggRepresentationMap;
		public EdmAggregate<IfcRepresentationMap> RepresentationMap
		{
			get
			{
				var ins = invAggRepresentationMap;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>(ins);
			}
		}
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
		private EdmAggregate<IfcProductRepresentation> invAggOfProductRepresentation;
		public EdmAggregate<IfcProductRepresentation> OfProductRepresentation
		{
			get
			{
				var ins = invAggOfProductRepresentation;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcProductRepresentation>>(ins);
			}
		}
		/// <summary>
		/// Reads only its own columns and does not call base.LoadValues. Every reference column
		/// that is not DBNull must hold a boxed int, because the (int) unboxing cast throws on any
		/// other type.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			RepresentationIdentifier = (IfcLabel)row.Field<string>("RepresentationIdentifier");
			RepresentationType = (IfcLabel)row.Field<string>("RepresentationType");
			if (row["ContextOfItems"] != DBNull.Value)
			{
				refContextOfItems = new EdmUnknown((int)row["ContextOfItems"]);
			}
			if (row["Items"] != DBNull.Value)
			{
				aggItems = ObjectStore.Get<EdmAggregate<IfcRepresentationItem>>((int)row["Items"], false);
			}
			if (row["RepresentationMap"] != DBNull.Value)
			{
				invAggRepresentationMap = ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>((int)row["RepresentationMap"], false);
			}
			if (row["LayerAssignments"] != DBNull.Value)
			{
				invAggLayerAssignments = ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>((int)row["LayerAssignments"], false);
			}
			if (row["OfProductRepresentation"] != DBNull.Value)
			{
				invAggOfProductRepresentation = ObjectStore.Get<EdmAggregate<IfcProductRepresentation>>((int)row["OfProductRepresentation"], false);
			}
		}
	}
}
