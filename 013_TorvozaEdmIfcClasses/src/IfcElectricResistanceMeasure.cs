/*
 * Stores a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, and converts implicitly
 * in both directions with decimal?. A default instance carries null, and ToString, through
 * Convert.ToString, prints that null as an empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcElectricResistanceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcElectricResistanceMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcElectricResistanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcElectricResistanceMeasure(decimal? netValue)
        {
            return new IfcElectricResistanceMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
