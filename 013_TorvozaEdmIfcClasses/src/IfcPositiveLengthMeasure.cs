/*
 * Holds an optional length and, through the size-select interface, can also be used where a size
 * value is expected.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcPositiveLengthMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect
    {
        private decimal? value;

        public IfcPositiveLengthMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcPositiveLengthMeasure ifcValue)
        {
            // Hands back the stored nullable directly, so a wrapper built from null gives null,
            // not 0.
            return ifcValue.value;
        }

        public static implicit operator IfcPositiveLengthMeasure(decimal? netValue)
        {
            return new IfcPositiveLengthMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
