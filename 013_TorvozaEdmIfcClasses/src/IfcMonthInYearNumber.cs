using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable int wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcMonthInYearNumber
    {
        private int? value;

        public IfcMonthInYearNumber(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcMonthInYearNumber ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcMonthInYearNumber(int? netValue)
        {
            return new IfcMonthInYearNumber(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
