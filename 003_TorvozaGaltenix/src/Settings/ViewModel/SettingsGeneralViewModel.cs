/*
 * Loads one group of rows from the "preferences" table, selected by value_group, and turns each
 * row into a settings column plus a current value for a single SettingsEditViewModel form. The
 * data_type text of each row sets the column's DbType and, for the "a", "fk" and "nfk" prefixes,
 * its list of allowed values. Saving writes only the changed values back by name, one update per
 * value. It reports each failure and continues, then reloads, which replaces Edit and notifies the
 * binding. IsDirty and IsValid are read from the current Edit.
 */
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Settings.View;
using Torvoza.Galtenix.Settings.ViewModel;
using Torvoza.MVVM;
using Torvoza.Galtenix.Settings.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Settings.Model.Persisters;
using System.Data;

namespace Torvoza.Galtenix.Settings.ViewModel
{
  public class SettingsGeneralViewModel : ViewModelBase<SettingsGeneralView>, IDetail
  {
    private readonly cSQLConnection connection;
    private readonly string section;
    private IEnumerable<ISettingsColumn> columns;
    private IEnumerable<string> values;

    public SettingsGeneralViewModel(SettingsGeneralView view, cSQLConnection connection, string section) : base(view)
    {
      this.connection = connection;
      this.section = section;
      Reload();
    }

    public event Action Close;

    public SettingsEditViewModel Edit { get; private set; }
    public bool IsDirty { get { return Edit.IsDirty; } }
    public bool IsValid { get { return Edit.IsValid; } }

    public void SaveChanges()
    {
      // EditedValues(false) keeps entries at the same positions as the columns, with null marking
      // an unchanged field.
      values = Edit.EditedValues(false).ToList();
      var table = new SettingsTable(connection, "preferences", new []
          {
            new SettingsColumn("name").Key(),
            new SettingsColumn("value"),
          });
      for (var i = 0; i < values.Count(); i++)
      {
        // Each changed value is persisted separately; an exception reports its message through
        // Error and the loop moves on to the next value.
        if (values.ElementAt(i) != null)
        {
          try
          {
            var columnType = columns.ElementAt(i);
            var newValue = ConvertStringToDbString(values.ElementAt(i), columnType.DataType);
            new DefaultUpdatePersister(table).Persist(new SettingsRow(new List<string> { columnType.ColumnName, newValue }, SettingsRowState.Default));
          }
          catch (Exception e)
          {
            Error(e.Message);
          }
        }
      }

      Reload();
    }

    private string ConvertStringToDbString(string value, DbType dataType)
    {
      // A double is parsed with the current culture and written with the invariant one, so under a
      // comma-decimal culture "1,5" is stored as "1.5".
      switch (dataType)
      {
        case DbType.Double:
          return Convert.ToDouble(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
        default:
          return value;
      }
    }

    DbType StringToDbType(string type)
    {
      // Types starting with "a" (a value list) or "fk" are strings, single-letter codes come from
      // the table below, and anything else, including null, blank or "nfk…", falls back to String.
      if (!string.IsNullOrWhiteSpace(type) &&
        (type.StartsWith("a") || type.StartsWith("fk")))
        return DbType.String;

      var mappings = new Dictionary<string, DbType>
      {
        { "s", DbType.String },
        { "d", DbType.Double },
        { "f", DbType.Double },
        { "i", DbType.Int32 },
        { "b", DbType.Boolean }
      };
      if(type != null && mappings.ContainsKey(type))
        return mappings[type];
      return DbType.String;
    }

    void Reload()
    {
      // Single quotes in the section are doubled inside the literal; a null section formats as an
      // empty literal.
      var table = new SettingsTable(connection, "preferences", new []
        {
          new SettingsColumn("name").Key(),
          new SettingsColumn("value"),
          new SettingsColumn("help_text"),
          new SettingsColumn("data_type"),
          new SettingsColumn("default_value")
        }, string.Format("WHERE value_group = '{0}'", section == null ? null : section.Replace("'", "''")));
      // Each row's values follow the column order above: 0 name, 1 value, 2 help_text, 3
      // data_type, 4 default_value.
      var values = table.Read().ToList();

      this.columns = values.Select(x =>
      {
        // The label key is "LANG_" plus the upper-cased name with '-' replaced by '_', so
        // "max-rows" becomes "LANG_MAX_ROWS".
        ISettingsColumn col = new SettingsColumn(x.Values.ElementAt(0), "LANG_" + x.Values.ElementAt(0).Replace('-', '_').ToUpper(), StringToDbType(x.Values.ElementAt(3))) { HelpText = x.Values.ElementAt(2) };
        // The two-character prefix and the last character are cut off and the rest is split on
        // commas, so "a(x,y,z)" offers x, y and z. The list is built lazily when requested.
        if (x.Values.ElementAt(3) != null && x.Values.ElementAt(3).StartsWith("a"))
          col = col.ForValues(
            () => x.Values.ElementAt(3)
                          .Substring(2, x.Values.ElementAt(3).Count() - 3)
                          .Split(','));
        if (x.Values.ElementAt(3) != null && x.Values.ElementAt(3).StartsWith("fk"))
        {
          // "fk(users, name)" loses its three-character prefix and closing character, then splits
          // and trims to table "users" and column "name", whose values become the choices.
          var fkTable = x.Values.ElementAt(3).Substring(3, x.Values.ElementAt(3).Count() - 4).Split(',').ElementAt(0).Trim();
          var fkColumn = x.Values.ElementAt(3).Substring(3, x.Values.ElementAt(3).Count() - 4).Split(',').ElementAt(1).Trim();
          col = col.ForValues(connection.FromTable(fkTable).Column(fkColumn));
        }
        if (x.Values.ElementAt(3) != null && x.Values.ElementAt(3).StartsWith("nfk"))
        {
          // Same parsing with a four-character prefix, but an empty string is placed first so the
          // field can be left blank.
          var fkTable = x.Values.ElementAt(3).Substring(4, x.Values.ElementAt(3).Count() - 5).Split(',').ElementAt(0).Trim();
          var fkColumn = x.Values.ElementAt(3).Substring(4, x.Values.ElementAt(3).Count() - 5).Split(',').ElementAt(1).Trim();
          col = col.ForValues(() => new List<string> { string.Empty }
                  .Concat(connection.FromTable(fkTable).Column(fkColumn)())
                );
        }
        return col;
      }).ToList();
      // A null or whitespace stored value falls back to default_value.
      this.values = values.Select(x => string.IsNullOrWhiteSpace(x.Values.ElementAt(1)) ?
                                                            x.Values.ElementAt(4) :
                                                            x.Values.ElementAt(1));
      // Each reload creates a new edit view and view model; closing that view raises this class's
      // Close event.
      var editView = new SettingsEditGeneralView();
      editView.Close += () => Close();
      Edit = new SettingsEditViewModel(
        editView,
        columns,
        new SettingsRow(this.values, SettingsRowState.Default));

      // A commit from the form saves the changes, which in turn reloads.
      Edit.Commit += Edit_Commit;

      Notify(() => Edit);
    }

    void Edit_Commit(IEnumerable<string> obj)
    {
      values = obj;
      SaveChanges();
    }
  }
}
