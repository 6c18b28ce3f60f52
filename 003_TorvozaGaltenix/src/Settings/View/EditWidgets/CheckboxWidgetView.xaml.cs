/*
 * Code-behind for a checkbox edit widget that lets callers read and set its label width and move
 * keyboard focus to its edit control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    /// <summary>
    /// Interaktionslogik für CheckboxWidgetView.xaml
    /// </summary>
    public partial class CheckBoxWidgetView : UserControl, IWidgetView
    {
        public double LabelWidth
        {
            get
            {
                // ActualWidth is the rendered size, so before layout this can return 0 even after
                // a width was set.
                return label.ActualWidth;
            }
            set
            {
                label.Width = value;
            }
        }

        public CheckBoxWidgetView()
        {
            InitializeComponent();
        }

        public void FocusOnControl()
        {
            Keyboard.Focus(editControl);
        }
    }
}
