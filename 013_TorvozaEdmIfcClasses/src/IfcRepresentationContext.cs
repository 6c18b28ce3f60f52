/*
 * Loads a representation context's identifier and type labels from a DataRow and keeps the handle
 * for the representations linked to it. RepresentationsInContext resolves that handle through
 * ObjectStore on each read and is null when the column was DBNull.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcRepresentationContext : EdmInstance
	{
		public IfcLabel ContextIdentifier { get; private set; }
		public IfcLabel ContextType { get; private set; }
		private EdmAggregate<IfcRepresentation> invAggRepresentationsInContext;
		public EdmAggregate<IfcRepresentation> RepresentationsInContext
		{
			get
			{
				var ins = invAggRepresentationsInContext;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcRepresentation>>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			ContextIdentifier = (IfcLabel)row.Field<string>("ContextIdentifier");
			ContextType = (IfcLabel)row.Field<string>("ContextType");
			if (row["RepresentationsInContext"] != DBNull.Value)
			{
				invAggRepresentationsInContext = ObjectStore.Get<EdmAggregate<IfcRepresentation>>((int)row["RepresentationsInContext"], false);
			}
		}
	}
}
