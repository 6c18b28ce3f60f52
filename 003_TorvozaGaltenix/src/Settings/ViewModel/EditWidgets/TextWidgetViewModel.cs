/*
 * Holds one column's value as text while the edit dialog is open and compares it with the starting
 * text for IsDirty. For int, int? and double columns it adds a numeric check to the column's own
 * validations. Setting Value or Checked refreshes the bound properties and the validation list
 * before raising Changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View.EditWidgets;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    /// <summary>
    /// Free text edit of one value that must convert to T (string, int, double, bool, int?); a
    /// bool is edited with a check box through Checked. Data is the text written back.
    /// </summary>
    public class TextWidgetViewModel<T> : WidgetViewModel<IWidgetView>
    {
        private readonly string originalValue;
        private string value;

        public TextWidgetViewModel(IWidgetView view, string value, ISettingsColumn column)
            : base(view, column)
        {
            originalValue = value ?? string.Empty;
            this.value = originalValue;
        }

        public string Value
        {
            get { return value; }
            set
            {
                this.value = value ?? string.Empty;
                Refresh();
                InvokeChanged();
            }
        }

        public bool Checked
        {
            // Any casing of "true" ticks the box; setting it writes the bool's text, "True" or
            // "False".
            get { return value.ToLower() == "true"; }
            set { Value = value.ToString(); }
        }

        public override string Data
        {
            get { return value; }
        }

        public override bool IsDirty
        {
            get { return value != originalValue; }
        }

        public override bool IsValid
        {
            get { return !Errors.Any(); }
        }

        /// <summary>
        /// The column's messages, plus LANG_ISNOTNUMERIC when an int or double value does not
        /// parse (an empty int? is allowed).
        /// </summary>
        public override IEnumerable<string> Errors
        {
            get
            {
                var errors = base.Errors.ToList();
                // The numeric message comes after the column's own messages.
                if (!Converts(value))
                {
                    errors.Add(Language.Language.GetLang("LANG_ISNOTNUMERIC"));
                }
                return errors;
            }
        }

        public override void Refresh()
        {
            Notify(() => Value);
            Notify(() => Checked);
            Notify(() => LabelForeground);
            Notify(() => Errors);
            // Validation reads Errors again from this widget, so the message list under it follows
            // the new value.
            Validation.Refresh();
            Notify(() => IsDirty);
            Notify(() => IsValid);
        }

        public override void Rollback()
        {
            value = originalValue;
            Refresh();
        }

        /// <summary>
        /// Types other than int, int? and double always pass. int? also accepts empty or
        /// white-space text, and int parses in the current culture.
        /// </summary>
        private static bool Converts(string text)
        {
            var type = typeof(T);
            if (type == typeof(int?))
            {
                int i;
                return string.IsNullOrWhiteSpace(text) || int.TryParse(text, out i);
            }
            if (type == typeof(int))
            {
                int i;
                return int.TryParse(text, out i);
            }
            if (type == typeof(double))
            {
                // A double passes in either the current or the invariant culture. Under a
                // comma-decimal culture, "1,5" parses on the first try and "1.5" on the second,
                // because NumberStyles.Float allows no group separators.
                double d;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
                    || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            }
            return true;
        }
    }
}
