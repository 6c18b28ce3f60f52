/*
 * Edits one combo column in the edit dialog. The choice list is taken once, when the widget is
 * built. SelectedValue is compared with the value the widget started with to give IsDirty. Each
 * change refreshes the bound state and then raises Changed.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View.EditWidgets;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    /// <summary>
    /// Choice of one value from the combo column's list.
    /// </summary>
    public class ComboWidgetViewModel : WidgetViewModel<ComboWidgetView>
    {
        private readonly string originalValue;
        private string selectedValue;

        public ComboWidgetViewModel(ComboWidgetView view, string value, ISettingsColumn column)
            : base(view, column)
        {
            originalValue = value ?? string.Empty;
            selectedValue = originalValue;
            // ToList keeps one copy of the list, because the combo column reads its list anew on
            // each access. The cast needs the column to be a decorator chain that holds a
            // ComboSettingsColumn.
            Values = ((SettingsColumnDecorator)column).As<ComboSettingsColumn>().Values.ToList();
        }

        public IEnumerable<string> Values { get; private set; }

        public string SelectedValue
        {
            get { return selectedValue; }
            set
            {
                // Null is stored as empty, like the start value, so clearing a value that was read
                // as null leaves the widget not dirty.
                selectedValue = value ?? string.Empty;
                Refresh();
                InvokeChanged();
            }
        }

        public override string Data
        {
            get { return selectedValue; }
        }

        public override bool IsDirty
        {
            get { return selectedValue != originalValue; }
        }

        public override bool IsValid
        {
            get { return !Errors.Any(); }
        }

        public override void Refresh()
        {
            Notify(() => SelectedValue);
            Notify(() => LabelForeground);
            Notify(() => Errors);
            Validation.Refresh();
            Notify(() => IsDirty);
            Notify(() => IsValid);
        }

        public override void Rollback()
        {
            // Rollback restores the start value and refreshes, but raises no Changed.
            selectedValue = originalValue;
            Refresh();
        }
    }
}
