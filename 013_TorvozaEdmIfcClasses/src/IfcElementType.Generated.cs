/*
 * Abstract element type that reads the ElementType string column after its supertype columns and
 * converts it to IfcLabel; DBNull becomes null first.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcTypeProduct

	public abstract class IfcElementType : IfcTypeProduct
	{
		public IfcLabel ElementType { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.ElementType = (IfcLabel)row.Field<string>("ElementType");
		}
	}
}
