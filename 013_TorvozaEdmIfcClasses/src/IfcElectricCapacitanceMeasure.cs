/*
 * Stores a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, and converts implicitly
 * in both directions with decimal?. The default value is null, and ToString, which goes through
 * Convert.ToString, prints that null as an empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcElectricCapacitanceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcElectricCapacitanceMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcElectricCapacitanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcElectricCapacitanceMeasure(decimal? netValue)
        {
            return new IfcElectricCapacitanceMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
