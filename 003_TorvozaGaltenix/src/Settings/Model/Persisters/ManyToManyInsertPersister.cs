/*
 * Adds one link-table row for each value in the row's current multi-select list. Both the key and
 * the values come from Values.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ManyToManyInsertPersister : BaseManyToManyPersister
    {
        public ManyToManyInsertPersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
			: base(mapping, key, value)
        {
        }

        public override bool Persist(SettingsRow row)
        {
            // For example, "x,y" becomes two inserts, (key, "x") and (key, "y"). Blank entries are
            // skipped.
            var newValues = this.ExtractFrom(row.Values, this.ValueColumn).Split(SEPARATOR).ToList();
            string keyValue = this.ExtractFrom(row.Values, this.KeyColumn);

            // An empty key, such as a new row with no key yet, ends the call with success and
            // nothing inserted.
            if (string.IsNullOrWhiteSpace(keyValue))
            {
                return true;
            }

            foreach (var newValue in newValues.Where(x => !string.IsNullOrWhiteSpace(x)))
            {

                var sql = string.Format("INSERT INTO {0}({1}, {2}) VALUES(?,?)", this.ValueColumn.TableName,
                    this.ValueColumn.KeyColumnName, this.ValueColumn.ColumnName);

                var parameters = new List<object>
                                     {
                                         keyValue,
                                         newValue
                                     };

                // Returns false at the first failed insert, leaving the earlier inserts in place.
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
