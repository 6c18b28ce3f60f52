using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model
{
    /// <summary>
    /// One row of a settings table as text values in column order. OriginalValues keep the values
    /// the row was read with, so updates and deletes still find it by its old key; State tells
    /// which persister writes it on save.
    /// </summary>
    public class SettingsRow
    {
        public SettingsRow(IEnumerable<string> values, SettingsRowState state)
        {
            Values = values.ToList();
            OriginalValues = Values.ToList();
            State = state;
        }

        public List<string> Values { get; private set; }

        public List<string> OriginalValues { get; private set; }

        public SettingsRowState State { get; private set; }

        /// <summary>
        /// Takes the new values; a stored row becomes Edited, a new or deleted row keeps its state.
        /// </summary>
        public void Edit(List<string> values)
        {
            Values = values.ToList();
            if (State == SettingsRowState.Default)
            {
                State = SettingsRowState.Edited;
            }
        }

        public void MarkAsDeleted()
        {
            State = SettingsRowState.Deleted;
        }

        public void MarkAsNew()
        {
            State = SettingsRowState.New;
        }
    }
}
