/*
 * Updates one settings row in its mapped table, skipping multi-select columns. SET writes every
 * remaining column from the row's current Values, including key columns. WHERE matches the key
 * columns against OriginalValues, so a row whose key was edited is still found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class DefaultUpdatePersister : IPersister
    {
        private readonly SettingsTable mapping;

        public DefaultUpdatePersister(SettingsTable mapping)
        {
            this.mapping = mapping;
        }

        public virtual bool Persist(SettingsRow row)
        {
            // Example: columns [id (key), name] give "UPDATE t SET id = ?, name = ? WHERE id = ?".
            // With no key column, the WHERE Aggregate throws InvalidOperationException.
            var sql = string.Format("UPDATE {0} SET {1} WHERE {2}", mapping.TableName,
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + ", " + x2),
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            var parameters = new List<object>();
            // The SET parameters come first, then the WHERE parameters, matching the order of the
            // placeholders.
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>())
                {
                    var value = row.Values.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }

            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>() && column.IsA<KeySettingsColumn>())
                {
                    // Keys come from OriginalValues, the values the database row had when it was
                    // read.
                    var value = row.OriginalValues.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }

            return SQLQuery.ExecuteNoneQuery(mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
        }
    }
}
