using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Nullable int wrapper for this IFC type. Implicit conversions pass null through unchanged.
    /// </summary>
    public struct IfcTimeStamp
    {
        private int? value;

        public IfcTimeStamp(int? value)
        {
            this.value = value;
        }

        public static implicit operator int?(IfcTimeStamp ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcTimeStamp(int? netValue)
        {
            return new IfcTimeStamp(netValue);
        }

        public override string ToString()
        {
            // A null value gives an empty string.
            return Convert.ToString(this.value);
        }
    }
}
