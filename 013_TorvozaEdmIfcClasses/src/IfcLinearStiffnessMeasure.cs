/*
 * Keeps one optional linear stiffness figure in its own struct type, so it can be passed wherever
 * the derived-measure select interfaces it implements are expected.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcLinearStiffnessMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        /// <summary>
        /// A default instance leaves this null, so it converts back to null rather than zero.
        /// </summary>
        private decimal? value;

        public IfcLinearStiffnessMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcLinearStiffnessMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcLinearStiffnessMeasure(decimal? netValue)
        {
            return new IfcLinearStiffnessMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
