/*
 * Shows a combo column's allowed values as a checklist and turns the checked ones into a
 * comma-joined string. The constructor calls Rollback, which splits the original comma-separated
 * value and builds one ListBoxValue per column value. An item starts checked when its key (the
 * text before the first em dash, trimmed) is in that list, and each checkbox change refreshes the
 * widget and raises its change event. Data joins the keys of the checked items, and IsDirty is
 * true when any item differs from its starting state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View.EditWidgets;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    public class ResponsibilitiesWidgetViewModel : WidgetViewModel<ResponsibilityWidgetView>
    {
        private readonly string originalValue;
        private readonly ISettingsColumn column;

        public ResponsibilitiesWidgetViewModel(ResponsibilityWidgetView view, string value, ISettingsColumn column)
            : base(view, column)
        {
            this.column = column;
            originalValue = value;

            // Rollback must run here so Elements is set before IsDirty or Data read it, since both
            // enumerate Elements.
            Rollback();
        }

        public IEnumerable<ListBoxValue> Elements { get; private set; }

        public override bool IsValid
        {
            get { return true; }
        }

        public override bool IsDirty
        {
            get { return Elements.Any(x => x.Value.IsDirty); }
        }

        public override string Data
        {
            get
            {
                // Unchecked items give empty strings, which are dropped so no empty slots appear;
                // with "A" and "C" checked out of three items, Data is "A,C".
                var data = Elements.Select(x => x.Data).Where(x => !string.IsNullOrWhiteSpace(x));

                // Aggregate without a seed throws on an empty sequence, so the case with nothing
                // checked returns an empty string here.
                if (!data.Any())
                {
                    return string.Empty;
                }

                return data.Aggregate((x1, x2) => x1 + "," + x2);
            }
        }

        public override void Refresh()
        {
            Notify(() => LabelForeground);
            Notify(() => Errors);
            Validation.Refresh();
            Notify(() => IsDirty);
            Notify(() => IsValid);
            Notify(() => Elements);
        }

        public sealed override void Rollback()
        {
            // The column must be a SettingsColumnDecorator that can be viewed as a
            // ComboSettingsColumn, or the cast fails.
            var comboColumn = ((SettingsColumnDecorator)column).As<ComboSettingsColumn>();

            // The stored keys are compared as split, without trimming; only the column-value side
            // is trimmed before Contains.
            var values = originalValue.Split(',');

            // ToList builds the items once, so the same instances and their Changed handlers stay
            // in Elements; a lazy query would rebuild them on each enumeration.
            Elements = comboColumn.Values.Select(x =>
            {
                // For a value "X — Label", the key is "X", and the item starts checked when "X" is
                // one of the split original values.
                var vm = new ListBoxValue(x, values.Contains(x.Split(Constants.EM_DASH).First().Trim()));
                vm.Value.Changed += () =>
                {
                    Refresh();
                    InvokeChanged();
                };
                return vm;
            }).ToList();

            Refresh();
        }
    }

    /// <summary>
    /// One checkbox row in the list, holding its display text and an editable check state that
    /// remembers its starting value.
    /// </summary>
    public class ListBoxValue : INotifyPropertyChanged
    {
        public ListBoxValue(string description, bool isChecked)
        {
            Description = description;
            Value = new Editable<bool>(isChecked);

            // Raising a Foreground notice on every check change lets the row's colour follow
            // IsDirty.
            Value.Changed += () => OnPropertyChanged("Foreground");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Description { get; private set; }

        public Editable<bool> Value { get; private set; }

        public string Foreground
        {
            // A check that differs from its starting value is shown in dark goldenrod.
            get { return Value.IsDirty ? "DarkGoldenRod" : "Black"; }
        }

        public string Data
        {
            get
            {
                // Unchecked items contribute nothing to the widget's joined Data.
                if (!Value.Current)
                {
                    return string.Empty;
                }

                return GetValueFromDescription();
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private string GetValueFromDescription()
        {
            var returnValue = string.Empty;

            // The Data key is cut at the first em dash, as Rollback matches, so the two agree
            // even if a description has more than one dash.
            var idx = Description.IndexOf(Constants.EM_DASH);

            if (idx == -1)
            {
                returnValue = Description.Trim();
            }
            else
            {
                returnValue = Description.Substring(0, idx).Trim();
            }

            return returnValue;
        }
    }
}
