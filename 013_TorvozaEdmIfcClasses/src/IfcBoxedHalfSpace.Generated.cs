/*
 * Adds an enclosing bounding box to the half-space solid, stored as a reference looked up from the
 * integer Enclosure column after the base columns load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcHalfSpaceSolid

	public class IfcBoxedHalfSpace : IfcHalfSpaceSolid
	{
		private IfcBoundingBox refEnclosure;

		public IfcBoundingBox Enclosure { get { return this.refEnclosure == null ? null : ObjectStore.Get<IfcBoundingBox>(this.refEnclosure); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			int? valueEnclosure = row.Field<int?>("Enclosure");
			if (valueEnclosure != null)
				this.refEnclosure = ObjectStore.Get<IfcBoundingBox>(valueEnclosure.Value, false);
		}
	}
}
