using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class PersistensCommon
    {
        /// <summary>
        /// Decimal and double columns are parsed so the database gets numbers; a non-numeric
        /// string throws instead of returning false. An empty value of a column that is not text
        /// is NULL, as SettingsTable.Read shows a NULL.
        /// </summary>
        public static void SetParameter(ISettingsColumn column, List<object> parameters, string value)
        {
            if (string.IsNullOrEmpty(value) && column.DataType != DbType.String)
            {
                parameters.Add(DBNull.Value);
                return;
            }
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
