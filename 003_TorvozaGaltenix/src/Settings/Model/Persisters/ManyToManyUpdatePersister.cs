/*
 * Brings a multi-select link table in line with an edited row. It diffs the old and new value
 * lists, builds one row that carries only the key and those differences, and passes it to the
 * delete and insert persisters.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public class ManyToManyUpdatePersister : BaseManyToManyPersister
    {        
        public ManyToManyUpdatePersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
			: base(mapping, key, value)
        {
        }

        public override bool Persist(SettingsRow row)
        {
            // The key comes from OriginalValues and is used for both deletes and inserts.
            var key = this.ExtractFrom(row.OriginalValues, this.KeyColumn);
            var oldValues = this.ExtractFrom(row.OriginalValues, this.ValueColumn).Split(SEPARATOR);
            var newValues = this.ExtractFrom(row.Values, this.ValueColumn).Split(SEPARATOR);
            var keyIndex = Mapping.Columns.ToList().IndexOf(KeyColumn);
            var multiSelectIndex = Mapping.Columns.ToList().IndexOf(ValueColumn);

            // Example: old "a,b" and new "b,c" give deletes [a] and inserts [c]. Old "" and new
            // "a" give deletes [""], which the delete persister skips.
            var deletes = oldValues.Where(x => !newValues.Contains(x)).ToList();
            var inserts = newValues.Where(x => !oldValues.Contains(x)).ToList();

            var deletesString = deletes.Any() ? deletes.Aggregate((x1, x2) => x1 + "," + x2) : string.Empty;
            var insertsString = inserts.Any() ? inserts.Aggregate((x1, x2) => x1 + "," + x2) : string.Empty;

            var deleteValues = new List<string>();
            var insertValues = new List<string>();

            // Builds full-width rows so ExtractFrom can find the key and multi-select values at
            // their usual indexes. All other cells are empty.
            for (int i = 0; i < row.Values.Count(); i++)
            {
                if (i == keyIndex)
                {
                    deleteValues.Add(key);
                    insertValues.Add(key);
                }
                else if (i == multiSelectIndex)
                {
                    deleteValues.Add(deletesString);
                    insertValues.Add(insertsString);
                }
                else
                {
                    deleteValues.Add(string.Empty);
                    insertValues.Add(string.Empty);
                }
            }

            var deleteRow = new SettingsRow(deleteValues, SettingsRowState.Default);
            // The delete persister reads OriginalValues and the insert persister reads Values. The
            // row starts from deleteValues and is edited with insertValues so one row serves both.
            deleteRow.Edit(insertValues);

            // Both persisters always run, even if the delete fails, and the result is true only if
            // both succeed.
            bool deleteResult = new ManyToManyDeletePersister(this.Mapping, this.KeyColumn, this.ValueColumn).Persist(deleteRow);
            bool insertResult = new ManyToManyInsertPersister(this.Mapping, this.KeyColumn, this.ValueColumn).Persist(deleteRow);
            return deleteResult && insertResult;
        }
    }
}
