/*
 * Stores a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, and converts implicitly
 * to and from decimal? in both directions. Null is the default value, and ToString prints it as an
 * empty string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcAngularVelocityMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcAngularVelocityMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcAngularVelocityMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcAngularVelocityMeasure(decimal? netValue)
        {
            return new IfcAngularVelocityMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
