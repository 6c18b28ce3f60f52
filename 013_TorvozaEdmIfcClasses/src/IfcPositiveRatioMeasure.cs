/*
 * Holds an optional ratio and can stand in both the measure and size select interfaces it
 * implements.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcPositiveRatioMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect
    {
        private decimal? value;

        public IfcPositiveRatioMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcPositiveRatioMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcPositiveRatioMeasure(decimal? netValue)
        {
            // The value is stored as passed in, so 0.75m yields a wrapper that converts back to
            // 0.75m.
            return new IfcPositiveRatioMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
