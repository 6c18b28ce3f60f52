/*
 * Fills the texture's raster format and code from a data row after the inherited texture columns
 * load; a DBNull RasterCode column leaves the property null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcSurfaceTexture

	public class IfcBlobTexture : IfcSurfaceTexture
	{
		public IfcIdentifier RasterFormat { get; private set; }

		public Boolean? RasterCode { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			this.RasterFormat = (IfcIdentifier)row.Field<string>("RasterFormat");
			this.RasterCode = row.Field<bool?>("RasterCode");
		}
	}
}
