/*
 * Abstract resource base that extends IfcObject's loading with one collection, the ResourceOf
 * relations, which is resolved through ObjectStore on each read and is null when the column was
 * DBNull.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
	public abstract class IfcResource : IfcObject
	{
		private EdmAggregate<IfcRelAssignsToResource> invAggResourceOf;
		public EdmAggregate<IfcRelAssignsToResource> ResourceOf
		{
			get
			{
				var ins = invAggResourceOf;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<EdmAggregate<IfcRelAssignsToResource>>(ins);
			}
		}

		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			if (row["ResourceOf"] != DBNull.Value)
			{
				invAggResourceOf = ObjectStore.Get<EdmAggregate<IfcRelAssignsToResource>>((int)row["ResourceOf"], false);
			}
		}
	}
}
