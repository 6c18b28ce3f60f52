/*
 * Loads a classification's three labels, its edition date and its item aggregate from one data
 * row; as a direct EdmInstance subtype it calls no base LoadValues.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcClassification : EdmInstance
	{
		private IfcCalendarDate refEditionDate;

		private EdmAggregate<IfcClassificationItem> invAggContains;

		public IfcLabel Source { get; private set; }

		public IfcLabel Edition { get; private set; }

		public IfcLabel Name { get; private set; }

		/// <summary>
		/// Both references stay null when their id columns are DBNull; otherwise each getter
		/// resolves the stored object through ObjectStore on every read.
		/// </summary>
		public IfcCalendarDate EditionDate { get { return this.refEditionDate == null ? null : ObjectStore.Get<IfcCalendarDate>(this.refEditionDate); } }

		public EdmAggregate<IfcClassificationItem> Contains { get { return this.invAggContains == null ? null : ObjectStore.Get<EdmAggregate<IfcClassificationItem>>(this.invAggContains); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			this.Source = (IfcLabel)row.Field<string>("Source");
			this.Edition = (IfcLabel)row.Field<string>("Edition");
			this.Name = (IfcLabel)row.Field<string>("Name");

			int? valueEditionDate = row.Field<int?>("EditionDate");
			if (valueEditionDate != null)
				this.refEditionDate = ObjectStore.Get<IfcCalendarDate>(valueEditionDate.Value, false);

			// The Contains aggregate is found from an id stored in this row, in the same way as
			// the edition date.
			int? valueContains = row.Field<int?>("Contains");
			if (valueContains != null)
				this.invAggContains = ObjectStore.Get<EdmAggregate<IfcClassificationItem>>(valueContains.Value, false);
		}
	}
}
