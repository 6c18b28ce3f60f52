using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// String wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcGloballyUniqueId
    {
        private string value;

        public IfcGloballyUniqueId(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcGloballyUniqueId ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcGloballyUniqueId(string netValue)
        {
            return new IfcGloballyUniqueId(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
