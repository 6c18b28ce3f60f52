/*
 * Wraps a nullable decimal as an IfcMeasureValue and ISelectBoth, with implicit conversions both
 * ways with decimal?. A default instance holds null, and ToString prints that as an empty string
 * through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcCountMeasure : IfcMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcCountMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcCountMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcCountMeasure(decimal? netValue)
        {
            return new IfcCountMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
