/*
 * Holds a nullable decimal behind IfcMeasureValue and ISelectBoth, with implicit conversions to
 * and from decimal?. A default instance carries null, and ToString, through Convert.ToString,
 * renders that null as an empty string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcContextDependentMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcContextDependentMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcContextDependentMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcContextDependentMeasure(decimal? netValue)
        {
            return new IfcContextDependentMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
