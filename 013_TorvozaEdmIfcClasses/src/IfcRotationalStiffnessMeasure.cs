/*
 * Keeps an optional rotational stiffness figure in its own type, for use where derived measure
 * values are accepted.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcRotationalStiffnessMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// Null in a default instance, so default(IfcRotationalStiffnessMeasure) converts back to
        /// null.
        /// </summary>
        private decimal? value;

        public IfcRotationalStiffnessMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcRotationalStiffnessMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcRotationalStiffnessMeasure(decimal? netValue)
        {
            return new IfcRotationalStiffnessMeasure(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string here.
            return Convert.ToString(this.value);
        }
    }
}
