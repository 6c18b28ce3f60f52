/*
 * Declares a widget view with a settable label width and a way to focus its control.
 */
using System.Windows;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public interface IWidgetView : IView
    {
        double LabelWidth { get; set; }

        void FocusOnControl();
    }
}
