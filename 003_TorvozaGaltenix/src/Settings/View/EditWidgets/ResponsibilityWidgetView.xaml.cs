/*
 * Code-behind for a responsibility edit widget whose label width can be read and set, but which
 * does not take keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    /// <summary>
    /// Interaktionslogik für ResponsibilityWidgetView.xaml
    /// </summary>
    public partial class ResponsibilityWidgetView : UserControl, IWidgetView
    {
        public double LabelWidth
        {
            get
            {
                return label.ActualWidth;
            }
            set
            {
                label.Width = value;
            }
        }

        public ResponsibilityWidgetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Left empty, so asking this widget for focus leaves keyboard focus where it was.
        /// </summary>
        public void FocusOnControl()
        {
        }
    }
}
