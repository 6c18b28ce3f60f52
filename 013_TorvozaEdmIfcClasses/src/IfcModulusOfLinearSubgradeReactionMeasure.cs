/*
 * Wraps an optional linear subgrade reaction modulus in its own type, so it can travel as a
 * derived measure value.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcModulusOfLinearSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcModulusOfLinearSubgradeReactionMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcModulusOfLinearSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        /// <summary>
        /// A plain decimal such as 2.5m also converts here: it is first lifted to decimal? and then
        /// passed through this operator.
        /// </summary>
        public static implicit operator IfcModulusOfLinearSubgradeReactionMeasure(decimal? netValue)
        {
            return new IfcModulusOfLinearSubgradeReactionMeasure(netValue);
        }

        public override string ToString()
        {
            // A null value prints as an empty string.
            return Convert.ToString(this.value);
        }
    }
}
