/*
 * Abstract surface texture read directly from its own columns without a supertype call: two repeat
 * flags, a TextureType enum parsed from text, and an optional TextureTransform reference held as
 * an EdmUnknown and resolved as IfcCartesianTransformationOperator2D on each read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public abstract class IfcSurfaceTexture : EdmInstance
	{
		public IfcBoolean RepeatS { get; private set; }

		public IfcBoolean RepeatT { get; private set; }

		public IfcSurfaceTextureEnum TextureType { get; private set; }

		private EdmUnknown refTextureTransform;
		public IfcCartesianTransformationOperator2D TextureTransform { get { return this.refTextureTransform == null ? null : ObjectStore.Get<IfcCartesianTransformationOperator2D>(this.refTextureTransform); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			// Through Field<bool?>, RepeatS and RepeatT receive null from a DBNull column, not
			// false.
			this.RepeatS = (IfcBoolean)row.Field<bool?>("RepeatS");
			this.RepeatT = (IfcBoolean)row.Field<bool?>("RepeatT");
			// A null text from DBNull is stopped by IsNullOrEmpty before IsDefined, so TextureType
			// stays at its enum default.
			var valueTextureType = row.Field<string>("TextureType");
			// An empty or unknown enum text keeps the default value.
			if (!string.IsNullOrEmpty(valueTextureType) && Enum.IsDefined(typeof(IfcSurfaceTextureEnum), valueTextureType))
				this.TextureType = (IfcSurfaceTextureEnum)Enum.Parse(typeof(IfcSurfaceTextureEnum), valueTextureType);
			// The referenced type is only known once the reference is resolved.
			if (row["TextureTransform"] != DBNull.Value)
				this.refTextureTransform = new EdmUnknown((int)row["TextureTransform"]) { ObjectStore = ObjectStore };
		}
	}
}
