using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcPlaneAngleMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcPlaneAngleMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcPlaneAngleMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcPlaneAngleMeasure(decimal? netValue)
        {
            return new IfcPlaneAngleMeasure(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
