/*
 * Inserts a settings row tagged with the project id given to the constructor. Every column except
 * multi-select ones is written from the row's Values. Unlike DefaultInsertPersister, no-insert
 * columns are included and no generated key is read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ProjectInsertPersister : IPersister
    {
        private SettingsTable mapping;
        private string projectId;

        public ProjectInsertPersister(SettingsTable mapping, string projectId)
        {
            this.mapping = mapping;
            this.projectId = projectId;
        }

        public bool Persist(SettingsRow row)
        {
            // Example: columns [id, name] give "INSERT INTO t(id,name, project_id) VALUES (?,?,
            // ?)".
            var sql = string.Format("INSERT INTO {0}({1}, project_id) VALUES ({2}, ?)", mapping.TableName,
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => x.ColumnName).Aggregate((x1, x2) => x1 + "," + x2),
                mapping.Columns.Where(x => !x.IsA<MultiSelectSettingsColumn>()).Select(x => "?").Aggregate((x1, x2) => x1 + "," + x2));

            var parameters = new List<object>();
            // Parameters follow column order, matching the placeholders.
            for (var i = 0; i < mapping.Columns.Count(); i++)
            {
                var column = mapping.Columns.ElementAt(i);
                if (!column.IsA<MultiSelectSettingsColumn>())
                {
                    var value = row.Values.ElementAt(i);
                    PersistensCommon.SetParameter(column, parameters, value);
                }
            }
            // The project id fills the last placeholder.
            parameters.Add(this.projectId);

            return SQLQuery.ExecuteNoneQuery(mapping.Connection, sql, parameters.ToArray(), traceEnabled: false);
        }
    }
}
