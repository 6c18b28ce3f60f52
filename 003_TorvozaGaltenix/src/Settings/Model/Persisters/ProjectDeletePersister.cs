/*
 * Deletes one settings row that belongs to a given project. It matches the row's original key
 * values and the project id held by the persister.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ProjectDeletePersister : IPersister
    {
        private readonly SettingsTable mapping;
        private readonly string projectId;

        public ProjectDeletePersister(SettingsTable mapping, string projectId)
        {
            this.mapping = mapping;
            this.projectId = projectId;
        }

        public bool Persist(SettingsRow row)
        {
            // Example: key column id gives "DELETE FROM t WHERE id = ? AND project_id = ?". With
            // no key column, Aggregate throws InvalidOperationException.
            var sql = string.Format("DELETE FROM {0} WHERE {1} AND project_id = ?", mapping.TableName,
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Where(x => x.IsA<KeySettingsColumn>()).Select(x => x.ColumnName + " = ?").Aggregate((x1, x2) => x1 + " AND " + x2));

            var parameters = new List<object>();
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (column.IsA<KeySettingsColumn>() && !column.IsA<MultiSelectSettingsColumn>())
                {
                    // Keys come from OriginalValues, so the row is found even if its key was
                    // edited.
                    var value = row.OriginalValues.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }
            // The project id is added last, to match the trailing project_id placeholder.
            parameters.Add(this.projectId);

            return SQLQuery.ExecuteNoneQuery(mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
        }
    }
}
