using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcLengthMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect
    {
        private decimal? value;

        public IfcLengthMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcLengthMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcLengthMeasure(decimal? netValue)
        {
            return new IfcLengthMeasure(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
