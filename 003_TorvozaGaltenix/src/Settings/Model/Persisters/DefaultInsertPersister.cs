/*
 * Inserts a settings row into its mapped table and copies database-generated keys back into the
 * row. Multi-select columns and no-insert columns are left out of the INSERT. Key columns that are
 * also no-insert come back through a RETURNING clause and are written into both Values and
 * OriginalValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class DefaultInsertPersister : IPersister
    {
        private readonly SettingsTable mapping;

        public DefaultInsertPersister(SettingsTable mapping)
        {
            this.mapping = mapping;
        }

        public virtual bool Persist(SettingsRow row)
        {
            // The column list and the "?" list use the same filter, so their counts match.
            // Aggregate throws InvalidOperationException if every column is filtered out.
            var sql = string.Format("INSERT INTO {0}({1}) VALUES ({2})", mapping.TableName,
                mapping.Columns.Where (x => !x.IsA<MultiSelectSettingsColumn>()
                    && !x.IsA<NoInsertSettingsColumn>()).Select(x => x.ColumnName).Aggregate((x1, x2) => x1 + "," + x2),
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()
					&& !x.IsA<NoInsertSettingsColumn>()).Select(x => "?").Aggregate((x1, x2) => x1 + "," + x2));
            var parameters = new List<object>();

            // Parameters are added in column order with the same filter as the SQL, so each value
            // lines up with its placeholder.
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>() && !column.IsA<NoInsertSettingsColumn>())
                {
                    var value = row.Values.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }

            // Example: columns [id (key, no-insert), name, tags (multi-select)] give "INSERT INTO
            // t(name) VALUES (?) RETURNING id".
            var keys =
                mapping.Columns.Where(x => x.IsA<NoInsertSettingsColumn>() && x.IsA<KeySettingsColumn>()).ToList();
            if (keys.Any())
            {                
                sql += " RETURNING " + keys.Select(x => x.ColumnName).Aggregate((x1, x2) => x1 + "," + x2);
            }

            // columnIndex counts through the RETURNING fields in the same column order that built
            // that list.
            var columnIndex = 1;
            var query = SQLQuery.ExecuteQuery(mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
            if (!query.Success)
            {
                return false;
            }

            if (!query.EOF)
            {
                for (var i = 0; i < mapping.Columns.Count(); i++)
                {
                    var column = mapping.Columns.ElementAt(i);
                    if (column.IsA<NoInsertSettingsColumn>() && column.IsA<KeySettingsColumn>())
                    {
                        row.Values[i] = query.FieldGet(columnIndex).ToString();
                        // OriginalValues gets the key too, because update and delete persisters
                        // find the database row by the key held in OriginalValues.
                        row.OriginalValues[i] = query.FieldGet(columnIndex).ToString();
                        columnIndex++;
                    }
                }
            }

            return true;
        }
    }
}
