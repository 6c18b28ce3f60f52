/*
 * Wraps a nullable int, implementing no interfaces, and converts implicitly to and from int?. A
 * default instance holds null, and ToString prints that null as an empty string through
 * Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcDayInMonthNumber
    {
        private int? value;

        public IfcDayInMonthNumber(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcDayInMonthNumber ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcDayInMonthNumber(int? netValue)
        {
            return new IfcDayInMonthNumber(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
