using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcProfileDef

	public class IfcArbitraryOpenProfileDef : IfcProfileDef
	{
		private EdmUnknown refCurve;
		public IfcBoundedCurve Curve { get { return this.refCurve == null ? null : ObjectStore.Get<IfcBoundedCurve>(this.refCurve); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["Curve"] != DBNull.Value)
				this.refCurve = new EdmUnknown((int)row["Curve"]) { ObjectStore = ObjectStore };
		}
	}
}
