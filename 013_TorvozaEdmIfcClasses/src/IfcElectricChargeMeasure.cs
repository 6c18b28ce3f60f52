/*
 * Wraps a nullable decimal as an IfcDerivedMeasureValue and ISelectBoth, with implicit conversions
 * to and from decimal?. A default instance holds null, and ToString turns that null into an empty
 * string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcElectricChargeMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcElectricChargeMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcElectricChargeMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcElectricChargeMeasure(decimal? netValue)
        {
            return new IfcElectricChargeMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
