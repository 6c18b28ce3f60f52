/*
 * Wraps a nullable decimal as an IfcDerivedMeasureValue and ISelectBoth, with implicit conversions
 * to and from decimal?. A default instance holds null, and ToString goes through Convert.ToString,
 * so null prints as an empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcAbsorbedDoseMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcAbsorbedDoseMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcAbsorbedDoseMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcAbsorbedDoseMeasure(decimal? netValue)
        {
            return new IfcAbsorbedDoseMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
