/*
 * Holds a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, with implicit
 * conversions both ways with decimal?. A default instance carries null, and ToString renders that
 * null as an empty string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcDoseEquivalentMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcDoseEquivalentMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcDoseEquivalentMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcDoseEquivalentMeasure(decimal? netValue)
        {
            return new IfcDoseEquivalentMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
