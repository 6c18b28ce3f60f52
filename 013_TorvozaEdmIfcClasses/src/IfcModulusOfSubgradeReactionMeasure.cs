/*
 * Gives an optional subgrade reaction modulus its own type, usable wherever a derived measure
 * value is accepted.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcModulusOfSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcModulusOfSubgradeReactionMeasure(decimal? value)
        {
            // The value is kept exactly as given, including zero, negatives or null.
            this.value = value;
        }

        public static implicit operator decimal?(IfcModulusOfSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcModulusOfSubgradeReactionMeasure(decimal? netValue)
        {
            return new IfcModulusOfSubgradeReactionMeasure(netValue);
        }

        public override string ToString()
        {
            // Formatting follows the current culture, and null yields an empty string.
            return Convert.ToString(this.value);
        }
    }
}
