/*
 * Wraps a nullable decimal as an IfcDerivedMeasureValue and ISelectBoth, with implicit conversions
 * to and from decimal?. A default instance holds null, and ToString prints that null as an empty
 * string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcDynamicViscosityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcDynamicViscosityMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcDynamicViscosityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcDynamicViscosityMeasure(decimal? netValue)
        {
            return new IfcDynamicViscosityMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
