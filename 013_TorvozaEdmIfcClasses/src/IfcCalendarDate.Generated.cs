/*
 * Reads day, month and year integers from a data row into their number types; as a direct
 * EdmInstance subtype it has no supertype columns to load first and calls no base LoadValues.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
	// supertypes: EdmInstance

	public class IfcCalendarDate : EdmInstance, IfcDateTimeSelect, IfcObjectReferenceSelect
	{
		public IfcDayInMonthNumber DayComponent { get; private set; }

		public IfcMonthInYearNumber MonthComponent { get; private set; }

		public IfcYearNumber YearComponent { get; private set; }

		protected override void LoadValues(global::System.Data.DataRow row)
		{
			this.DayComponent = (IfcDayInMonthNumber)row.Field<int?>("DayComponent");
			this.MonthComponent = (IfcMonthInYearNumber)row.Field<int?>("MonthComponent");
			this.YearComponent = (IfcYearNumber)row.Field<int?>("YearComponent");
		}
	}
}
