/*
 * Shared base for the persisters that store a multi-select column as rows of a separate link
 * table. It holds the settings table, the key column and the multi-select column, and finds a
 * column's value in a row by the column's position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public abstract class BaseManyToManyPersister : IPersister
    {
        protected const char SEPARATOR = ',';

        protected SettingsTable Mapping { get; private set; }

        protected ISettingsColumn KeyColumn { get; private set; }

        protected MultiSelectSettingsColumn ValueColumn { get; private set; }

        public abstract bool Persist(SettingsRow row);

        protected BaseManyToManyPersister(SettingsTable mapping, ISettingsColumn key, ISettingsColumn value)
        {
            this.Mapping = mapping;
            this.KeyColumn = key;
            // The value column must be a SettingsColumnDecorator, or the cast throws
            // InvalidCastException.
            this.ValueColumn = ((SettingsColumnDecorator)value).As<MultiSelectSettingsColumn>();
        }

        /// <summary>
        /// Values are matched to columns by index. A column that is not in Mapping.Columns gives
        /// IndexOf -1, and ElementAt then throws ArgumentOutOfRangeException.
        /// </summary>
        protected string ExtractFrom(IEnumerable<string> values, ISettingsColumn column)
        {
            var columns = Mapping.Columns.ToList();
            return values.ElementAt(columns.IndexOf(column));
        }
    }
}
