/*
 * Loads schedule timing data for a control: durations, floats, a nullable critical flag and a
 * completion ratio, plus a link to task-assignment relations. Each decimal column is read as
 * decimal? and converted to its measure type. IsCritical stays null when its column is DBNull.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcScheduleTimeControl : IfcControl
	{
		public IfcTimeMeasure ScheduleDuration { get; private set; }
		public IfcTimeMeasure ActualDuration { get; private set; }
		public IfcTimeMeasure RemainingTime { get; private set; }
		public IfcTimeMeasure FreeFloat { get; private set; }
		public IfcTimeMeasure TotalFloat { get; private set; }
		public bool? IsCritical { get; private set; }
		public IfcTimeMeasure StartFloat { get; private set; }
		public IfcTimeMeasure FinishFloat { get; private set; }
		public IfcPositiveRatioMeasure Completion { get; private set; }
		private EdmAggregate<IfcRelAssignsTasks> invAggRefScheduleTimeControlAssigned;
		/// <summary>
		/// Exposes a single relation even though the stored value is a collection. The getter
		/// resolves the collection through ObjectStore and returns its first element, or null when
		/// the column was DBNull or the collection is empty.
		/// </summary>
		public IfcRelAssignsTasks ScheduleTimeControlAssigned
		{
			get
			{
				var ins = invAggRefScheduleTimeControlAssigned;
				if (ins == null)
				{
					return null;
				}
				var res = base.ObjectStore.Get<EdmAggregate<IfcRelAssignsTasks>>(ins);
				if (res.Count > 0)
				{
					return res[0];
				}
				return null;
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			ScheduleDuration = (IfcTimeMeasure)row.Field<decimal?>("ScheduleDuration");
			ActualDuration = (IfcTimeMeasure)row.Field<decimal?>("ActualDuration");
			RemainingTime = (IfcTimeMeasure)row.Field<decimal?>("RemainingTime");
			FreeFloat = (IfcTimeMeasure)row.Field<decimal?>("FreeFloat");
			TotalFloat = (IfcTimeMeasure)row.Field<decimal?>("TotalFloat");
			IsCritical = row.Field<bool?>("IsCritical");
			StartFloat = (IfcTimeMeasure)row.Field<decimal?>("StartFloat");
			FinishFloat = (IfcTimeMeasure)row.Field<decimal?>("FinishFloat");
			Completion = (IfcPositiveRatioMeasure)row.Field<decimal?>("Completion");
			if (row["ScheduleTimeControlAssigned"] != DBNull.Value)
			{
				invAggRefScheduleTimeControlAssigned = ObjectStore.Get<EdmAggregate<IfcRelAssignsTasks>>((int)row["ScheduleTimeControlAssigned"], false);
			}
		}
	}
}
