using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// String wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcIdentifier : IfcSimpleValue, ISelectValueType
    {
        private string value;

        public IfcIdentifier(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcIdentifier ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcIdentifier(string netValue)
        {
            return new IfcIdentifier(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
