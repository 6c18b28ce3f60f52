/*
 * Wraps a nullable decimal as an IfcMeasureValue and ISelectBoth, with implicit conversions both
 * ways with decimal?. A default instance holds null, and ToString prints that as an empty string
 * through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcAreaMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcAreaMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcAreaMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcAreaMeasure(decimal? netValue)
        {
            return new IfcAreaMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
