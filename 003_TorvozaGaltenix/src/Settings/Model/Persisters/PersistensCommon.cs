using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class PersistensCommon
    {
        /// <summary>
        /// Decimal and double columns are parsed so the database gets numbers; an empty or
        /// non-numeric string throws instead of returning false.
        /// </summary>
        public static void SetParameter(ISettingsColumn column, List<object> parameters, string value)
        {
            switch (column.DataType)
            {
                case DbType.Decimal:
                    parameters.Add(Decimal.Parse(value));
                    break;
                case DbType.Double:
                    parameters.Add(Double.Parse(value));
                    break;
                default:
                    parameters.Add(value);
                    break;
            }
        }
    }
}
