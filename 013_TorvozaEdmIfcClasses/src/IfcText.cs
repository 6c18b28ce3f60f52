using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// String wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcText : IfcSimpleValue, ISelectValueType
    {
        private string value;

        public IfcText(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcText ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcText(string netValue)
        {
            return new IfcText(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
