/*
 * Stores a nullable decimal behind IfcDerivedMeasureValue and ISelectBoth, converting implicitly
 * both ways with decimal?. A default instance holds null, and ToString prints that as an empty
 * string through Convert.ToString.
 */
using System;

namespace Torvoza.Edm.IfcClasses
{
    public struct IfcCurvatureMeasure : IfcDerivedMeasureValue, ISelectBoth
    {
        private decimal? value;

        public IfcCurvatureMeasure(decimal? value)
        {
            this.value = value;
        }

        public static implicit operator decimal?(IfcCurvatureMeasure ifcValue)
        {
            return ifcValue.value;
        }

        public static implicit operator IfcCurvatureMeasure(decimal? netValue)
        {
            return new IfcCurvatureMeasure(netValue);
        }

        public override string ToString()
        {
            return Convert.ToString(this.value);
        }
    }
}
