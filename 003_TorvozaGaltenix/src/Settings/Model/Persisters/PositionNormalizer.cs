/*
 * Keeps a table's position column numbered 1, 2, 3 ... in position order. It first reads the
 * positions to check whether they already form that sequence, and only rewrites them with a
 * row_number update when they do not. An optional extra WHERE condition limits both the check and
 * the rewrite to a subset of rows.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class PositionNormalizer
    {
        private SettingsTable mapping;
        private ISettingsColumn positionColumn;
        private IEnumerable<ISettingsColumn> keyColumns;
        private string extraWhereCondition;

        public PositionNormalizer(SettingsTable mapping, string extraWhereCondition = null)
        {
            this.mapping = mapping;
            // First throws InvalidOperationException if the table has no position column.
            this.positionColumn = mapping.Columns.First(x => x.IsA<PositionSettingsColumn>());
            this.keyColumns = mapping.Columns.Where(x => x.IsA<KeySettingsColumn>()).ToList();
            this.extraWhereCondition = extraWhereCondition;
        }

        /// <summary>
        /// Skips the update when numbering is already correct, and returns true in that case.
        /// </summary>
        public bool Normalize() {
            return !IsNonNormalized() || DoNormalize();
        }

        private bool IsNonNormalized()
        {
            // Example: positions read in order as 1, 2, 4. The third row has 4, not 3, so the
            // table needs normalizing. An empty result gives false.
            string sql = string.Format(
                "SELECT {0}, row_number() OVER() as number FROM {1} {2} ORDER BY {0}",
                this.positionColumn.ColumnName,
                this.mapping.TableName,
                (this.extraWhereCondition != null) ? " WHERE " + this.extraWhereCondition : string.Empty);
            using (SQLQuery sqlQuery = SQLQuery.ExecuteQuery(mapping.Connection, sql, (object[]) null,
                traceEnabled: false))
            {
                int count = 1;
                while (!sqlQuery.EOF)
                {
                    if (sqlQuery.FieldGetIntByName(this.positionColumn.ColumnName) != count)
                    {
                        return true;
                    }
                    count++;
                    sqlQuery.Skip(1);
                }
            }
            return false;
        }

        private bool DoNormalize()
        {
            // The subselect numbers rows by current position, and the outer UPDATE matches each
            // table row to its number through all key columns. With no key column, Aggregate
            // throws.
            string sql = string.Format("UPDATE {0} " +
                                       "SET {1} = subselect.rownumber " +
                                       "FROM (SELECT {2}, row_number() OVER(order by {1}) AS rownumber " +
                                            "FROM {0}{4}) as subselect " +
                                       "WHERE {3}{5}",
                                       this.mapping.TableName,
                                       this.positionColumn.ColumnName,
                                       this.keyColumns.Select(x => x.ColumnName).Aggregate((s, x) => s + "," + x),
                                       this.keyColumns.Select(x => this.mapping.TableName + "." + x.ColumnName + " = subselect." + x.ColumnName).Aggregate((s, x) => s + " AND " + x),
                                       (this.extraWhereCondition != null) ? " WHERE " + this.extraWhereCondition : string.Empty,
                                       (this.extraWhereCondition != null) ? string.Format(" AND {0}.", this.mapping.TableName) + this.extraWhereCondition : string.Empty
                                       );
            return SQLQuery.ExecuteNoneQuery(this.mapping.Connection, sql, (object[]) null, traceEnabled: false);
        }
    }
}
