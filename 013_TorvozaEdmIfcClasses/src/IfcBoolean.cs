/*
 * Wraps a nullable Boolean as an IfcSimpleValue and ISelectValueType, with implicit conversions
 * both ways with Boolean?. A default instance holds null, and ToString prints that as an empty
 * string.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcBoolean : IfcSimpleValue, ISelectValueType
    {
        private Boolean? value;

        public IfcBoolean(Boolean? value)
        {
            this.value = value;
        }

        public static implicit operator Boolean?(IfcBoolean ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcBoolean(Boolean? netValue)
        {
            return new IfcBoolean(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
