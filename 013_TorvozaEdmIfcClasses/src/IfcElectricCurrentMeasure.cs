/*
 * Wraps a nullable decimal as an IfcMeasureValue and ISelectBoth, with implicit conversions to and
 * from decimal?. A default instance holds null, and ToString prints that null as an empty string
 * through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcElectricCurrentMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcElectricCurrentMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcElectricCurrentMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcElectricCurrentMeasure(decimal? netValue)
        {
            return new IfcElectricCurrentMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
