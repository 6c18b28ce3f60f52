/*
 * Deletes one row of the mapped table with a DELETE that has one "column = ?" test per key column
 * that is not multi-select. The parameters come from the row's original values, in the same column
 * order, so a row whose key was edited is still found by its stored key.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    /// <summary>
    /// Deletes one row, found by the original values of its key columns.
    /// </summary>
    public class DefaultDeletePersister : IPersister
    {
        private readonly SettingsTable mapping;

        public DefaultDeletePersister(SettingsTable mapping)
        {
            this.mapping = mapping;
        }

        public virtual bool Persist(SettingsRow row)
        {
            // Aggregate has no seed, so the table needs at least one such key column; with none it
            // throws.
            var sql = string.Format("DELETE FROM {0} WHERE {1}", mapping.TableName,
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            var parameters = new List<object>();
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>() && column.IsA<KeySettingsColumn>())
                {
                    PersistensCommon.SetParameter(column, parameters, row.OriginalValues.ElementAt(i));
                }
            }

            return SQLQuery.ExecuteNoneQuery(mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
        }
    }
}
