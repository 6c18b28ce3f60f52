using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Galtenix.Settings.Model
{
    /// <summary>
    /// One column of a settings table: the database column name, the language key of its label,
    /// its data type and the validations its values must pass. Kinds (key, hidden, position, ...)
    /// are added by wrapping it in decorators through SettingsColumnExtensions.
    /// </summary>
    public class SettingsColumn : ISettingsColumn
    {
        private readonly IList<Func<string, string>> validations = new List<Func<string, string>>();

        /// <summary>
        /// A text column labelled "LANG_" plus the upper-cased name, e.g. "name" gives "LANG_NAME".
        /// </summary>
        public SettingsColumn(string columnName)
            : this(columnName, DbType.String)
        {
        }

        public SettingsColumn(string columnName, DbType dataType)
            : this(columnName, "LANG_" + columnName.ToUpper(), dataType)
        {
        }

        public SettingsColumn(string columnName, string columnLabel, DbType dataType)
        {
            ColumnName = columnName;
            ColumnLabel = columnLabel;
            DataType = dataType;
        }

        public string ColumnName { get; private set; }

        /// <summary>
        /// Language key of the label; the views look it up with Language.GetLang.
        /// </summary>
        public string ColumnLabel { get; private set; }

        public string HelpText { get; set; }

        public DbType DataType { get; private set; }

        public ISettingsColumn ValidateFor(Func<string, string> validationLogic)
        {
            validations.Add(validationLogic);
            return this;
        }

        /// <summary>
        /// Runs every validation; a null or empty result means the value passed that one.
        /// </summary>
        public IEnumerable<string> Validate(string value)
        {
            return validations.Select(x => x(value)).Where(x => !string.IsNullOrEmpty(x)).ToList();
        }

        public bool IsA<T>() where T : ISettingsColumn
        {
            return this is T;
        }
    }
}
