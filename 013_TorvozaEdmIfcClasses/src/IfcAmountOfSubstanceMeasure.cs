/*
 * Wraps a nullable decimal as an IfcMeasureValue and ISelectBoth, with implicit conversions to and
 * from decimal?. A default instance holds null, and ToString, through Convert.ToString, turns that
 * null into an empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcAmountOfSubstanceMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcAmountOfSubstanceMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcAmountOfSubstanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcAmountOfSubstanceMeasure(decimal? netValue)
        {
            return new IfcAmountOfSubstanceMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
