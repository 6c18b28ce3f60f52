/*
 * Holds a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, converting implicitly
 * both ways with decimal?. A default or unset instance carries null, and ToString, through
 * Convert.ToString, renders that null as an empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcElectricConductanceMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcElectricConductanceMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcElectricConductanceMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcElectricConductanceMeasure(decimal? netValue)
        {
            return new IfcElectricConductanceMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
