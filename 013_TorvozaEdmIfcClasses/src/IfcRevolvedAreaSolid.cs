/*
 * Adds a revolution angle and an axis placement to the swept-solid data that the base class loads.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcRevolvedAreaSolid : IfcSweptAreaSolid
	{
		private IfcAxis1Placement refAxis;
		public IfcPlaneAngleMeasure Angle { get; private set; }
		public IfcAxis1Placement Axis
		{
			get
			{
				var ins = refAxis;
				if (ins == null)
				{
					return null;
				}
				return base.ObjectStore.Get<IfcAxis1Placement>(ins);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			// Field<decimal?> yields null for DBNull, so the measure conversion receives null when
			// no angle is stored.
			Angle = (IfcPlaneAngleMeasure)row.Field<decimal?>("Angle");
			if (row["Axis"] != DBNull.Value)
			{
				refAxis = ObjectStore.Get<IfcAxis1Placement>((int)row["Axis"], false);
			}
		}
	}
}
