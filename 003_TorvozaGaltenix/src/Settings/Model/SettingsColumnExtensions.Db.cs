using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model
{
    public static partial class SettingsColumnExtensions
    {
        /// <summary>
        /// Reads of one table for column value lists and defaults, e.g.
        /// FromTable(connection, "currency").Column("name") (with `using static`; an extension
        /// method is not imported that way, so the extension form is in SettingsConnectionExtensions).
        /// </summary>
        public static TableValues FromTable(cSQLConnection connection, string tableName)
        {
            return new TableValues(connection, tableName);
        }

        public class TableValues
        {
            private readonly cSQLConnection connection;
            private readonly string tableName;

            public TableValues(cSQLConnection connection, string tableName)
            {
                this.connection = connection;
                this.tableName = tableName;
            }

            /// <summary>
            /// All values of the column in their order, read each time the function runs; NULL
            /// gives an empty string.
            /// </summary>
            public Func<IEnumerable<string>> Column(string columnName)
            {
                return () =>
                {
                    var values = new List<string>();
                    using (var query = SQLQuery.ExecuteQuery(connection,
                        string.Format("SELECT {0} FROM {1} ORDER BY {0}", columnName, tableName), null, false))
                    {
                        while (!query.EOF)
                        {
                            var value = query.FieldGetObject(1);
                            values.Add(value == null || value is DBNull ? string.Empty : value.ToString());
                            query.Skip();
                        }
                    }
                    return values;
                };
            }

            /// <summary>
            /// The column's current maximum, null for an empty table.
            /// </summary>
            public Func<object> Max(string columnName)
            {
                return () =>
                {
                    using (var query = SQLQuery.ExecuteQuery(connection,
                        string.Format("SELECT max({0}) FROM {1}", columnName, tableName), null, false))
                    {
                        if (query.EOF)
                        {
                            return null;
                        }
                        var value = query.FieldGetObject(1);
                        return value is DBNull ? null : value;
                    }
                };
            }
        }
    }

    public static class SettingsConnectionExtensions
    {
        /// <summary>connection.FromTable("currency").Column("name"): see SettingsColumnExtensions.FromTable.</summary>
        public static SettingsColumnExtensions.TableValues FromTable(this cSQLConnection connection, string tableName)
        {
            return SettingsColumnExtensions.FromTable(connection, tableName);
        }
    }
}
