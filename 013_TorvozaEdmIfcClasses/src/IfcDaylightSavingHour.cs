/*
 * Holds a nullable int, with no interfaces, and converts implicitly in both directions with int?.
 * A default instance carries null, and ToString, through Convert.ToString, prints that null as an
 * empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcDaylightSavingHour
    {
        private int? value;

        public IfcDaylightSavingHour(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcDaylightSavingHour ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcDaylightSavingHour(int? netValue)
        {
            return new IfcDaylightSavingHour(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
