/*
 * Abstract base for object definitions that holds four inverse relationship aggregates, each
 * stored in the row as an id. LoadValues reads the IfcRoot columns first, then resolves each
 * non-null id through ObjectStore. The getters resolve the stored reference again on each read and
 * return null when the column was DBNull. Subclasses such as IfcObject call this loader before
 * reading their own columns.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRoot

	public abstract class IfcObjectDefinition : IfcRoot, ISelectClass
	{
		/// <summary>
		/// HasAssignments and the other inverse fields are set only in LoadValues, so every getter
		/// returns null until that method has run.
		/// </summary>
		private EdmAggregate<IfcRelAssigns> invAggHasAssignments;
		public EdmAggregate<IfcRelAssigns> HasAssignments { get { return this.invAggHasAssignments == null ? null : ObjectStore.Get<EdmAggregate<IfcRelAssigns>>(this.invAggHasAssignments); } }

		private EdmAggregate<IfcRelDecomposes> invAggIsDecomposedBy;
		public EdmAggregate<IfcRelDecomposes> IsDecomposedBy { get { return this.invAggIsDecomposedBy == null ? null : ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>(this.invAggIsDecomposedBy); } }

		private EdmAggregate<IfcRelDecomposes> invAggDecomposes;
		public EdmAggregate<IfcRelDecomposes> Decomposes { get { return this.invAggDecomposes == null ? null : ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>(this.invAggDecomposes); } }

		private EdmAggregate<IfcRelAssociates> invAggHasAssociations;
		public EdmAggregate<IfcRelAssociates> HasAssociations { get { return this.invAggHasAssociations == null ? null : ObjectStore.Get<EdmAggregate<IfcRelAssociates>>(this.invAggHasAssociations); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["HasAssignments"] != DBNull.Value)
				this.invAggHasAssignments = ObjectStore.Get<EdmAggregate<IfcRelAssigns>>((int)row["HasAssignments"], false);
			// IsDecomposedBy and Decomposes share the IfcRelDecomposes element type but come from
			// separate columns; because the types match, swapping the column names would swap the
			// two properties without any compile error.
			if (row["IsDecomposedBy"] != DBNull.Value)
				this.invAggIsDecomposedBy = ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>((int)row["IsDecomposedBy"], false);
			if (row["Decomposes"] != DBNull.Value)
				this.invAggDecomposes = ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>((int)row["Decomposes"], false);
			if (row["HasAssociations"] != DBNull.Value)
				this.invAggHasAssociations = ObjectStore.Get<EdmAggregate<IfcRelAssociates>>((int)row["HasAssociations"], false);
		}
	}
}
