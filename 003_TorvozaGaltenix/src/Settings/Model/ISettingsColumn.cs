/*
 * Contract for a settings column that exposes its name, label, help text and database type, and
 * takes string validation functions.
 */
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Galtenix.Settings.Model
{
    public interface ISettingsColumn
    {
        string ColumnName { get; }
        string ColumnLabel { get; }
        string HelpText { get; }
        DbType DataType { get; }
        /// <summary>
        /// Returns a column, so calls can be chained.
        /// </summary>
        ISettingsColumn ValidateFor(System.Func<string, string> validationLogic);
        IEnumerable<string> Validate(string value);
        /// <summary>
        /// Tests the column against a type limited to this interface.
        /// </summary>
        bool IsA<T>() where T : ISettingsColumn;
    }
}
