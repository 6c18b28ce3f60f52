/*
 * Wraps an optional rotational subgrade reaction modulus so it is typed separately from other
 * decimal measures.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable decimal wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcModulusOfRotationalSubgradeReactionMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcModulusOfRotationalSubgradeReactionMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcModulusOfRotationalSubgradeReactionMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcModulusOfRotationalSubgradeReactionMeasure(decimal? netValue)
        {
            return new IfcModulusOfRotationalSubgradeReactionMeasure(netValue);
        }

        public override string ToString()
        {
            // Convert.ToString gets the nullable boxed, so null gives an empty string, and a
            // number is formatted with the current culture, for example 1.5 as "1,5" under a
            // comma-decimal culture.
            return Convert.ToString(this.value);
        }
    }
}
