using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// String wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcLabel : IfcSimpleValue, ISelectValueType
    {
        private string value;

        public IfcLabel(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcLabel ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcLabel(string netValue)
        {
            return new IfcLabel(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
