using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model
{
    /// <summary>
    /// Adds a kind to a column and passes everything else to the column it wraps; IsA and As look
    /// through the whole chain of decorators.
    /// </summary>
    public abstract class SettingsColumnDecorator : ISettingsColumn
    {
        protected SettingsColumnDecorator(ISettingsColumn column)
        {
            Column = column;
        }

        public ISettingsColumn Column { get; private set; }

        public string ColumnName
        {
            get { return Column.ColumnName; }
        }

        public string ColumnLabel
        {
            get { return Column.ColumnLabel; }
        }

        public string HelpText
        {
            get { return Column.HelpText; }
        }

        public DbType DataType
        {
            get { return Column.DataType; }
        }

        /// <summary>
        /// The validation goes to the wrapped column; the decorator itself is returned so the
        /// chain keeps its kinds.
        /// </summary>
        public ISettingsColumn ValidateFor(Func<string, string> validationLogic)
        {
            Column.ValidateFor(validationLogic);
            return this;
        }

        public IEnumerable<string> Validate(string value)
        {
            return Column.Validate(value);
        }

        public bool IsA<T>() where T : ISettingsColumn
        {
            return this is T || Column.IsA<T>();
        }

        /// <summary>
        /// The decorator of kind T in the chain, or null (default) when the column is not a T.
        /// </summary>
        public T As<T>() where T : class, ISettingsColumn
        {
            if (this is T)
            {
                return this as T;
            }

            var decorator = Column as SettingsColumnDecorator;
            return decorator != null ? decorator.As<T>() : Column as T;
        }
    }

    /// <summary>
    /// Part of the row's key: updates and deletes find the row by these columns' original values.
    /// </summary>
    public class KeySettingsColumn : SettingsColumnDecorator
    {
        public KeySettingsColumn(ISettingsColumn column) : base(column)
        {
        }
    }

    /// <summary>
    /// Not shown in the table and carried unchanged through the edit dialog.
    /// </summary>
    public class HiddenSettingsColumn : SettingsColumnDecorator
    {
        public HiddenSettingsColumn(ISettingsColumn column) : base(column)
        {
        }
    }

    /// <summary>
    /// Sort position of the row (1, 2, 3, ...), changed with the up and down buttons.
    /// </summary>
    public class PositionSettingsColumn : SettingsColumnDecorator
    {
        public PositionSettingsColumn(ISettingsColumn column) : base(column)
        {
        }
    }

    /// <summary>
    /// Filled by the database (e.g. a serial id), so it is left out of inserts.
    /// </summary>
    public class NoInsertSettingsColumn : SettingsColumnDecorator
    {
        public NoInsertSettingsColumn(ISettingsColumn column) : base(column)
        {
        }
    }

    /// <summary>
    /// Shown but not editable in the edit dialog.
    /// </summary>
    public class ReadOnlySettingsColumn : SettingsColumnDecorator
    {
        public ReadOnlySettingsColumn(ISettingsColumn column) : base(column)
        {
        }
    }

    /// <summary>
    /// Value a new row starts with; the function runs each time a row is added.
    /// </summary>
    public class DefaultValueSettingsColumn : SettingsColumnDecorator
    {
        private readonly Func<string> defaultValue;

        public DefaultValueSettingsColumn(ISettingsColumn column, Func<string> defaultValue) : base(column)
        {
            this.defaultValue = defaultValue;
        }

        public string DefaultValue
        {
            get { return defaultValue(); }
        }
    }

    /// <summary>
    /// Value chosen from a list; the list is read each time Values is read.
    /// </summary>
    public class ComboSettingsColumn : SettingsColumnDecorator
    {
        private readonly Func<IEnumerable<string>> values;

        public ComboSettingsColumn(ISettingsColumn column, Func<IEnumerable<string>> values) : base(column)
        {
            this.values = values;
        }

        public IEnumerable<string> Values
        {
            get { return values().ToList(); }
        }
    }

    /// <summary>
    /// Several values of a list, kept outside the table in the link table TableName as rows of
    /// (KeyColumnName = the row's key, ColumnName = one value); in a row they are one
    /// comma-separated string.
    /// </summary>
    public class MultiSelectSettingsColumn : SettingsColumnDecorator
    {
        public MultiSelectSettingsColumn(ISettingsColumn column, string keyColumnName, string tableName) : base(column)
        {
            KeyColumnName = keyColumnName;
            TableName = tableName;
        }

        public string KeyColumnName { get; private set; }

        public string TableName { get; private set; }
    }
}
