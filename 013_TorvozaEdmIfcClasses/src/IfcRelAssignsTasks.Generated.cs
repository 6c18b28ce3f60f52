/*
 * Task assignment that reads the optional TimeForTask id after the IfcRelAssignsToControl columns
 * and resolves it through ObjectStore as an IfcScheduleTimeControl; a DBNull column leaves
 * TimeForTask null.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: IfcRelAssignsToControl

	public class IfcRelAssignsTasks : IfcRelAssignsToControl
	{
		private IfcScheduleTimeControl refTimeForTask;
		public IfcScheduleTimeControl TimeForTask { get { return this.refTimeForTask == null ? null : ObjectStore.Get<IfcScheduleTimeControl>(this.refTimeForTask); } }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			base.LoadValues(row); // load values of supertype first

			if (row["TimeForTask"] != DBNull.Value)
				this.refTimeForTask = ObjectStore.Get<IfcScheduleTimeControl>((int)row["TimeForTask"], false);
		}
	}
}
