/*
 * Wraps a nullable int, with no interfaces, and converts implicitly to and from int?. A default
 * instance holds null, and ToString prints that null as an empty string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcDimensionCount
    {
        private int? value;

        public IfcDimensionCount(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcDimensionCount ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcDimensionCount(int? netValue)
        {
            return new IfcDimensionCount(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
