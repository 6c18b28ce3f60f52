/*
 * Updates a settings row inside one project. It writes every non-multi-select column from Values,
 * and limits the WHERE to the original key values plus the project id given at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ProjectUpdatePersister : IPersister
    {
        private SettingsTable mapping;
        private string projectId;

        public ProjectUpdatePersister(SettingsTable mapping, string projectId)
        {
            this.mapping = mapping;
            this.projectId = projectId;
        }

        public bool Persist(SettingsRow row)
        {
            // Example: columns [id (key), name] give "UPDATE t SET id = ?, name = ? WHERE id = ?
            // AND project_id = ?". With no key column, Aggregate throws.
            var sql = string.Format("UPDATE {0} SET {1} WHERE {2} AND project_id = ?", mapping.TableName,
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + ", " + x2),
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            var parameters = new List<object>();
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>())
                {
                    var value = row.Values.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }

            // The WHERE key values come from OriginalValues, so an edited key still finds the
            // stored row.
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>() && column.IsA<KeySettingsColumn>())
                {
                    var value = row.OriginalValues.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }
            // The project id is the final parameter, after the SET and key values, to match the
            // SQL order.
            parameters.Add(this.projectId);

            return SQLQuery.ExecuteNoneQuery(mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
        }
    }
}
