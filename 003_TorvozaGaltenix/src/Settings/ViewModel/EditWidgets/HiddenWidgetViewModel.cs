/*
 * Wraps a fixed string as an edit widget that is always valid and never dirty, and hands back the
 * value it was built with as its Data. Refresh and Rollback do nothing because the widget has no
 * editable state.
 */
using Torvoza.Galtenix.Settings.Model;
using Torvoza.Galtenix.Settings.View.EditWidgets;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    public class HiddenWidgetViewModel : WidgetViewModel<HiddenWidgetView>
    {
        private readonly string value;

        public HiddenWidgetViewModel(HiddenWidgetView view, string value, ISettingsColumn column)
            : base(view, column)
        {
            this.value = value;
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override bool IsDirty
        {
            get { return false; }
        }

        public override string Data
        {
            get { return value; }
        }

        public override void Refresh()
        {
        }

        public override void Rollback()
        {
        }
    }
}
