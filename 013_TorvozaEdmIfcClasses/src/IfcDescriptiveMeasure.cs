/*
 * Wraps a string as an IfcMeasureValue, ISelectBoth, IfcSizeSelect and ISelectValueType, so one
 * value can stand in all four places. It converts implicitly to and from string, and ToString
 * hands the stored string back through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcDescriptiveMeasure : IfcMeasureValue, ISelectBoth, IfcSizeSelect, ISelectValueType
    {
        private string value;

        public IfcDescriptiveMeasure(string value)
        {
            this.value = value;
        }

        public static implicit operator string(IfcDescriptiveMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcDescriptiveMeasure(string netValue)
        {
            return new IfcDescriptiveMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
