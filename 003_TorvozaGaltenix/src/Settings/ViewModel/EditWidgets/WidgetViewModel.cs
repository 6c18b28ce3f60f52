/*
 * Gives every edit widget its label, help text, read-only flag, label colour and error list from
 * one settings column. The subclass supplies Data, IsDirty, IsValid, Refresh and Rollback. The
 * widget passes itself to a ValidationViewModel, which reads its Errors, so the column's
 * validations run on the subclass's Data each time errors are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View.EditWidgets;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    /// <summary>
    /// Base of the edit widgets: one column's label, help text, read-only state and validation
    /// around a view; the subclass holds the value.
    /// </summary>
    public abstract class WidgetViewModel<TView> : ViewModelBase<TView>, IWidget where TView : class, IWidgetView
    {
        protected WidgetViewModel(TView view, ISettingsColumn column)
            : base(view)
        {
            Column = column;
            Validation = new ValidationViewModel(new ValidationView(), this);
        }

        public event Action Changed;

        public ISettingsColumn Column { get; private set; }

        public string Label
        {
            // When the language lookup gives null, the label falls back to the column name.
            get { return Language.Language.GetLang(Column.ColumnLabel) ?? Column.ColumnName; }
        }

        public string HelpText
        {
            get
            {
                // Blank help text gives an empty string. Otherwise the text is used as a language
                // key and shown as written when the lookup gives null.
                return string.IsNullOrWhiteSpace(Column.HelpText)
                    ? string.Empty
                    : Language.Language.GetLang(Column.HelpText) ?? Column.HelpText;
            }
        }

        public bool IsReadOnly
        {
            get { return Column.IsA<ReadOnlySettingsColumn>(); }
        }

        /// <summary>
        /// Invalid values show red, changed ones dark goldenrod.
        /// </summary>
        public string LabelForeground
        {
            // Validity comes first, so a changed value that fails validation shows red, not dark
            // goldenrod.
            get { return !IsValid ? "Red" : IsDirty ? "DarkGoldenRod" : "Black"; }
        }

        public ValidationViewModel Validation { get; private set; }

        /// <summary>
        /// The column's validation messages for the current value.
        /// </summary>
        public virtual IEnumerable<string> Errors
        {
            // ToList gives a fixed list for this read; each read runs the validations again.
            get { return Column.Validate(Data).ToList(); }
        }

        public abstract bool IsValid { get; }

        public abstract bool IsDirty { get; }

        public abstract string Data { get; }

        IWidgetView IWidget.View
        {
            get { return View; }
        }

        public abstract void Refresh();

        public abstract void Rollback();

        public void Focus()
        {
            View.FocusOnControl();
        }

        protected void InvokeChanged()
        {
            // Copying the handler keeps a listener removed after the null check from causing a
            // null call.
            var handler = Changed;
            if (handler != null) handler();
        }
    }

    /// <summary>
    /// The validation messages of one widget, shown under it.
    /// </summary>
    public class ValidationViewModel : ViewModelBase<ValidationView>
    {
        private readonly IValidable source;

        public ValidationViewModel(ValidationView view, IValidable source)
            : base(view)
        {
            this.source = source;
        }

        public IEnumerable<string> Errors
        {
            get { return source.Errors; }
        }

        public bool HasErrors
        {
            // HasErrors reads the source's Errors again rather than using a stored list.
            get { return source.Errors.Any(); }
        }

        public void Refresh()
        {
            Notify(() => Errors);
            Notify(() => HasErrors);
        }
    }
}
