/*
 * Mapped representation item that loads two references after its supertype columns: MappingSource
 * is resolved straight away as an IfcRepresentationMap, while MappingTarget is kept as an untyped
 * EdmUnknown carrying the row id and this instance's ObjectStore.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRepresentationItem

	public class IfcMappedItem : IfcRepresentationItem
	{
		private IfcRepresentationMap refMappingSource;
		public IfcRepresentationMap MappingSource { get { return this.refMappingSource == null ? null : ObjectStore.Get<IfcRepresentationMap>(this.refMappingSource); } }

		/// <summary>
		/// The stored EdmUnknown is passed to ObjectStore.Get as IfcCartesianTransformationOperator
		/// each time MappingTarget is read.
		/// </summary>
		private EdmUnknown refMappingTarget;
		public IfcCartesianTransformationOperator MappingTarget { get { return this.refMappingTarget == null ? null : ObjectStore.Get<IfcCartesianTransformationOperator>(this.refMappingTarget); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["MappingSource"] != DBNull.Value)
				this.refMappingSource = ObjectStore.Get<IfcRepresentationMap>((int)row["MappingSource"], false);
			// The referenced type is only known once the reference is resolved.
			if (row["MappingTarget"] != DBNull.Value)
				this.refMappingTarget = new EdmUnknown((int)row["MappingTarget"]) { ObjectStore = ObjectStore };
		}
	}
}
