/*
 * Wraps a nullable decimal as its own IFC measure type; the two implicit conversions let code
 * assign it to and from decimal? directly, null included.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcWarpingMomentMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// A default-constructed struct leaves this null.
        /// </summary>
        private decimal? value;

        public IfcWarpingMomentMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcWarpingMomentMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcWarpingMomentMeasure(decimal? netValue)
        {
            return new IfcWarpingMomentMeasure(netValue);
        }

        public override string ToString()
        {
            // A null value is boxed to null, so this returns an empty string instead of throwing.
            return Convert.ToString(this.value);
        }
    }
}
