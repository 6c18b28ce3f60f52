/*
 * Holds a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, and converts implicitly
 * both ways with decimal?. An unset or default value is null, which ToString renders as an empty
 * string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcAccelerationMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcAccelerationMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcAccelerationMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcAccelerationMeasure(decimal? netValue)
        {
            return new IfcAccelerationMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
