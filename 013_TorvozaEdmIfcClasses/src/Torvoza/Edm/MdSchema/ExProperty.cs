using System;

namespace Torvoza.Edm.MdSchema
{
    /// <summary>
    /// One extended property value of an IFC entity with its unit type, name and prefix (null for
    /// plain attributes).
    /// </summary>
    public class ExProperty
    {
        public ExProperty(object value, string unitType, string unitName, string unitPrefix)
        {
            // DBNull from a result table counts as no value.
            this.Value = value == DBNull.Value ? null : value;
            this.UnitType = unitType;
            this.UnitName = unitName;
            this.UnitPrefix = unitPrefix;
        }

        public object Value { get; private set; }
        public string UnitType { get; private set; }
        public string UnitName { get; private set; }
        public string UnitPrefix { get; private set; }

        public override string ToString()
        {
            return Convert.ToString(this.Value);
        }
    }
}
