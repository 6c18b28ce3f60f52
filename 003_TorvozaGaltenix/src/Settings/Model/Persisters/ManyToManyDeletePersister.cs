/*
 * Deletes one link-table row for each value the row's multi-select column originally held. Both
 * the key and the values come from OriginalValues.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ManyToManyDeletePersister : BaseManyToManyPersister
    {
        public ManyToManyDeletePersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
			: base(mapping, key, value)
        {
        }

        public override bool Persist(SettingsRow row)
        {
            // The stored multi-select value is a comma-joined list. For example, "a,,b" splits
            // into "a", "", "b", and the empty entry is skipped below.
            var oldValues = this.ExtractFrom(row.OriginalValues, this.ValueColumn).Split(SEPARATOR).ToList();
            string keyValue = this.ExtractFrom(row.OriginalValues, this.KeyColumn);

            // With no key there is nothing to match, so the call counts as success without
            // touching the database.
            if (string.IsNullOrWhiteSpace(keyValue))
            {
                return true;
            }

            foreach (var oldValue in oldValues.Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                // Link-table name and column names come from the multi-select column, not from
                // Mapping.TableName.
                var sql = string.Format("DELETE FROM {0} WHERE {1} = ? AND {2} = ?", this.ValueColumn.TableName,
                                  this.ValueColumn.KeyColumnName, this.ValueColumn.ColumnName);

                var parameters = new List<object>
                                     {
                                         keyValue,
                                         oldValue
                                     };

                // Stops at the first failed delete and returns false, so earlier deletes in this
                // loop stay done.
                bool result = SQLQuery.ExecuteNoneQuery(Mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
                if (!result)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
