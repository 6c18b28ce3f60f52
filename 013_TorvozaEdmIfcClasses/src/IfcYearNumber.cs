using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable int wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcYearNumber
    {
        private int? value;

        public IfcYearNumber(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcYearNumber ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcYearNumber(int? netValue)
        {
            return new IfcYearNumber(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
