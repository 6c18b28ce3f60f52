using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcTimeMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcTimeMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcTimeMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcTimeMeasure(decimal? netValue)
        {
            return new IfcTimeMeasure(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
