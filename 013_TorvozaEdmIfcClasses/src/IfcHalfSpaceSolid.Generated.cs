using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcGeometricRepresentationItem

	public class IfcHalfSpaceSolid : IfcGeometricRepresentationItem, IfcBooleanOperand
	{
		private EdmUnknown refBaseSurface;
		public IfcSurface BaseSurface { get { return this.refBaseSurface == null ? null : ObjectStore.Get<IfcSurface>(this.refBaseSurface); } }

		public IfcBoolean AgreementFlag { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			// The referenced type is only known once the reference is resolved.
			if (row["BaseSurface"] != DBNull.Value)
				this.refBaseSurface = new EdmUnknown((int)row["BaseSurface"]) { ObjectStore = ObjectStore };
			this.AgreementFlag = (IfcBoolean)row.Field<bool?>("AgreementFlag");
		}
	}
}
