using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model
{
    /// <summary>
    /// A database table shown on a settings page: its columns, an optional WHERE clause (with the
    /// WHERE keyword) and ORDER BY list. Read gives its rows as text (numbers in the current culture, which the persisters parse); multi-select columns are read
    /// from their link tables as comma-separated lists.
    /// </summary>
    public class SettingsTable
    {
        private readonly string whereCondition;
        private readonly string ordering;

        public SettingsTable(cSQLConnection connection, string tableName, IEnumerable<ISettingsColumn> columns,
            string whereCondition = null, string ordering = null)
        {
            Connection = connection;
            TableName = tableName;
            Columns = columns.ToList();
            this.whereCondition = whereCondition;
            this.ordering = ordering;
        }

        public cSQLConnection Connection { get; private set; }

        public string TableName { get; private set; }

        public IEnumerable<ISettingsColumn> Columns { get; private set; }

        /// <summary>
        /// Rows in the given ordering, else by the position column, else by the first column.
        /// </summary>
        public IEnumerable<SettingsRow> Read()
        {
            var key = Columns.FirstOrDefault(x => x.IsA<KeySettingsColumn>() && !x.IsA<MultiSelectSettingsColumn>());
            var select = Columns.Select(x =>
            {
                if (!x.IsA<MultiSelectSettingsColumn>())
                {
                    return TableName + "." + x.ColumnName;
                }
                var multi = ((SettingsColumnDecorator)x).As<MultiSelectSettingsColumn>();
                return string.Format("(SELECT string_agg(m.{0}::text, ',' ORDER BY m.{0}) FROM {1} m WHERE m.{2} = {3}.{4})",
                    multi.ColumnName, multi.TableName, multi.KeyColumnName, TableName, key.ColumnName);
            }).Aggregate((x1, x2) => x1 + ", " + x2);

            var order = ordering ??
                        (Columns.FirstOrDefault(x => x.IsA<PositionSettingsColumn>()) ?? Columns.First()).ColumnName;

            var sql = string.Format("SELECT {0} FROM {1} {2} ORDER BY {3}", select, TableName, whereCondition ?? string.Empty, order);

            var rows = new List<SettingsRow>();
            using (var query = SQLQuery.ExecuteQuery(Connection, sql, null, false))
            {
                if (!query.Success)
                {
                    throw new InvalidOperationException(query.Error != null ? query.Error.Message : sql);
                }
                while (!query.EOF)
                {
                    var values = new List<string>();
                    for (var i = 1; i <= Columns.Count(); i++)
                    {
                        var value = query.FieldGetObject(i);
                        values.Add(value == null || value is DBNull ? string.Empty : Convert.ToString(value));
                    }
                    rows.Add(new SettingsRow(values, SettingsRowState.Default));
                    query.Skip();
                }
            }
            return rows;
        }
    }
}
