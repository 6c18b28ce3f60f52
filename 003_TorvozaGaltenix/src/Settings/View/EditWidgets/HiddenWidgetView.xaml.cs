/*
 * Code-behind for a widget with nothing visible to edit: its label width is only stored, and a
 * focus request does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    /// <summary>
    /// Interaktionslogik für HiddenWidgetView.xaml
    /// </summary>
    public partial class HiddenWidgetView : UserControl, IWidgetView
    {
        /// <summary>
        /// Plain stored value that resizes no element.
        /// </summary>
        public double LabelWidth { get; set; }

        public HiddenWidgetView()
        {
            InitializeComponent();
        }

        public void FocusOnControl()
        {
        }
    }
}
