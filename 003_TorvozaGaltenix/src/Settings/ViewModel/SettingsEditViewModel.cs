/*
 * Builds one editing widget for each value of a settings row, choosing the widget kind from the
 * column at the same position, and exposes their views and their combined dirty and valid state to
 * an edit view. The view's Ok, Cancel, Undo and Displayed events drive the flow. Any widget change
 * runs Refresh, which re-notifies IsDirty and IsValid. Ok raises Commit with every widget's data
 * only when all widgets are valid and at least one has changed, and then closes the view.
 */
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View;
using Torvoza.Galtenix.Settings.View.EditWidgets;
using Torvoza.Galtenix.Settings.ViewModel.EditWidgets;
using Torvoza.Galtenix.Language;
using Torvoza.MVVM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Settings.ViewModel
{
  public class SettingsEditViewModel : ViewModelBase<IEditView>
  {
    private readonly IList<IWidget> widgets = new List<IWidget>();

    public SettingsEditViewModel(IEditView view, IEnumerable<ISettingsColumn> columns, SettingsRow value) :base(view)
    {
      view.Ok += View_Ok;
      view.Cancel += View_Cancel;
      view.Undo += View_Undo;
      view.Displayed += View_Displayed;
      // Values and columns are paired by index, so the column sequence must hold at least as many
      // entries as the row's values, or ElementAt throws.
      for (var i = 0; i < value.Values.Count(); i++)
      {
        var widget = CreateWidgetFrom(value.Values.ElementAt(i), columns.ElementAt(i));
        widget.Changed += Widget_Changed;
        widgets.Add(widget);
      }
      Notify(() => WidgetViews);
    }

    /// <summary>
    /// View_Ok invokes this directly with the data of every widget, changed or not, so a handler
    /// must be attached before Ok is pressed on a changed form.
    /// </summary>
    public event Action<IEnumerable<string>> Commit;

    public IEnumerable<IWidgetView> WidgetViews
    {
      get
      {
        return widgets.Select(x => x.View);
      }
    }

    public bool IsDirty
    {
      get
      {
        return widgets.Any(x => x.IsDirty);
      }
    }

    public bool IsValid
    {
      get
      {
        return widgets.All(x => x.IsValid);
      }
    }

    /// <summary>
    /// With allValues false, an unchanged widget yields null, so the result still has one entry per
    /// widget and stays aligned with the columns; for example, three widgets with only the second
    /// changed give null, "x", null.
    /// </summary>
    public IEnumerable<string> EditedValues(bool allValues = true)
    {
      return widgets.Select(x =>
      {
        if (!allValues)
          return x.IsDirty ? x.Data : null;
        else
          return x.Data;
      });
    }

    public void ShowDialog()
    {
      // Only a concrete SettingsEditView is shown modally; with any other IEditView this does
      // nothing.
      var descMessage = View as SettingsEditView;
      if(descMessage != null)
        descMessage.ShowDialog();
    }

    public void Refresh()
    {
      widgets.ForEach(x => x.Refresh());
      Notify(() => IsDirty);
      Notify(() => IsValid);
    }

    #region Event Handler

    void View_Displayed()
    {
      if (widgets.Any())
      {
        // Every label is widened to the largest width plus 5, so widths 40, 62 and 55 all become
        // 67.
        var maxWidth = widgets.Select(x => x.View).Max(x => x.LabelWidth);
        widgets.ForEach(x => x.View.LabelWidth = maxWidth + 5);
        widgets.First().Focus();
      }
    }

    void Widget_Changed()
    {
      Refresh();
    }

    #region IView Handlers

    void View_Cancel()
    {
      // With unsaved changes the user is asked. Cancel keeps the dialog open, Yes saves through
      // View_Ok, which closes only when the form is valid, and any other answer discards the
      // changes and closes.
      if (IsDirty)
      {
        var r = AskFor(Language.Language.GetLang("LANG_DATA_CHANGED_DESC"));
        if (r == MessageBoxResult.Cancel)
        {
          return;
        }
        else if (r == MessageBoxResult.Yes)
        {
          View_Ok();
          return;
        }
      }
      View.Close();
    }

    void View_Ok()
    {
      if (!IsValid)
        return;
      if (IsDirty)
      {
        Commit(widgets.Select(x => x.Data));
      }
      View.Close();
    }

    void View_Undo()
    {
      // After rollback, WidgetViews and IsDirty are re-notified so the bindings show the restored
      // values.
      if (AskForBool(Language.Language.GetLang("LANG_CONFIRM_UNDO")))
      {
        foreach (var widget in widgets)
          widget.Rollback();

        Notify(() => WidgetViews);
        Notify(() => IsDirty);
      }
    }

    #endregion

    #endregion

    IWidget CreateWidgetFrom(string value, ISettingsColumn column)
    {
      // Hidden and position columns get an invisible widget, multi-select and combo columns get
      // list widgets, and every other column is matched by its DataType.
      if(column.IsA<HiddenSettingsColumn>() || column.IsA<PositionSettingsColumn>())
        return new HiddenWidgetViewModel(new HiddenWidgetView(), value, column);
      else if (column.IsA<MultiSelectSettingsColumn>())
        return new ResponsibilitiesWidgetViewModel(new ResponsibilityWidgetView(), value, column);
      else if (column.IsA<ComboSettingsColumn>())
        return new ComboWidgetViewModel(new ComboWidgetView(), value, column);
      else
      {
        // A DataType that is missing from this table makes the indexer below throw
        // KeyNotFoundException. Boolean uses a checkbox view, and UInt32 is edited as a nullable
        // int.
        var mapping = new Dictionary<DbType, Func<string, IWidget>>
        {
          { DbType.String, x => new TextWidgetViewModel<string>(new TextWidgetView(), x, column) },
          { DbType.Int32, x => new TextWidgetViewModel<int>(new TextWidgetView(), x, column) },
          { DbType.Double, x => new TextWidgetViewModel<double>(new TextWidgetView(), x, column) },
          { DbType.Boolean, x => new TextWidgetViewModel<bool>(new CheckBoxWidgetView(), x, column) },
          { DbType.UInt32, x => new TextWidgetViewModel<int?>(new TextWidgetView(), x, column) },
        };
        return mapping[column.DataType](value);
      }
    }
  }
}
